using System.Xml.Serialization;

namespace MECore
{
  /// <summary>
  /// Fluid volume for this kind of device
  /// </summary>
  public enum Fluid
  {
    /// <summary>
    /// Unspecified fluid volume
    /// </summary>
    [XmlEnum("-1")]
    unspecified = -1,
    /// <summary>
    /// 10-29 µl
    /// </summary>
    [XmlEnum("0")]
    ul10_29 = 0,
    /// <summary>
    /// 30-74 µl
    /// </summary>
    [XmlEnum("1")]
    ul30_74 = 1,
    /// <summary>
    /// 75-100 µl
    /// </summary>
    [XmlEnum("2")]
    ul75_100 = 2
  }
}
