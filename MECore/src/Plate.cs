using System.Xml.Serialization;
namespace MECore
{
  /// <summary>
  /// Plate types
  /// </summary>
  public enum Plate
  {
                // Keep it for compatibility
    [XmlEnum("0")]
    biorad
  }
}
