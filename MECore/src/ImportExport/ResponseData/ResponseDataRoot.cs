/*
 * Reads a ResponseData root whose single child is AnyData, a ParameterSet list or one Parameter,
 * with ResponseDataType recording which one was found.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MECore.ImportExport.ResponseData;

namespace MECore.ImportExport.ResponseData
{
  [XmlType(IncludeInSchema = false)]
  public enum ResponseDataType
  {
    AnyData,
    ParameterSet,
    Parameter
  }

  [XmlRoot(ElementName = "ResponseData")]
  public sealed class ResponseDataRoot : AResponse
  {
    [XmlChoiceIdentifier("ResponseDataType")]
    [XmlElement(ElementName = "AnyData", Type=typeof(object))]
    [XmlElement(ElementName = "ParameterSet", Type=typeof(List<Parameter>))]
    [XmlElement(ElementName = "Parameter", Type=typeof(Parameter))]
    public object ResponseDataChoice { get; set; }
    
    /// <summary>
    /// When writing, this must agree with ResponseDataChoice's runtime type.
    /// </summary>
    [XmlIgnore]
    public ResponseDataType ResponseDataType { get; set; }

  }
}
