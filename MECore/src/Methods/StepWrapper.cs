/*
 * Exposes a step list bound later through Bind. Steps returns that same list, or null before Bind.
 */
namespace MECore.Methods
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Steps;

    internal class StepWrapper
    {
        private List<Step> _steps;
        public void Bind(List<Step> steps)
        {
            _steps = steps;
        }

        public List<Step> Steps
        {
            get { return _steps; }
        }
    }
}
