/*
 * Wraps a method-set XML string as the single string parameter "MethodsXML" of a ParameterSetRoot,
 * and unwraps it again. Export builds the root, serializes it in GetXML through the shared
 * serializer and the empty namespace map, and then passes the text to PostXMLFormatter. Import
 * deserializes with the same serializer and takes the parameter back out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using MECore.Methods;
using MECore.Data;
using MECore.ImportExport.ResponseData;

namespace MECore.ImportExport
{
    internal class ResponseDataSerialization
    {
        private readonly XmlSerializer parameterSetRootSerializer;
        private readonly XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
        private readonly System.Xml.XmlWriterSettings writerSettings = new System.Xml.XmlWriterSettings();

        public ResponseDataSerialization()
        {
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding its
            // default xsi and xsd namespace declarations to the root element.
            ns.Add("", "");
            writerSettings.Indent = false;
            writerSettings.NewLineHandling = System.Xml.NewLineHandling.None;

            parameterSetRootSerializer = new XmlSerializer(typeof (ParameterSetRoot));
        }

        public string ExportMethodsXMLParameterSet(string methodSetXML)
        {
            var parameterSet = new ParameterSetRoot();
            parameterSet.NoNameSpaceSchemaLocationSpecified = false;
            var parameter = new Parameter();
            parameter.ParamChoice = methodSetXML;
            parameter.ParamType = ParameterType.String;
            parameter.AttributeName = "MethodsXML";
            // The root carries just this one parameter, so the import side can find it by its
            // attribute name alone.
            parameterSet.Parameter = new List<Parameter>{parameter};

            return PostXMLFormatter.Format(GetXML(parameterSet));
        }

        public string ImportMethodsXMLParameterSet(string parameterSet)
        {
            using (TextReader tr = new StringReader(parameterSet))
            {
                var root =  parameterSetRootSerializer.Deserialize(tr) as ParameterSetRoot;
                // Only the first parameter named "MethodsXML" is used and any others are ignored.
                // The result is null when no such parameter exists, and also when its ParamChoice
                // is not a string.
                var parameter = root.Parameter.Find(p => p.AttributeName == "MethodsXML");

                if (parameter == null)
                {
                    return null;    // means nop
                }

                return parameter.ParamChoice as string;
            }

        }

        private string GetXML(ParameterSetRoot parameterSet)
        {
            using (Stream stream = new MemoryStream())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    using (System.Xml.XmlWriter writer = new NoTypeXMLTextWriter(stream,System.Text.Encoding.UTF8))
                    {
                        parameterSetRootSerializer.Serialize(writer, parameterSet, ns);
                        // Serialization leaves the position at the end of the stream, so it is
                        // rewound before the reader returns the whole written document as text.
                        stream.Position = 0;
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
