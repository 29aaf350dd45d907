/*
 * Reads a ParameterSet root element as a list of its Parameter children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MECore.ImportExport.ResponseData
{
  [XmlRoot(ElementName="ParameterSet")]
  public sealed class ParameterSetRoot: AReceive
  {
    [XmlElement(ElementName="Parameter")]
    public List<Parameter> Parameter { get; set; }
  }
}
