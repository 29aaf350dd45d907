/*
 * Holds cooling-slope tables keyed by variant and fluid quantity. Each entry is an ordered list of
 * temperature bands, each with a maximum cooling slope, and the class answers band queries for a
 * plateau temperature. The current Variant and FluidQuantity select the list on every query, so
 * changing either one changes all later answers. Either setter raises LimitsChanged, and a handler
 * that sets Cancel makes that setter throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MECore.Limit
{
    public class StepLimits
    {
        /// <summary>
        /// Variant, then fluid, selects a band list. Each tuple pairs a temperature range with its
        /// maximum cooling slope, and lookups use the first range that matches.
        /// </summary>
        Dictionary<Variant, Dictionary<Fluid, IEnumerable<Tuple<SlopeRange, double>>>> dictSlopes = new Dictionary<Variant, Dictionary<Fluid, IEnumerable<Tuple<SlopeRange, double>>>>();
        public StepLimits(Variant variant, Fluid fluidQuantity)
        {
            this.variant = variant;
            this.fluidQuantity = fluidQuantity;

            // Bands are half-open from their lower edge except the top one, which also includes
            // 99. So 20 falls in the second band, and values below 4 or above 99 match no band.
            Tuple<SlopeRange, double> t1 = Tuple.Create(new SlopeRange(4, true, 20, false), 0.25);
            Tuple<SlopeRange, double> t2 = Tuple.Create(new SlopeRange(20, true, 40, false), 0.8);
            Tuple<SlopeRange, double> t3 = Tuple.Create(new SlopeRange(40, true, 60, false), 1.4);
            Tuple<SlopeRange, double> t4 = Tuple.Create(new SlopeRange(60, true, 99, true), 2.2);

            Tuple<SlopeRange, double> t5 = Tuple.Create(new SlopeRange(4, true, 20, false), 0.23);
            Tuple<SlopeRange, double> t6 = Tuple.Create(new SlopeRange(20, true, 40, false), 0.75);
            Tuple<SlopeRange, double> t7 = Tuple.Create(new SlopeRange(40, true, 60, false), 1.3);
            Tuple<SlopeRange, double> t8 = Tuple.Create(new SlopeRange(60, true, 99, true), 2.0);

            Tuple<SlopeRange, double> t9 = Tuple.Create(new SlopeRange(4, true, 20, false), 0.18);
            Tuple<SlopeRange, double> t10 = Tuple.Create(new SlopeRange(20, true, 40, false), 0.65);
            Tuple<SlopeRange, double> t11 = Tuple.Create(new SlopeRange(40, true, 60, false), 1.2);
            Tuple<SlopeRange, double> t12 = Tuple.Create(new SlopeRange(60, true, 99, true), 1.8);

            Tuple<SlopeRange, double>[] bands10_29 = { t1, t2, t3, t4 };
            Tuple<SlopeRange, double>[] bands30_74 = { t5, t6, t7, t8 };
            Tuple<SlopeRange, double>[] bands75_100 = { t9, t10, t11, t12 };


            // v96 has no entry for Fluid.unspecified, so looking up that fluid under v96 ends in
            // the ArgumentException raised by the query methods.
            Dictionary<Fluid, IEnumerable<Tuple<SlopeRange, double>>> v96Fluids = new Dictionary<Fluid, IEnumerable<Tuple<SlopeRange, double>>>
            {
            {Fluid.ul10_29, bands10_29},
            {Fluid.ul30_74,  bands30_74},
            {Fluid.ul75_100,  bands75_100}

       };
            dictSlopes.Add(Variant.v96, v96Fluids);

            Tuple<SlopeRange, double> t13 = Tuple.Create(new SlopeRange(4, true, 20, false), 0.25);
            Tuple<SlopeRange, double> t14 = Tuple.Create(new SlopeRange(20, true, 40, false), 0.8);
            Tuple<SlopeRange, double> t15 = Tuple.Create(new SlopeRange(40, true, 60, false), 1.4);
            Tuple<SlopeRange, double> t16 = Tuple.Create(new SlopeRange(60, true, 99, true), 2.2);

            Tuple<SlopeRange, double>[] unspec = { t13, t14, t15, t16 };

            // Under v384 all four fluid keys share the same four band objects, so the fluid choice
            // does not change v384 results.
            bands10_29 = new Tuple<SlopeRange, double>[4] { t13, t14, t15, t16 };
            bands30_74 = new Tuple<SlopeRange, double>[4] { t13, t14, t15, t16 };
            bands75_100 = new Tuple<SlopeRange, double>[4] { t13, t14, t15, t16 };

            Dictionary<Fluid, IEnumerable<Tuple<SlopeRange, double>>> v384Fluids = new Dictionary<Fluid, IEnumerable<Tuple<SlopeRange, double>>>
            {
            {Fluid.unspecified,unspec},
            {Fluid.ul10_29, bands10_29},
            {Fluid.ul30_74,  bands30_74},
            {Fluid.ul75_100,  bands75_100}

            };
            dictSlopes.Add(Variant.v384, v384Fluids);
        
        }

        public Fluid FluidQuantity
        {
            get { return fluidQuantity; }
            // Assigning an equal value does nothing and raises no event. The field is written
            // before handlers run, so a handler that rechecks steps sees the new fluid; if a
            // handler sets Cancel, this setter throws InvalidOperationException.
            internal set
            {
                if (fluidQuantity != value)
                {
                    fluidQuantity = value;
                    if (LimitsChanged != null)
                    {
                        LimitsChangedEventArgs args = new LimitsChangedEventArgs();
                        LimitsChanged(this, args);
                        if (args.Cancel)
                            throw new InvalidOperationException();
                    }

                }
            }
        }

        public Variant Variant
        {
            get { return variant; }
            // Follows the same compare, store, notify and veto sequence as FluidQuantity.
            internal set
            {
                if (variant != value)
                {
                    variant = value;
                    if (LimitsChanged != null)
                    {
                        LimitsChangedEventArgs args = new LimitsChangedEventArgs();
                        LimitsChanged(this, args);
                        if (args.Cancel)
                            throw new InvalidOperationException();
                    }

                }
            }
        }


        /// <summary>
        /// Returns a fixed 2.2, the steepest slope found in any table, whatever the variant or
        /// fluid.
        /// </summary>
        public double GetMaxCoolingSlope()
        {
            return 2.2;
        }

        /// <summary>
        /// Takes the band list for the current variant and fluid and returns the slope of the first
        /// band that contains the temperature. Example: v96 with ul30_74 at 45 falls in 40 to 60
        /// and gives 1.3. A temperature outside 4 to 99 raises ArgumentException.
        /// </summary>
        public double GetMaxCoolingSlope(double plateauTemperature)
        {

            IEnumerable<Tuple<SlopeRange, double>> bands;
            try
            {
                // A missing variant or fluid key throws KeyNotFoundException, which is rewrapped
                // here so callers see an ArgumentException.
                bands = dictSlopes[variant][fluidQuantity];
            }
            catch (KeyNotFoundException) { throw new ArgumentException("FluidQuantity out of limits."); }

            foreach (Tuple<SlopeRange, double> t in bands)
            {
                if (t.Item1.ContainsValue(plateauTemperature))
                    return t.Item2;
            }

            throw new ArgumentException("PlateauTemperature out of limits.");
        }

        /// <summary>
        /// The heating limit depends only on the variant: 4.4 for v96 and 5 for any other variant.
        /// </summary>
        public double GetMaxHeatingSlope()
        {
            if (variant == Variant.v96)
                return 4.4;
            return 5;
        }

        /// <summary>
        /// Returns the lower edge of the band holding the temperature: 45 gives 40 and 20 gives 20.
        /// VStep subtracts 0.01 from an edge and calls this again to reach the next colder band.
        /// </summary>
        public double GetLowerRangePlateauTemperature(double plateauTemperature)
        {
            IEnumerable<Tuple<SlopeRange, double>> bands;
            try
            {
                bands = dictSlopes[variant][fluidQuantity];
            }
            catch (KeyNotFoundException) { throw new ArgumentException("FluidQuantity out of limits."); }

            foreach (Tuple<SlopeRange, double> t in bands)
            {
                if (t.Item1.ContainsValue(plateauTemperature))
                    return t.Item1.GetFrom();
            }
            throw new ArgumentException("PlateauTemperature out of limits.");
        }

        /// <summary>
        /// True when the target lies in a band whose upper edge equals the previous plateau
        /// exactly, so the cooling stays inside one band. Example: from 40 to 25 matches the 20 to
        /// 40 band and returns true; from 41 it returns false. The comparison uses exact double
        /// equality.
        /// </summary>
        public bool IsCoolingToNextEdge(double prePlateauTemperature, double plateauTemperature)
        {
            IEnumerable<Tuple<SlopeRange, double>> bands;
            try {
                bands = dictSlopes[variant][fluidQuantity];
            } 
            catch (KeyNotFoundException) { throw new ArgumentException("FluidQuantity out of limits."); }

            foreach (Tuple<SlopeRange, double> t in bands)
            {
                if ((t.Item1.ContainsValue(plateauTemperature)) && (t.Item1.GetTo() == prePlateauTemperature))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Raised after Variant or FluidQuantity actually changes; subscribers can set Cancel on
        /// the arguments.
        /// </summary>
        internal event EventHandler<LimitsChangedEventArgs> LimitsChanged;

        private Fluid fluidQuantity;
        private Variant variant;
        /// <summary>
        /// An interval whose two ends are each open or closed; the tables use a closed lower end
        /// and an open upper end, except the top band.
        /// </summary>
        private class SlopeRange
        {
            private double from;
            private double to;
            private bool includeFrom;
            private bool includeTo;
            public SlopeRange(double from, bool includeFrom, double to, bool includeTo)
            {
                this.from = from;
                this.to = to;
                this.includeFrom = includeFrom;
                this.includeTo = includeTo;

            }

            /// <summary>
            /// Tests the four open/closed combinations in turn; for the range 20 to 40, the values
            /// 20 and 39.99 pass and 40 fails.
            /// </summary>
            public bool ContainsValue(double value)
            {
                if (includeFrom && includeTo)
                {
                    if (value >= from && value <= to)
                        return true;

                }
                else
                    if (!includeFrom && !includeTo)
                    {
                        if (value > from && value < to)
                            return true;
                    }
                    else
                        if (includeFrom && !includeTo)
                        {
                            if (value >= from && value < to)
                                return true;
                        }
                        else
                        {
                            if (value > from && value <= to)
                                return true;
                        }
                return false;
            }

            public double GetFrom()
            {
                return from;
            }

            public double GetTo()
            {
                return to;
            }
        }
    }

    /// <summary>
    /// Carries only the veto flag. A new instance is created for each raise, so Cancel starts false
    /// every time.
    /// </summary>
    public class LimitsChangedEventArgs : EventArgs
    {

        /// <summary>
        /// Set to true by a handler to reject the change.
        /// </summary>
        public bool Cancel { get; set; }

    }

}
