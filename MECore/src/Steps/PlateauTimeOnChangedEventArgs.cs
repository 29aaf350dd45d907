/*
 * Lets a PlateauTimeOnChanged subscriber veto a change and supply the exception thrown.
 */
using System;

namespace MECore.Steps
{
    internal class PlateauTimeOnChangedEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

        public Exception Exception { get; set; }
    }
}
