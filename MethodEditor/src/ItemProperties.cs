/*
 * Two adapters expose a method's or a pre-method's metadata to a property grid. Each property
 * reads and writes straight through to the wrapped object, and DisplayName attributes set the
 * grid's labels. A Name change becomes a core rename, keyed by the set id and current name, which
 * is all the core and set id are kept for.
 */
using System.ComponentModel;
using MECore;

namespace MethodEditor
{
    /// <summary>
    /// The metadata of a method shown in the main window's property grid; a new name goes
    /// through the core, which keeps names unique in a set.
    /// </summary>
    internal class MethodProperties
    {
        private readonly Core core;
        private readonly string methodSetID;
        private readonly IMethodMgmt method;

        public MethodProperties(Core core, string methodSetID, IMethodMgmt method)
        {
            this.core = core;
            this.methodSetID = methodSetID;
            this.method = method;
        }

        public string Name
        {
            get { return method.Name; }
            // The getter reads the method's name again, so after a rename the grid shows whatever
            // name the method then has; FormMain copies that name to the tree node.
            set { core.RenameMethod(methodSetID, method.Name, value); }
        }

        public string Creator { get { return method.Creator; } set { method.Creator = value; } }

        public string Description { get { return method.Description; } set { method.Description = value; } }

        /// <summary>
        /// A change of Variant, fluid quantity or start temperature changes the steps' slopes, so
        /// FormMain rebinds the step editor after any edit in the grid.
        /// </summary>
        public Variant Variant { get { return method.Variant; } set { method.Variant = value; } }

        [DisplayName("Fluid quantity")]
        public Fluid FluidQuantity { get { return method.FluidQuantity; } set { method.FluidQuantity = value; } }

        [DisplayName("Post heating")]
        public bool PostHeating { get { return method.PostHeating; } set { method.PostHeating = value; } }

        [DisplayName("Start block temperature")]
        public double StartBlockTemperature
        {
            // Reads and writes the Temperature of the object returned by StartTemperature, not a
            // property of the method itself.
            get { return method.StartTemperature.Temperature; }
            set { method.StartTemperature.Temperature = value; }
        }

        [DisplayName("Start lid temperature")]
        public byte StartLidTemperature { get { return method.StartLidTemperature; } set { method.StartLidTemperature = value; } }
    }

    /// <summary>
    /// The metadata of a pre-method shown in the main window's property grid.
    /// </summary>
    internal class PreMethodProperties
    {
        private readonly Core core;
        private readonly string methodSetID;
        private readonly IPreMethodMgmt preMethod;

        public PreMethodProperties(Core core, string methodSetID, IPreMethodMgmt preMethod)
        {
            this.core = core;
            this.methodSetID = methodSetID;
            this.preMethod = preMethod;
        }

        public string Name
        {
            get { return preMethod.Name; }
            // The rename goes through the core; the getter then reads the pre-method's current
            // name, which FormMain copies to the tree node.
            set { core.RenamePreMethod(methodSetID, preMethod.Name, value); }
        }

        public string Creator { get { return preMethod.Creator; } set { preMethod.Creator = value; } }

        public string Description { get { return preMethod.Description; } set { preMethod.Description = value; } }

        public Variant Variant { get { return preMethod.Variant; } set { preMethod.Variant = value; } }

        [DisplayName("Target block temperature")]
        public double TargetBlockTemperature { get { return preMethod.TargetBlockTemperature; } set { preMethod.TargetBlockTemperature = value; } }

        [DisplayName("Target lid temperature")]
        public byte TargetLidTemperature { get { return preMethod.TargetLidTemperature; } set { preMethod.TargetLidTemperature = value; } }
    }
}
