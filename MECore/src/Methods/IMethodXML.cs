/*
 * Describes a method's XML form: name, creator, description and creation time as attributes;
 * variant, plate type, fluid quantity, post heating and start block and lid temperatures as
 * elements; each step as a repeated Step element; PIDs inside one PIDSet wrapper; and an unmatched
 * element in Extension.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using MECore.Steps;
namespace MECore.Methods
{
  interface IMethodXML
  {
    [XmlAttribute(AttributeName="methodName")]
    string Name { get; set; }

    [XmlAttribute(AttributeName="creator")]
    string Creator { get; set; }

    [XmlAttribute(AttributeName="description")]
    string Description { get; set; }

    [XmlAttribute(AttributeName="dateTime")]
    DateTime DateTime { get; set; }

    /// <summary>
    /// Variant, PlateType and FluidQuantity are written by their XmlEnum names, numeric strings
    /// such as 960000 for v96 or -1 for an unspecified fluid.
    /// </summary>
    [XmlElement(ElementName="Variant")]
    Variant Variant { get; set; }

    [XmlElement(ElementName="PlateType")]
    Plate PlateType { get; set; }

    [XmlElement(ElementName="FluidQuantity")]
    Fluid FluidQuantity { get; set; }

    /// <summary>
    /// Post Heating
    /// </summary>
    [XmlElement(ElementName="PostHeating")]
    bool PostHeating { get; set; }

    /// <summary>
    /// Start Temperature
    /// </summary>
    [XmlElement(ElementName="StartBlockTemperature")]
    double StartBlockTemperature { get; set; }

    /// <summary>
    /// Start Lid Temperature
    /// </summary>
    [XmlElement(ElementName="StartLidTemperature")]
    byte StartLidTemperature { get; set; }

    [XmlElement(ElementName = "Step")]
    List<Step> Steps { get; set; }
    
    [XmlArray(ElementName = "PIDSet")]
    [XmlArrayItem(ElementName = "PID")]
    List<PID> PIDSet { get; set; }
    
    [XmlAnyElement]
    System.Xml.Linq.XElement Extension { get; set; }
  }
}
