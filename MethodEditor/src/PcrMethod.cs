using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MECore;

namespace MethodEditor
{
    /// <summary>
    /// A PCR is a method with max slopes built from its Pcr, which it keeps as a PCR element in
    /// its Ext. Each step is tagged with its stage code, so the chart's points carry it.
    /// </summary>
    internal static class PcrMethod
    {
        private const string PCR = "PCR";

        public static bool IsPcr(IMethodMgmt method)
        {
            return method.Extension?.Element(PCR) != null;
        }

        /// <summary>
        /// The Pcr kept in the method's Ext.
        /// </summary>
        public static ControlPCR.Pcr Read(IMethodMgmt method)
        {
            object pcr = new ControlPCR.Pcr();
            var element = method.Extension.Element(PCR);
            foreach (var field in typeof(ControlPCR.Pcr).GetFields())
            {
                var value = element.Element(field.Name);
                if (value != null)
                    field.SetValue(pcr, Convert.ChangeType(value.Value, Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType, CultureInfo.InvariantCulture));
            }
            return (ControlPCR.Pcr)pcr;
        }

        /// <summary>
        /// Replaces the method's steps: the initial denaturation if on, the cycles of
        /// denaturation, annealing if on and elongation, then final extension and cooling if on.
        /// The cycles loop with the method's own go-to: D, A, E, D going back to A with cycles - 2
        /// loops, A, E; the D at the loop's end starts where the A it goes back to starts.
        /// </summary>
        public static void Build(IMethodMgmt method, ControlPCR.Pcr pcr)
        {
            method.Clear();
            Add(method, pcr.initialDenaturation, pcr.initialDenaturationDuration, "ID", 0, 0);
            if (pcr.cycles >= 1)
            {
                Add(method, pcr.denaturation, pcr.denaturationDuration, "D", 0, 0);
                var loopTarget = (byte)(Add(method, pcr.annealing, pcr.annealingDuration, "A", 0, 0) ?? Add(method, pcr.elongation, pcr.elongationDuration, "E", 0, 0));
                if (pcr.annealing != null)
                    Add(method, pcr.elongation, pcr.elongationDuration, "E", 0, 0);
                if (pcr.cycles >= 2)
                {
                    Add(method, pcr.denaturation, pcr.denaturationDuration, "D", (byte)(pcr.cycles > 2 ? loopTarget + 1 : 0), (byte)Math.Max(0, pcr.cycles - 2));
                    Add(method, pcr.annealing, pcr.annealingDuration, "A", 0, 0);
                    Add(method, pcr.elongation, pcr.elongationDuration, "E", 0, 0);
                }
            }
            Add(method, pcr.finalExtension, pcr.finalExtensionDuration, "FE", 0, 0);
            Add(method, pcr.cooling, pcr.coolingDuration, "C", 0, 0);

            method.Extension.Element(PCR)?.Remove();
            method.Extension.Add(new XElement(PCR, typeof(ControlPCR.Pcr).GetFields()
                .Where(field => field.GetValue(pcr) != null)
                .Select(field => new XElement(field.Name, Convert.ToString(field.GetValue(pcr), CultureInfo.InvariantCulture)))));
        }

        /// <summary>
        /// Appends a stage's step and returns its index; a stage that is off adds nothing.
        /// </summary>
        private static byte? Add(IMethodMgmt method, decimal? temperature, decimal? duration, string stage, byte goTo, byte loops)
        {
            if (temperature == null)
                return null;
            var index = method.AddVStep((double)temperature, (double)duration, goTo, loops);
            method.SetStepTag(index, stage);
            return index;
        }
    }
}
