/*
 * Holds a named collection of methods and pre-methods and converts it to and from XML that is
 * checked against an embedded schema. State built once in the static constructor is shared by
 * ValidateXML, ExportXML and ImportXML: a serializer that also knows VStep, and the compiled
 * schema. Export first writes each item's mode, heating/cooling slope and variant into its
 * extension element, then recomputes its checksum over the serialized item with the checksum field
 * set to a fixed placeholder. Import reverses this: it checks the checksum the same way, then
 * restores the mode and calls Initialize with built-in limits. ImportXML deserializes without the
 * schema, so schema checks happen only in ValidateXML and in a validating export.
 */
namespace MECore.Methods
{
    using System.Threading.Tasks;
    using Steps;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Remoting.Metadata.W3cXsd2001;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Reflection;
    using System.Xml.Serialization;
    using Data;
    using ImportExport;
    using Limit;

    [XmlRoot("MethodSet")]
    public class MethodSet : IDisposable
    {
        /// <summary>
        /// VStep is passed as an extra known type so that objects of that type inside the graph can
        /// be serialized, with "MethodSet" as the root element.
        /// </summary>
        private static readonly XmlSerializer serializer;
        private static readonly XmlReaderSettings xmlSettings;
        private static readonly XmlSchema schema;

        private string id;
        private bool _versionSpecified = true;
        private bool disposedValue;

         static MethodSet()
        {
            serializer = new XmlSerializer(typeof(MethodSet), null, new[] { typeof(VStep) }, new XmlRootAttribute("MethodSet"), null);

            xmlSettings = new XmlReaderSettings();
            // If the resource is missing, the stream is null and the schema read fails inside the
            // static constructor. After that, every use of the type throws
            // TypeInitializationException.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("MECore.ImportExport.MethodSet.xsd"))
            {
                schema = XmlSchema.Read(s, null);

                // Clearing the target namespace lets the schema match method-set documents whose
                // elements carry no namespace, which is how ExportXML writes them with its empty
                // namespace map.
                schema.TargetNamespace = null;
                xmlSettings.Schemas.Add(schema);
                xmlSettings.Schemas.Compile();
            }

            // Readers created with these settings validate against the compiled schema while they
            // read, and ValidateXML depends on this.
            xmlSettings.ValidationType = ValidationType.Schema;
        }

        // Default private constructor for serialization.
        private MethodSet()
        {
        }

        /// <summary>
        /// Used for new sets. The version attribute comes from the assembly that defines the
        /// runtime type, and both lists start empty so that export and the lookups can iterate them
        /// directly.
        /// </summary>
        internal MethodSet(string id)
        {
            this.id = id;
            Version = Assembly.GetAssembly(GetType()).GetName().Version.ToString();
            PreMethods = new List<PreMethod>();
            Methods = new List<Method>();
        }

        internal string GetId()
        {
            return id;
        }

        /// <summary>
        /// The Order values fix the element sequence in the written XML: DeleteAllMethods,
        /// DeleteMethods, every PreMethod, then every Method.
        /// </summary>
        [XmlElement(ElementName = "DeleteAllMethods", Order = 0)]
        public bool DeleteAllMethods { get; set; }

        [XmlElement(ElementName = "DeleteMethods", Order = 1)]
        public DeleteMethods DeleteMethods { get; set; }

        [XmlElement(ElementName = "PreMethod", Order = 2)]
        public List<PreMethod> PreMethods { get; set; }

        [XmlElement(ElementName = "Method", Order = 3)]
        public List<Method> Methods { get; set; }

        [XmlAttribute(AttributeName = "version")]
        public string Version { get; set; }

        /// <summary>
        /// only used internally by XMLSerializer
        /// </summary>
        [XmlIgnore]
        public bool VersionSpecified
        {
            // XmlSerializer reads this through the Specified naming pattern; false leaves the
            // version attribute out of the output.
            get { return _versionSpecified; }
            set { _versionSpecified = value; }
        }

        /// <summary>
        /// Changes the set before writing it. With filter true, the version attribute and every
        /// extension element are left out and no checksum is refreshed. With filter false, the
        /// extensions are rewritten and the checksums recomputed. indent only chooses the writer
        /// formatting. validate adds the empty-steps check and a schema check of the result, and
        /// both throw InvalidOperationException.
        /// </summary>
        internal string ExportXML(bool indent, bool filter, bool validate)
        {
            VersionSpecified = !filter;

            string ret;

            foreach (var m in Methods)
            {
                m.ExtensionSpecified = !filter;

                if (validate && (m.Steps.Count == 0))
                {
                    throw new InvalidOperationException($"{m.Name}: Step count 0");
                }

                // Step numbers must run 1, 2, 3 in list order. Trace.Assert reports a mismatch
                // through the trace listeners.
                for (int i = 0; i < m.Steps.Count; ++i)
                {
                    System.Diagnostics.Trace.Assert(m.Steps[i].Number == i + 1);
                }

                if (!filter)
                {
                    // The method's Ext element must already contain Mode, MaxHC and CS children;
                    // these lines write into them and never create them.
                    var modeElement = m.Extension.Element("Mode");
                    switch (m.EditorMode)
                    {
                        case Mode.unspecified:
                            modeElement.Value = "";
                            break;
                        case Mode.expert:
                            modeElement.Value = "E";
                            break;
                        case Mode.normal:
                            modeElement.Value = "N";
                            break;
                        default:
                            throw new NotSupportedException();
                    }

                    // Outside expert mode every step must carry the method's start lid
                    // temperature. For example, a normal-mode method that starts at lid 105 needs
                    // lid 105 in each step.
                    if (modeElement.Value != "E")
                    {
                        foreach (var s in m.Steps)
                        {
                            System.Diagnostics.Trace.Assert((s.LidTemp == m.StartLidTemperature));
                        }
                    }
                        
                    m.Extension.Element("MaxHC").Value = m.MaxHeatingCoolingSlope.ToString();

                    // GetCS serializes the whole method including this element, so CS is set to
                    // the placeholder before hashing. The import side sets the same placeholder
                    // before it recomputes, so both hashes cover identical text. Mode and MaxHC
                    // are written before this point, so the checksum covers them.
                    var csElement = m.Extension.Element("CS");
                    csElement.Value = "CheckSum";
                    csElement.Value = m.GetCS();
                }
            }

            foreach (var p in PreMethods)
            {
                p.ExtensionSpecified = !filter;

                if (!filter)
                {
                    // Variant is stored as its numeric enum value. Initialize parses it back with
                    // Enum.Parse, which accepts numeric strings.
                    p.Extension.Element("Variant").Value = ((int)p.Variant).ToString();

                    var csElement = p.Extension.Element("CS");
                    csElement.Value = "CheckSum";
                    csElement.Value = p.GetCS();
                }
            }

            // The empty prefix mapping keeps the xsi and xsd declarations off the exported root
            // element.
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            using (Stream stream = new MemoryStream())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    using (XmlTextWriter writer = new NoTypeXMLTextWriter(stream, Encoding.UTF8))
                    {
                        if (indent)
                        {
                            writer.Formatting = Formatting.Indented;
                        }
                        else
                        {
                            writer.Formatting = Formatting.None;
                        }

                        serializer.Serialize(writer, this, ns);
                        // The stream is rewound so the serialized document can be read back as a
                        // string.
                        stream.Position = 0;
                        ret = reader.ReadToEnd();
                    }
                }
            }

            // The exported text is parsed again and checked against the schema. The handler
            // rethrows errors, and every XmlSchemaException that results surfaces as
            // InvalidOperationException with the cause attached.
            if (validate)
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(ret);
                xmlDoc.Schemas.Add(schema);
                try
                {
                    xmlDoc.Validate(ValidateExport);
                }
                catch (XmlSchemaException ex)
                {
                    throw new InvalidOperationException("Validation failed", ex);
                }
            }

            return ret;
        }

        /// <summary>
        /// Warnings are ignored. Only errors stop validation, by rethrowing the schema exception
        /// that ExportXML wraps.
        /// </summary>
        private void ValidateExport(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
            {
                throw e.Exception;
            }
        }

        /// <summary>
        /// These lookups compare names with case-sensitive equality. Find returns the first match,
        /// or null when there is none.
        /// </summary>
        internal Method GetMethod(string name)
        {
            return Methods.Find(n=> n.Name == name);
        }

        internal PreMethod GetPreMethod(string name)
        {
            return PreMethods.Find(x=>x.Name == name);
        }

        internal bool ExistsMethod(string name)
        {
            return Methods.Exists(x=>x.Name == name);
        }

        internal bool ExistsPreMethod(string name)
        {
            return PreMethods.Exists(x => x.Name == name);
        }

        /// <summary>
        /// Throws ArgumentException for null, empty or whitespace text before either out parameter
        /// is assigned. Otherwise it reads the whole document with the schema-validating settings.
        /// On success it returns true with a null message. On failure it returns false with the
        /// exception message, and schema errors also add the line and position. version holds the
        /// MethodSet version attribute if one was read before the end or the failure, else null.
        /// </summary>
        internal static bool ValidateXML(string xml, out string message, out string version)
        {
            if (String.IsNullOrWhiteSpace(xml))
            {
                throw new ArgumentException();
            }

            version = null;

            using (StringReader sr = new StringReader(xml))
            {
                var xr = XmlReader.Create(sr, xmlSettings);
                try
                {
                    while (xr.Read())
                    {
                        // ReadToFollowing moves the reader forward, so the outer Read loop
                        // continues after the root start tag; validation still runs over the whole
                        // document. Text without a declaration starts on the root itself.
                        if (xr.NodeType == XmlNodeType.Element && xr.Name == "MethodSet" || xr.ReadToFollowing("MethodSet"))
                        {
                            version = xr.GetAttribute("version");
                        }
                    }
                    message = null;
                    return true;
                }
                catch (XmlSchemaValidationException ex)
                {
                    message = ex.Message + "\nLine number: " + ex.LineNumber + "\nLine position: " + ex.LinePosition;
                    return false;
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                    return false;
                }
                finally
                {
                    xr.Close();
                }
            }
        }
      
        /// <summary>
        /// Deserializes without schema validation, then checks each method and pre-method. A
        /// missing extension throws InvalidOperationException when strict is true and
        /// NotSupportedException otherwise. A missing or mismatching checksum always throws
        /// InvalidOperationException.
        /// </summary>
        internal static MethodSet ImportXML(string xml, bool strict)
        {
            MethodSet methodSet;
            using (StringReader sr = new StringReader(xml))
            {
                methodSet = serializer.Deserialize(sr) as MethodSet;
            }

            Action<Method> checkAndInitialize = delegate(Method item)
                                {
                                    if (item.Extension == null)
                                    {
                                        if (strict)
                                        {
                                            throw new InvalidOperationException($"Method {item.Name}: Extension missing");
                                        }
                                        throw new NotSupportedException();
                                    }

                                    var csElement = item.Extension?.Element("CS");
                                    if (csElement == null)
                                    {
                                        throw new InvalidOperationException($"Method {item.Name}: Checksum missing");
                                    }

                                    // A checksum equal to this literal skips the comparison. Any
                                    // other value is compared, ignoring case, with a hash
                                    // recomputed after the placeholder is set, which matches how
                                    // ExportXML produced it.
                                    if (csElement.Value != "deac")
                                    {
                                        var oldCS = csElement.Value;
                                        csElement.Value = "CheckSum";

                                        var actualCS = item.GetCS();
                                        if (!string.Equals(oldCS, actualCS, StringComparison.OrdinalIgnoreCase))
                                        {
                                            throw new InvalidOperationException($"Method {item.Name}: Checksum wrong");
                                        }
                                    }

                                    // Mode values other than N and E leave EditorMode as
                                    // deserialization set it.
                                    var modeElement = item.Extension?.Element("Mode");
                                    if (modeElement.Value == "N")
                                    {
                                        item.EditorMode = Mode.normal;
                                    }
                                    else if (modeElement.Value == "E")
                                    {
                                        item.EditorMode = Mode.expert;
                                    }

                                    // Each method gets a limits object built from its own variant
                                    // and fluid quantity together with the global plateau and lid
                                    // bounds.
                                    item.Initialize(new Limits(item.Variant, item.FluidQuantity, Core.MAX_PLATEAU, Core.MIN_PLATEAU, Core.MAX_LID, Core.MIN_LID));
                                };

            // Methods are checked in parallel, so a failure in any of them reaches the caller
            // wrapped in an AggregateException. Failures in the pre-method loop below are thrown
            // directly.
            Parallel.ForEach(methodSet.Methods, checkAndInitialize);

            // Pre-methods are checked one at a time with the same extension and checksum rules,
            // then given plateau and lid limits. Initialize also restores their variant from the
            // extension.
            foreach (PreMethod preMethod in methodSet.PreMethods)
            {
                if (preMethod.Extension == null)
                {
                    if (strict)
                    {
                        throw new InvalidOperationException($"PreMethod {preMethod.Name}: Extension missing");
                    }
                    throw new NotSupportedException();
                }

                var csElement = preMethod.Extension?.Element("CS");
                if (csElement == null)
                {
                    throw new InvalidOperationException($"PreMethod {preMethod.Name}: Checksum missing");
                }

                if (csElement.Value != "deac")
                {
                    var oldCS = csElement.Value;
                    csElement.Value = "CheckSum";

                    var actualCS = preMethod.GetCS();
                    if (!string.Equals(oldCS, actualCS, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidOperationException($"PreMethod {preMethod.Name}: Checksum wrong");
                    }
                }

                preMethod.Initialize(new PlateauLimits(Core.MAX_PLATEAU, Core.MIN_PLATEAU), new LidLimits(Core.MAX_LID, Core.MIN_LID));
            }

            return methodSet;
        }

        /// <summary>
        /// Returns the id passed to the internal constructor. A deserialized set never receives an
        /// id, so for it this returns null.
        /// </summary>
        public override string ToString()
        {
            return id;
        }

        /// <summary>
        /// disposedValue makes repeated calls do nothing; on the first call each method in the list
        /// is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (Methods?.Count != 0)
                {
                    foreach (var s in Methods)
                    {
                        s.Dispose();
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
