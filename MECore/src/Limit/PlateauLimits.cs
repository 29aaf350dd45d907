/*
 * Keeps a double range for plateau temperatures, set once in the constructor.
 */
namespace MECore.Limit
{
    public class PlateauLimits
    {
        public PlateauLimits( double maxTemp, double minTemp)
        {
            MaxPlateauTemperature = maxTemp;
            MinPlateauTemperature = minTemp;
        }

        public double MaxPlateauTemperature
        {
            get;
            private set;
        }

        public double MinPlateauTemperature
        {
            get;
            private set;
        }

        /// <summary>
        /// Both ends are inclusive: with bounds 4 and 99, the values 4.0 and 99.0 pass while 99.01
        /// fails.
        /// </summary>
        public bool IsValid(double plateauTemperature)
        {
            if (plateauTemperature < MinPlateauTemperature || plateauTemperature > MaxPlateauTemperature)
                return false;
            return true;
        }
    }
}
