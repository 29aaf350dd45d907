/*
 * Packs nine step-profile values, given to the constructor in order, into a nested struct.
 * ShapeTuple returns that struct by value, so callers get a copy and editing it does not change
 * the stored shape.
 */
using System;

namespace MECore.Steps
{
    internal class Shape
    {
        /// <summary>
        /// Set once in the constructor and not reassigned in this class.
        /// </summary>
        private Tuple shape;

        public Shape(Double plateauX, Double totalPlateauD, Double plateauT, Double totalStepD, Double osPlateauX1,
            Double osPlateauT, Double osPlateauD, Double osPlateauX2, Double slope)
        {
            shape = new Tuple()
            {
                plateauX = plateauX,
                totalPlateauD = totalPlateauD,
                plateauT = plateauT,
                totalStepD = totalStepD,
                osPlateauX1 = osPlateauX1,
                osPlateauT = osPlateauT,
                osPlateauD = osPlateauD,
                osPlateauX2 = osPlateauX2,
                slope = slope
            };
        }

        public Tuple ShapeTuple
        {
            get { return shape; }
        }

        internal struct Tuple
        {
            internal Double plateauX;

            internal Double totalPlateauD;

            internal Double plateauT;

            internal Double totalStepD;

            internal Double osPlateauX1;

            internal Double osPlateauT;

            internal Double osPlateauD;

            internal Double osPlateauX2;

            internal Double slope;
        }
    }
}
