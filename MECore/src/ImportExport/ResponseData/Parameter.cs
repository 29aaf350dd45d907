/*
 * Models one typed parameter in response XML. Its single child element's name, such as Float64 or
 * unsignedInt, selects both the CLR type held in ParamChoice and the ParameterType kept in
 * ParamType, and name and parameterType attributes travel alongside.
 */
using System;
using System.Xml.Serialization;

namespace MECore.ImportExport.ResponseData
{
  /// <summary>
  /// Member names must match the element names listed on ParamChoice, because XmlSerializer pairs
  /// each choice value with the element of the same name.
  /// </summary>
  [XmlType(IncludeInSchema = false)]
  public enum ParameterType
  {
    Boolean,
    DateTime,
    Float32,
    Float64,
    Byte,
    Short,
    Duration,
    unsignedByte,
    unsignedShort,
    unsignedInt,
    unsignedLong,
    Int32,
    Int64,
    String
  }

  public class Parameter
  {
    /// <summary>
    /// DateTime and Duration are read as plain strings, Byte maps to sbyte and unsignedByte to
    /// byte.
    /// </summary>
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

    /// <summary>
    /// When writing, this must agree with ParamChoice's runtime type.
    /// </summary>
    [XmlIgnore]
    public ParameterType ParamType { get; set; }

    [XmlAttribute("parameterType")]
    public string AttributeParameterType { get; set; }

    [XmlAttribute("name")]
    public string AttributeName { get; set; }
  }
}
