/*
 * Reads a Value root element holding one typed value, using the same element-name choice as
 * Parameter: the child's name selects the CLR type stored in ParamChoice and the ParameterType
 * stored in ParamType.
 */
using System;
using System.Xml.Serialization;

namespace MECore.ImportExport.ResponseData
{
  /// <summary>
  /// IsNullable means a null instance is written as a Value element marked xsi:nil.
  /// </summary>
  [XmlRoot(ElementName="Value", IsNullable=true)]
  public sealed class ValueRoot: AReceive
  {
    [XmlChoiceIdentifier("ParamType")]
    [XmlElement(ElementName = "Boolean", Type = typeof(bool))]
    [XmlElement(ElementName = "DateTime", Type = typeof(string))]
    [XmlElement(ElementName = "Float32", Type = typeof(float))]
    [XmlElement(ElementName = "Float64", Type = typeof(double))]
    [XmlElement(ElementName = "Byte", Type = typeof(sbyte))]
    [XmlElement(ElementName = "Short", Type = typeof(short))]
    [XmlElement(ElementName = "Duration", Type = typeof(string))]
    [XmlElement(ElementName = "unsignedByte", Type = typeof(byte))]
    [XmlElement(ElementName = "unsignedShort", Type = typeof(ushort))]
    [XmlElement(ElementName = "unsignedInt", Type = typeof(uint))]
    [XmlElement(ElementName = "unsignedLong", Type = typeof(ulong))]
    [XmlElement(ElementName = "Int32", Type = typeof(int))]
    [XmlElement(ElementName = "Int64", Type = typeof(long))]
    [XmlElement(ElementName = "String", Type = typeof(string))]
    public object ParamChoice { get; set; }

    [XmlIgnore]
    public ParameterType ParamType { get; set; }

    /// <summary>
    /// The parameterType and name attributes are kept as separate strings and are not compared with
    /// ParamType.
    /// </summary>
    [XmlAttribute("parameterType")]
    public string AttributeParameterType { get; set; }

    [XmlAttribute("name")]
    public string AttributeName { get; set; }
  }
}
