/*
 * Computes the overshoot profile a step adds around its target temperature: a rise at the step
 * slope, an optional hold, and a fall at 2.2, sized so the area of that shape equals a logarithmic
 * value chosen by fluid quantity and temperature change. CalcShoot picks a heating or cooling
 * branch. It returns early through ResetOvershoot when the change is too small, the slope too
 * flat, the target too cool, the plateau time zero or the fluid quantity unspecified. Otherwise it
 * stores five overshoot values. With eventArgsSkip CalcShoot writes the backing fields and raises
 * PropertyValueChanged itself; without it, it assigns the properties. ResetOvershoot always writes
 * the fields and passes the flag into its events.
 */
using System;
using MECore.Limit;
using MECore.Methods;

namespace MECore.Steps
{
    /// <summary>
    /// Base for steps whose overshoot is computed rather than given; MStep calls CalcShoot whenever
    /// its slope, plateau time or start temperature changes.
    /// </summary>
    public abstract class AStep : Step
    {
        protected AStep()
        {
        }

        protected AStep(Methods.Method method, double plateauTemperature, double plateauTime, Plateau prePlateau,
            PlateauLimits plateauLimits, StepLimits stepLimits, byte goTo, byte loop, int pidNumber, byte lidTemperature) :
            base(method, plateauTemperature, plateauTime, prePlateau, plateauLimits, stepLimits, goTo, loop, pidNumber, lidTemperature)
        {
        }

        /// <summary>
        /// plateauTemp is the target and preplateauTemp the temperature the step starts from; the
        /// sign of their difference selects the heating or cooling branch.
        /// </summary>
        protected internal void CalcShoot(double plateauTemp, double preplateauTemp, double slope, bool eventArgsSkip)
        {
            // Equal temperatures leave nothing to overshoot, so equality is handled here and never
            // reaches the heating branch.
            if (Math.Abs(plateauTemp - preplateauTemp) <= 0)
            {
                ResetOvershoot(eventArgsSkip);
                return;
            }
            if (plateauTemp > preplateauTemp)
            {
                // Heating by 5 degrees or less, a zero plateau time, a slope of 0.5 or less, or a
                // target of 35 or below all clear the overshoot instead of computing one.
                if (Math.Abs(plateauTemp - preplateauTemp) <= 5)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                if (PlateauTime == 0)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                // This branch reads the Slope property; the cooling branch below uses the slope
                // argument.
                if (Slope <= 0.5)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                if (plateauTemp <= 35)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                // Differences above 60 are treated as 60, so the curves below stop growing there.
                Double temp = plateauTemp - preplateauTemp;
                if (temp > 60)
                    temp = 60;
                Double time = 0;
                // Each fluid quantity has its own logarithmic curve giving the area the overshoot
                // shape must cover.
                switch (_stepLimits.FluidQuantity)
                {
                    case Fluid.unspecified:
                        ResetOvershoot(eventArgsSkip);
                        return;

                    case Fluid.ul10_29:
                        time = 5.1144 * Math.Log(temp) - 6.6037;
                        break;

                    case Fluid.ul30_74:
                        time = 19.469 * Math.Log(temp) - 20.875;
                        break;

                    case Fluid.ul75_100:
                        time = 22.829 * Math.Log(temp) - 13.278;
                        break;
                }
                // This is the overshoot height, stored as OverShootTemperature. A triangle rising
                // at Slope and falling at 2.2 to height h has area 0.5·h²·(1/Slope+1/2.2); solving
                // for area time gives h. Example: heating 40 to 80 with Fluid.ul30_74 and Slope 2
                // gives time = 19.469·ln 40 − 20.875 ≈ 50.94 and h = sqrt(101.88/0.9545) ≈ 10.3.
                // Since 90.3 is not above 102, the hold is 0 and the total is 10.33/2 + 10.33/2.2
                // ≈ 9.86.
                Double timeOfAcceleration = Math.Sqrt(2 * time / (1 / Slope + 1 / 2.2));
                // A peak above 102 is clipped to height 102 − plateauTemp, and the area the
                // smaller triangle misses is held flat at that height. Example: the same numbers
                // with target 95 give xMax 7, triangle duration 7/2 + 7/2.2 ≈ 6.68, area ≈ 23.4,
                // rest ≈ 27.6, hold ≈ 3.9 and total ≈ 10.6.
                if (plateauTemp + timeOfAcceleration > 102)
                {
                    Double xMax = 102 - plateauTemp;
                    Double duration = xMax / Slope + xMax / 2.2;
                    Double shootedRectangle = 0.5 * duration * xMax;
                    Double restRectangle = time - shootedRectangle;
                    // All fields are written before any notification, so every handler sees the
                    // four values already updated. The empty name stands for the total duration,
                    // as in ResetOvershoot.
                    if (eventArgsSkip)
                    {
                        _overShootSlope1 = Slope;
                        _overShootTemperature = Math.Round(xMax, 1);
                        _overShootTime = Math.Round(restRectangle / xMax, 1);
                        _overShootSlope2 = 2.2;
                        // Adds OverShootTime as read back after the assignment above, so the total
                        // uses the rounded hold time.
                        _overshootTotalDuration = duration + OverShootTime;

                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope1", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTemperature", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTime", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope2", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("", eventArgsSkip));
                    }
                    else
                    {
                        // Without eventArgsSkip the property setters are used, and any
                        // notification is left to them.
                        OverShootSlope1 = Slope;
                        OverShootTemperature = Math.Round(xMax, 1);
                        OverShootTime = Math.Round(restRectangle / xMax, 1);
                        OverShootSlope2 = 2.2;
                        OvershootTotalDuration = duration + OverShootTime;
                    }
                }
                else
                {
                    if (eventArgsSkip)
                    {
                        _overShootSlope1 = Slope;
                        _overShootTemperature = Math.Round(timeOfAcceleration, 1);
                        _overShootTime = 0;
                        _overShootSlope2 = 2.2;
                        _overshootTotalDuration = timeOfAcceleration / Slope + timeOfAcceleration / 2.2;

                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope1", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTemperature", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTime", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope2", eventArgsSkip));
                        PropertyValueChanged(new PropertyValueChangedEventArgs("", eventArgsSkip));
                    }
                    else
                    {
                        OverShootSlope1 = Slope;
                        OverShootTemperature = Math.Round(timeOfAcceleration, 1);
                        OverShootTime = 0;
                        OverShootSlope2 = 2.2;
                        OvershootTotalDuration = timeOfAcceleration / Slope + timeOfAcceleration / 2.2;
                    }
                }
            }
            else
            {
                // Cooling needs more than 10 degrees, not 5, before an overshoot is computed. The
                // other guards match the heating branch, but here the slope argument is used.
                if (Math.Abs(preplateauTemp - plateauTemp) <= 10)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                if (PlateauTime == 0)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                if (slope <= 0.5)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                if (plateauTemp <= 35)
                {
                    ResetOvershoot(eventArgsSkip);
                    return;
                }
                Double temp = preplateauTemp - plateauTemp;
                if (temp > 60)
                    temp = 60;
                Double time = 0;
                // Cooling curves differ from the heating ones; unspecified fluid again clears the
                // overshoot.
                switch (_stepLimits.FluidQuantity)
                {
                    case Fluid.unspecified:
                        ResetOvershoot(eventArgsSkip);
                        return;

                    case Fluid.ul10_29:
                        time = 4.0941 * Math.Log(temp) - 6.1247;
                        break;

                    case Fluid.ul30_74:
                        time = 4.9773 * Math.Log(temp) - 8.0866;
                        break;

                    case Fluid.ul75_100:
                        time = 9.0513 * Math.Log(temp) - 17.015;
                        break;
                }
                // Cooling applies no 102 cap. Example: 95 to 60 with Fluid.ul10_29 and slope 2
                // gives time = 4.0941·ln 35 − 6.1247 ≈ 8.43 and height = sqrt(16.86/0.9545) ≈ 4.2.
                Double timeOfAcceleration = Math.Sqrt(2 * time / (1 / slope + 1 / 2.2));
                if (eventArgsSkip)
                {
                    _overShootSlope1 = slope;
                    _overShootTemperature = Math.Round(timeOfAcceleration, 1);
                    _overShootTime = 0;
                    _overShootSlope2 = 2.2;
                    _overshootTotalDuration = timeOfAcceleration / slope + timeOfAcceleration / 2.2;

                    PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope1", eventArgsSkip));
                    PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTemperature", eventArgsSkip));
                    PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTime", eventArgsSkip));
                    PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope2", eventArgsSkip));
                    PropertyValueChanged(new PropertyValueChangedEventArgs("", eventArgsSkip));
                }
                else
                {
                    OverShootSlope1 = slope;
                    OverShootTemperature = Math.Round(timeOfAcceleration, 1);
                    OverShootTime = 0;
                    OverShootSlope2 = 2.2;
                    OvershootTotalDuration = timeOfAcceleration / slope + timeOfAcceleration / 2.2;
                }
            }
        }

        /// <summary>
        /// Sets the no-overshoot defaults: both slopes 0.1, and temperature, hold and total 0. All
        /// fields are written before any event is raised. An event fires only for a value that
        /// actually changed, so a repeated reset raises nothing.
        /// </summary>
        private void ResetOvershoot(bool eventArgsSkip)
        {
            Boolean OverShootSlope1Changed = false;
            Boolean OverShootSlope2Changed = false;
            Boolean OverShootTemperatureChanged = false;
            Boolean OverShootTimeChanged = false;
            Boolean OvershootTotalDurationChanged = false;

            if (OverShootSlope1 != 0.1)
            {
                _overShootSlope1 = 0.1;
                OverShootSlope1Changed = true;
            }
            if (OverShootTemperature != 0)
            {
                _overShootTemperature = 0;
                OverShootTemperatureChanged = true;
            }
            if (OverShootTime != 0)
            {
                _overShootTime = 0;
                OverShootTimeChanged = true;
            }
            if (OverShootSlope2 != 0.1)
            {
                _overShootSlope2 = 0.1;
                OverShootSlope2Changed = true;
            }
            if (OvershootTotalDuration != 0)
            {
                _overshootTotalDuration = 0;
                OvershootTotalDurationChanged = true;
            }
            if (OverShootSlope1Changed)
            {
                PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope1", eventArgsSkip));
            }
            if (OverShootTemperatureChanged)
            {
                PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTemperature", eventArgsSkip));
            }
            if (OverShootTimeChanged)
            {
                PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootTime", eventArgsSkip));
            }
            if (OverShootSlope2Changed)
            {
                PropertyValueChanged(new PropertyValueChangedEventArgs("OverShootSlope2", eventArgsSkip));
            }
            if (OvershootTotalDurationChanged)
            {
                PropertyValueChanged(new PropertyValueChangedEventArgs("", eventArgsSkip));
            }
        }
    }
}
