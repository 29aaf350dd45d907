/*
 * Sealed concrete step built only from the plain Step constructors, with an overload that also
 * presets the overshoot slopes and the total overshoot duration.
 */
using MECore.Methods;
using MECore.Limit;

namespace MECore.Steps
{
    public sealed class TStep : Step
    {
        TStep() : base() { }

        public TStep(Method method, Plateau plateau, double plateauTime, Plateau prePlateau)
            : base(method, plateau, plateauTime, prePlateau)
        { }

        public TStep(Method method, Plateau plateau, double plateauTime, Plateau prePlateau, double overshootSlope1, double overshootSlope2, double overshootTotalDuration)
            : base(method, plateau, plateauTime, prePlateau)
        {
            // Assigned directly, without the setters' sign checks or change events.
            _overShootSlope1 = overshootSlope1;
            _overShootSlope2 = overshootSlope2;
            _overshootTotalDuration = overshootTotalDuration;
        }
    }
}
