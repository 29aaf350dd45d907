/*
 * Describes one step's XML form as child elements: its number, goto target and loop count, lid
 * temperature, PID number, plateau temperature and time, slope, and the two overshoot slopes with
 * overshoot temperature and time.
 */
using System.Xml.Serialization;
using System.Xml;

namespace MECore.ImportExport
{
  interface IStepXML 
  {
    [XmlElement(ElementName = "GotoNumber")]
    byte GoToNumber { get; set; }

    [XmlElement(ElementName = "LidTemp")]
    byte LidTemp { get; set; }

    [XmlElement(ElementName = "LoopNumber")]
    byte LoopNumber { get; set; }

    /// <summary>
    /// Number is a byte, so step numbers range from 0 to 255.
    /// </summary>
    [XmlElement(ElementName = "Number")]
    byte Number { get; set; }

    [XmlElement(ElementName = "OverShootSlope1")]
    double OverShootSlope1 { get; set; }

    [XmlElement(ElementName = "OverShootSlope2")]
    double OverShootSlope2 { get; set; }

    [XmlElement(ElementName = "OverShootTemperature")]
    double OverShootTemperature { get; set; }

    [XmlElement(ElementName = "OverShootTime")]
    double OverShootTime { get; set; }

    [XmlElement(ElementName = "PIDNumber")]
    int PIDNumber { get; set; }

    [XmlElement(ElementName = "PlateauTemperature")]
    double PlateauTemperature { get; set; }

    [XmlElement(ElementName = "PlateauTime")]
    double PlateauTime { get; set; }

    [XmlElement(ElementName = "Slope")]
    double Slope { get; set; }
  }
}
