using System.Xml.Serialization;
using System.Xml;

namespace MECore.ImportExport
{
  /// <summary>
  /// XML shape of one PID controller set; Number is the attribute that steps refer to by PIDNumber.
  /// </summary>
  internal interface IPidXML
  {
    [XmlAttribute(AttributeName = "number")]
    int Number { get; set; }

    /// <summary>
    /// Each gain is a byte, so only 0 to 255 fits.
    /// </summary>
    [XmlElement(ElementName="PHeating")]
    byte PHeating { get; set; }

    [XmlElement(ElementName="PCooling")]
    byte PCooling { get; set; }

    [XmlElement(ElementName="IHeating")]
    byte IHeating { get; set; }

    [XmlElement(ElementName="ICooling")]
    byte ICooling { get; set; }

    [XmlElement(ElementName="DHeating")]
    byte DHeating { get; set; }

    [XmlElement(ElementName="DCooling")]
    byte DCooling { get; set; }

    [XmlElement(ElementName="PLid")]
    byte PLid { get; set; }

    [XmlElement(ElementName="ILid")]
    byte ILid { get; set; }
  }
}
