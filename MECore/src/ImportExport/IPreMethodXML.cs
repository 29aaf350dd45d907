/*
 * Describes a pre-method's XML form: name, creator, description and creation time become
 * attributes, target block and lid temperatures become child elements, and an element matching
 * none of these goes to Extension.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Xml.Linq;

namespace MECore.ImportExport
{
  public interface IPreMethodXML
  {
    [XmlAttribute(AttributeName = "methodName")]
    string Name { get; set; }

    [XmlAttribute(AttributeName = "creator")]
    string Creator { get; set; }

    [XmlAttribute(AttributeName = "description")]
    string Description { get; set; }

    [XmlAttribute(AttributeName = "dateTime")]
    DateTime DateTime { get; set; }

    [XmlElement(ElementName = "TargetBlockTemperature")]
    double TargetBlockTemperature { get; set; }

    [XmlElement(ElementName = "TargetLidTemp")]
    byte TargetLidTemperature { get; set; }


    [XmlAnyElement]
    System.Xml.Linq.XElement Extension { get; set; }
  }
  
}
