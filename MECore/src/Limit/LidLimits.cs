/*
 * Holds a byte range for the lid temperature, fixed at construction, and checks a value against
 * it.
 */
namespace MECore.Limit
{
    class LidLimits
    {
        public LidLimits(byte maxTemp, byte minTemp)
        {
            MaxLidTemperature = maxTemp;
            MinLidTemperature = minTemp;
        }

        public byte MaxLidTemperature
        {
            get;
            private set;
        }

        public byte MinLidTemperature
        {
            get;
            private set;
        }

        /// <summary>
        /// Both bounds are inclusive, so a value equal to either bound is valid; if min is above
        /// max, every value is rejected.
        /// </summary>
        public bool IsValid(byte lidTemperature)
        {
            if (lidTemperature < MinLidTemperature || lidTemperature > MaxLidTemperature)
                return false;
            return true;
        }

    }
}
