/*
 * A step whose overshoot slopes, temperature and hold time are supplied by the caller instead of
 * computed. It fixes go-to and loop at 0 and derives the total overshoot duration from the
 * supplied values. Its two overrides only forward to Step.
 */
using MECore.Limit;
using MECore.Methods;

namespace MECore.Steps
{
    public class EStep : Step
    {
        #region Constructor

        private EStep()
        {
        }

        internal EStep(Method method, double plateauTemperature, double plateauTime, Plateau prePlateau,
                       double slope, double overshootSlope1, double overshootTemperature, double overshootTime,
                       double overshootSlope2, PlateauLimits plateauLimits, StepLimits stepLimits, int pidNumber, byte lidTemperature)
            : base(method, plateauTemperature, plateauTime, prePlateau, plateauLimits, stepLimits, 0, 0, pidNumber, lidTemperature)
        {
            Slope = slope;
            OverShootSlope1 = overshootSlope1;
            OverShootTemperature = overshootTemperature;
            OverShootTime = overshootTime;
            OverShootSlope2 = overshootSlope2;
            // Stored after the four overshoot inputs are set, since the calculation reads them.
            _overshootTotalDuration = CalcOverShootTotalDuration();
        }

        /// <summary>
        /// Rise time plus hold plus fall time. Example: temperature 5, slopes 2 and 2.2 and hold 3
        /// give 2.5 + 3 + 2.27 ≈ 7.77.
        /// </summary>
        private double CalcOverShootTotalDuration()
        {
            double durationOfFirstOvershoot = _overShootTemperature / _overShootSlope1;
            double durationOfLastOvershoot = _overShootTemperature / _overShootSlope2;
            return durationOfFirstOvershoot + _overShootTime + durationOfLastOvershoot;
        }

        #endregion Constructor

        #region Non-pubic section

        protected override void PrePlateau_OnValueChanged(object sender, PTEventargs e)
        {
            base.PrePlateau_OnValueChanged(sender, e);
        }

        internal override void FixPrePlateaus(Plateau prePlateau)
        {
            base.FixPrePlateaus(prePlateau);
        }

        #endregion Non-public section
    }
}
