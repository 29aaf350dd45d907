using MECore.Methods;
using MECore.Limit;

namespace MECore.Steps
{
    public sealed class TStep : Step
    {
        TStep() : base() { }

        public TStep(Method method, Plateau platau, double plateauTime, Plateau prePlateau)
            : base(method, platau, plateauTime, prePlateau)
        { }

        /// <summary>
        /// Writes the overshoot fields directly, skipping the zero and negative checks and raising
        /// no events.
        /// </summary>
        public TStep(Method method, Plateau platau, double plateauTime, Plateau prePlateau, double overshootSlope1, double overshootSlope2, double overshootTotalDuration)
            : base(method, platau, plateauTime, prePlateau)
        {
            _overShootSlope1 = overshootSlope1;
            _overShootSlope2 = overshootSlope2;
            _overshootTotalDuration = overshootTotalDuration;
        }
    }
}
