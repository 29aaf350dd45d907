/*
 * Lists device variants, each written to XML as its numeric value.
 */
using System.Xml.Serialization;
namespace MECore
{
  /// <summary>
  /// Device variants
  /// </summary>
  public enum Variant
  {
    [XmlEnum("960000")]
    v96 = 960000,
    [XmlEnum("3840000")]
    v384 = 3840000
  }
}
