/*
 * Holds one temperature checked against its PlateauLimits. Each change after the first raises
 * OnChanged with the former value and the start-plateau flag. If a handler throws
 * InvalidOperationException or ArgumentException, the old temperature is restored, handlers are
 * notified again with it, and the exception propagates. The comparison operators order plateaus by
 * temperature alone.
 */
using System;
using MECore.Limit;

namespace MECore.Steps
{
    public class Plateau
    {
        private double plateauTemperature;
        private readonly PlateauLimits plateauLimits;
        private readonly Boolean startPlateau;

        internal event EventHandler<PTEventargs> OnChanged;

        /// <summary>
        /// True until the first Temperature assignment, so the value set in a constructor is stored
        /// without raising OnChanged.
        /// </summary>
        private Boolean skipOnNew = true;

        #region Constructor

        internal Plateau(double plateauTemperature, PlateauLimits plateauLimits)
        {
            this.plateauLimits = plateauLimits;
            Temperature = plateauTemperature;
        }

        public Plateau(double plateauTemperature, PlateauLimits plateauLimits, Boolean startPlateau)
        {
            this.plateauLimits = plateauLimits;
            Temperature = plateauTemperature;
            // startPlateau is set after Temperature, but that first assignment raises no event, so
            // no handler sees the flag unset.
            this.startPlateau = startPlateau;
        }

        /// <summary>
        /// The copy gets its own PlateauLimits built from the source's bounds; startPlateau stays
        /// false whatever the source had, and no handlers are carried over.
        /// </summary>
        internal Plateau(Plateau other)
        {
            plateauLimits = new PlateauLimits(other.PlateauLimits.MaxPlateauTemperature,
                                                                  other.PlateauLimits.MinPlateauTemperature);

            Temperature = other.plateauTemperature;
        }

        #endregion Constructor

        #region Non-pubic section

        internal PlateauLimits PlateauLimits
        {
            get
            {
                return plateauLimits;
            }
        }

        #endregion Non-public section

        #region Public section

        ///<value>The temperature. Given in Celsius</value>
        ///<exception cref="MECore.TemperatureException"></exception>
        public double Temperature
        {
            get
            {
                return plateauTemperature;
            }
            internal set
            {
                // An out-of-range value throws before anything is stored, so the old temperature
                // stays and no handler runs.
                if (!plateauLimits.IsValid(value))
                {
                    throw new TemperatureException("Temperature out of specified range.");
                }
                SetAndNotify(value, plateauTemperature);
            }
        }

        private void SetAndNotify(Double value, double formerValue)
        {
            plateauTemperature = value;
            if (skipOnNew)
            {
                skipOnNew = false;
                return;
            }
            // Exceptions of other types propagate with the new value kept.
            try
            {
                OnChanged?.Invoke(this, new PTEventargs(formerValue, startPlateau));
            }
            catch (InvalidOperationException)
            {
                // The temperature is restored before the second notification so handlers resync to
                // it. OnChanged cannot be null here, because one of its handlers threw.
                plateauTemperature = formerValue;
                OnChanged.Invoke(this, new PTEventargs(formerValue, startPlateau));
                throw;
            }
            catch (ArgumentException)
            {
                plateauTemperature = formerValue;
                OnChanged.Invoke(this, new PTEventargs(formerValue, startPlateau));
                throw;
            }
        }

        /// <summary>
        /// Only Temperature is compared; limits and the start flag play no part.
        /// </summary>
        public static bool operator <(Plateau lhs, Plateau rhs)
        {
            return lhs.Temperature < rhs.Temperature;
        }

        public static bool operator >(Plateau lhs, Plateau rhs)
        {
            return lhs.Temperature > rhs.Temperature;
        }

        public static bool operator <=(Plateau lhs, Plateau rhs)
        {
            return lhs.Temperature <= rhs.Temperature;
        }

        public static bool operator >=(Plateau lhs, Plateau rhs)
        {
            return lhs.Temperature >= rhs.Temperature;
        }

        #endregion Public section
    }
}
