namespace MECore.ImportExport.ResponseData
{
    // The following two classes are base classes for tree-like structure
    // Derived classes can be used in automated REST-API's

    using System.Xml.Serialization;
    /// <summary>
    /// Base for response types; unlike AReceive, there is no ...Specified switch, so the schema
    /// location attribute is always written.
    /// </summary>
    public abstract class AResponse
    {
        /// <summary>
        /// Location of the Schema.
        /// </summary>
        private string location = "ResponseType_1.2.xsd";

        /// <summary>
        /// Schema Validation
        /// </summary>
        [XmlAttribute(AttributeName = "noNamespaceSchemaLocation",
            Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string NoNameSpaceSchemaLocation
        {
            get { return location; }
            set { location= value; }
        }
    }
}
