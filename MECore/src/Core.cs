using System;
using System.Collections.Generic;
using System.Linq;
using MECore.ImportExport;
using MECore.Limit;
using MECore.Methods;

namespace MECore
{
    /// <summary>
    /// The core's façade: keeps the open method sets by id and gives the editor their methods and
    /// pre-methods, their files and their SiLA parameter sets.
    /// </summary>
    public class Core
    {
        internal const double MAX_PLATEAU = 99;
        internal const double MIN_PLATEAU = 4;
        internal const byte MAX_LID = 115;
        internal const byte MIN_LID = 30;
        private const double START_BLOCK_TEMPERATURE = 25;
        private const byte START_LID_TEMPERATURE = 105;

        private readonly Dictionary<string, MethodSet> methodSets = new Dictionary<string, MethodSet>();
        private readonly ResponseDataSerialization responseDataSerialization = new ResponseDataSerialization();

        /// <summary>
        /// Creates an empty method set and returns its id.
        /// </summary>
        public string NewMethodSet()
        {
            var methodSet = new MethodSet(Guid.NewGuid().ToString());
            methodSets.Add(methodSet.GetId(), methodSet);
            return methodSet.GetId();
        }

        /// <summary>
        /// Opens a method set file or a SiLA parameter set holding one and returns the new set's
        /// id. A file that fails the schema or a checksum throws InvalidOperationException with
        /// the reason.
        /// </summary>
        public string OpenMethodSet(string xml)
        {
            if (xml != null && xml.Contains("<ParameterSet"))
                xml = responseDataSerialization.ImportMethodsXMLParameterSet(xml);

            string message, version;
            if (string.IsNullOrWhiteSpace(xml))
                throw new InvalidOperationException("No method set found.");
            if (!MethodSet.ValidateXML(xml, out message, out version))
                throw new InvalidOperationException(message);

            MethodSet imported;
            try
            {
                imported = MethodSet.ImportXML(xml, true);
            }
            catch (AggregateException ex)
            {
                throw new InvalidOperationException(ex.InnerExceptions.First().Message, ex.InnerExceptions.First());
            }

            var id = NewMethodSet();
            var methodSet = methodSets[id];
            methodSet.DeleteAllMethods = imported.DeleteAllMethods;
            methodSet.DeleteMethods = imported.DeleteMethods;
            methodSet.PreMethods.AddRange(imported.PreMethods);
            methodSet.Methods.AddRange(imported.Methods);
            return id;
        }

        /// <summary>
        /// The editor's own file of a method set, with version and checksums.
        /// </summary>
        public string ExportMethodSetXML(string methodSet)
        {
            return methodSets[methodSet].ExportXML(true, false, false);
        }

        /// <summary>
        /// The same content in the device's plain form, without version and Ext blocks.
        /// </summary>
        public string ExportMethodSetXMLLegacy(string methodSet)
        {
            return methodSets[methodSet].ExportXML(true, true, false);
        }

        public string ConvertToSiLAParameterSet(string xml)
        {
            return responseDataSerialization.ExportMethodsXMLParameterSet(xml);
        }

        public IMethodMgmt GetMethod(string methodSetID, string name)
        {
            return methodSets[methodSetID].GetMethod(name);
        }

        public IPreMethodMgmt GetPreMethod(string methodSetID, string name)
        {
            return methodSets[methodSetID].GetPreMethod(name);
        }

        public IEnumerable<string> GetMethodNames(string methodSetID)
        {
            return methodSets[methodSetID].Methods.Select(m => m.Name).ToList();
        }

        public IEnumerable<string> GetPreMethodNames(string methodSetID)
        {
            return methodSets[methodSetID].PreMethods.Select(p => p.Name).ToList();
        }

        /// <summary>
        /// Adds a method with max slopes (V steps) or with own slopes (M steps).
        /// </summary>
        public IMethodMgmt AddMethod(string methodSetID, string name, bool maxSlope)
        {
            var methodSet = methodSets[methodSetID];
            CheckName(methodSet, name);
            var method = new Method(new Limits(Variant.v96, Fluid.ul10_29, MAX_PLATEAU, MIN_PLATEAU, MAX_LID, MIN_LID),
                new List<PID> { PID.GetDefaultPID(Variant.v96, 1) }, maxSlope);
            method.Name = name;
            method.DateTime = DateTime.Now;
            method.Variant = Variant.v96;
            method.FluidQuantity = Fluid.ul10_29;
            method.StartTemperature.Temperature = START_BLOCK_TEMPERATURE;
            method.StartLidTemperature = START_LID_TEMPERATURE;
            methodSet.Methods.Add(method);
            return method;
        }

        public IPreMethodMgmt AddPreMethod(string methodSetID, string name)
        {
            var methodSet = methodSets[methodSetID];
            CheckName(methodSet, name);
            var preMethod = new PreMethod(START_BLOCK_TEMPERATURE, START_LID_TEMPERATURE, Variant.v96,
                new PlateauLimits(MAX_PLATEAU, MIN_PLATEAU), new LidLimits(MAX_LID, MIN_LID));
            preMethod.Name = name;
            preMethod.DateTime = DateTime.Now;
            methodSet.PreMethods.Add(preMethod);
            return preMethod;
        }

        /// <summary>
        /// Copies a method under a new name into the same set.
        /// </summary>
        public IMethodMgmt CopyMethod(string methodSetID, string name, string newName)
        {
            var methodSet = methodSets[methodSetID];
            CheckName(methodSet, newName);
            var copy = (Method)methodSet.GetMethod(name).DeepCopy(newName);
            methodSet.Methods.Add(copy);
            return copy;
        }

        public void RenameMethod(string methodSetID, string name, string newName)
        {
            CheckName(methodSets[methodSetID], newName);
            methodSets[methodSetID].GetMethod(name).Name = newName;
        }

        public void RenamePreMethod(string methodSetID, string name, string newName)
        {
            CheckName(methodSets[methodSetID], newName);
            methodSets[methodSetID].GetPreMethod(name).Name = newName;
        }

        public void DeleteMethod(string methodSetID, string name)
        {
            var method = methodSets[methodSetID].GetMethod(name);
            methodSets[methodSetID].Methods.Remove(method);
            method.Dispose();
        }

        public void DeletePreMethod(string methodSetID, string name)
        {
            methodSets[methodSetID].PreMethods.RemoveAll(p => p.Name == name);
        }

        /// <summary>
        /// Method and pre-method names are looked up by name alone, so one name is used once in a
        /// set.
        /// </summary>
        private static void CheckName(MethodSet methodSet, string name)
        {
            if (methodSet.ExistsMethod(name) || methodSet.ExistsPreMethod(name))
                throw new ArgumentException($"The name '{name}' is already used in this method set.");
        }
    }
}
