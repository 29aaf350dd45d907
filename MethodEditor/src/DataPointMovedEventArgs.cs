/*
 * Event data pairing a string tag with a double Y value; both are set only by the constructor and
 * read-only afterwards.
 */
using System.Windows.Forms.DataVisualization.Charting;
using System;

namespace MethodEditor
{
    internal class DataPointMovedEventArgs : EventArgs
    {
        public string Tag { get; private set; }
        public double YValue { get; private set; }
        public DataPointMovedEventArgs(string tag, double yValue)
        {
            Tag = tag;
            YValue = yValue;
        }
    }
}
