using System.Drawing;

namespace MethodEditor.Properties
{
    /// <summary>
    /// The program's images.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The zero-step warning of the export dialog: the system's warning icon.
        /// </summary>
        internal static Bitmap warning
        {
            get { return new Icon(SystemIcons.Warning, 16, 16).ToBitmap(); }
        }
    }
}
