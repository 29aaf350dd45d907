/*
 * Tells OnChanged handlers the plateau temperature before the change and whether the plateau is a
 * start plateau.
 */
using System;

namespace MECore.Steps
{
    public class PTEventargs : EventArgs
    {
        public double FormerPlateauTemperature { get; private set; }

        public Boolean StartPlateau { get; private set; }

        internal PTEventargs(double formerPlateauTemperature, Boolean startPlateau)
        {
            FormerPlateauTemperature = formerPlateauTemperature;
            StartPlateau = startPlateau;
        }
    }
}
