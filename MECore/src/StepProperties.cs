/*
 * Holds nine step values that the constructor sets once; every property is get-only, so an
 * instance never changes after it is built.
 */
namespace MECore
{
    /// <summary>
    /// Read-only snapshot of a step's values.
    /// </summary>
    public class StepProperties
    {
        /// <summary>
        /// Seven parameters are doubles passed by position, so two swapped arguments still compile
        /// and fill the wrong properties.
        /// </summary>
        public StepProperties(double slope, double plateauTemperature, double plateauTime, double overShootSlope1,
            double overShootTemperature, double overShootTime, double overShootSlope2, byte goToNumber, byte loopNumber)
        {
            Slope = slope;
            PlateauTemperature = plateauTemperature;
            PlateauTime = plateauTime;
            OverShootSlope1 = overShootSlope1;
            OverShootTemperature = overShootTemperature;
            OverShootTime = overShootTime;
            OverShootSlope2 = overShootSlope2;
            GoToNumber = goToNumber;
            LoopNumber = loopNumber;
        }

        public double Slope { get; }

        public double PlateauTemperature { get; }

        public double PlateauTime { get; }

        public double OverShootSlope1 { get; }

        public double OverShootTemperature { get; }

        public double OverShootTime { get; }

        public double OverShootSlope2 { get; }

        /// <summary>
        /// Stored as bytes, so these values lie in 0 to 255.
        /// </summary>
        public byte GoToNumber { get; }

        public byte LoopNumber { get; }
    }
}
