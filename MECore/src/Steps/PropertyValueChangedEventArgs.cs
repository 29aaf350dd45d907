/*
 * Names a changed property, using an empty name for the overshoot total duration, with a
 * SkipRebuild flag that the one-argument constructor leaves false.
 */
using System;

namespace MECore.Steps
{
    public class PropertyValueChangedEventArgs : EventArgs
    {
        public String Name { get; private set; }

        public Boolean SkipRebuild { get; private set; }

        public PropertyValueChangedEventArgs(String name)
        {
            Name = name;
        }

        public PropertyValueChangedEventArgs(String name, Boolean skip)
        {
            Name = name;
            SkipRebuild = skip;
        }
    }
}
