/*
 * Holds method names, serialized to XML as repeated unwrapped MethodName elements.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MECore.Methods
{
  [System.Serializable]
  public class DeleteMethods
  {
    [System.Xml.Serialization.XmlElement( "MethodName" )]
    public List<string> MethodNames { get; set; }
  }

}
