/*
 * Event data carrying a go-to number as a byte, fixed at construction.
 */
using System;

namespace MECore.Steps
{
    public class GTNEventArgs : EventArgs
    {
        public GTNEventArgs(byte goToNumber)
        {
            GoToNumber = goToNumber;
        }

        public byte GoToNumber { get; private set; }
    }
}
