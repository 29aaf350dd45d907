/*
 * Writes the document indented and without an XML declaration into a read-only, unwrapped
 * monospace text box; the XML writer is disposed before the text is read, so all of its output is
 * flushed.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace MethodEditor
{
    /// <summary>
    /// Shows an XML document indented and read-only.
    /// </summary>
    internal class FormPreview : Form
    {
        private TextBox textBoxXml;

        public FormPreview(XmlDocument document)
        {
            InitializeComponent();
            using (var writer = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                {
                    document.Save(xmlWriter);
                }
                textBoxXml.Text = writer.ToString();
            }
        }

        private void InitializeComponent()
        {
            this.textBoxXml = new TextBox();
            this.SuspendLayout();
            // 
            // textBoxXml
            // 
            this.textBoxXml.Dock = DockStyle.Fill;
            this.textBoxXml.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.textBoxXml.Multiline = true;
            this.textBoxXml.Name = "textBoxXml";
            this.textBoxXml.ReadOnly = true;
            this.textBoxXml.ScrollBars = ScrollBars.Both;
            this.textBoxXml.WordWrap = false;
            // 
            // FormPreview
            // 
            this.ClientSize = new Size(700, 500);
            this.Controls.Add(this.textBoxXml);
            this.Name = "FormPreview";
            this.Text = "Preview";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
