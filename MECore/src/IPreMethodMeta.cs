/*
 * Exposes a pre-method's read-only name, editable authoring details, target block and lid
 * temperatures, variant and extension XML.
 */
using System;
namespace MECore
{
  public interface IPreMethodMeta
  {
    string Name { get; }

    string Creator { get; set; }

    string Description { get; set; }

    DateTime DateTime { get; set; }

    double TargetBlockTemperature { get;  set; }
       
    byte TargetLidTemperature { get; set; }

    System.Xml.Linq.XElement Extension { get; }

    MECore.Variant Variant { get; set; }
  }
}
