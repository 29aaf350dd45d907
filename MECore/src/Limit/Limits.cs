/*
 * Bundles the step, plateau and lid limit objects. Each is built once from the constructor
 * arguments, and the getters return those same instances for internal use.
 */
namespace MECore.Limit
{
    public class Limits
    {
        private StepLimits stepLimits;
        private PlateauLimits plateauLimits;
        private LidLimits lidLimits;
 
      
        /// <summary>
        /// The variant and fluid go only to StepLimits. The temperature bounds are passed through
        /// unchanged, maximum before minimum.
        /// </summary>
        public Limits(Variant variant, Fluid fluidQuantity, double maxPlateauTemperature, double minPlateauTemperature, byte maxLidTemperature, byte minLidTemperature)
        {
            
            stepLimits = new StepLimits(variant, fluidQuantity);
           
            plateauLimits = new PlateauLimits(maxPlateauTemperature, minPlateauTemperature);
          
            lidLimits = new LidLimits(maxLidTemperature, minLidTemperature);
        
        }

        
        internal StepLimits StepLimit
        {
            get { return stepLimits; }
        }

        
        internal PlateauLimits PlateauLimit
        {
            get { return plateauLimits; }
        }

       internal LidLimits LidLimit
        {
            get { return lidLimits; }
        }
    }
   
}
