namespace MECore.ImportExport.ResponseData
{
    using System.Xml;

    // The following two classes are base classes for tree-like structure
    // Derived classes can be used in automated REST-API's

    using System.Xml.Serialization;
    /* Standard startTelemonitoring response:
        <?xml version="1.0" encoding="utf-8"?>
        <Response noNamespaceSchemaLocation="RESPONSETYPE_1.2.xsd" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
            <Code>0</Code>
            <Message>success</Message>
            <Content>
                <ContentType type="ImportExportData">Parameters</ContentType>
                <ParameterSet>
                    <Parameter attributeName="MethodID" paramType="int">pcr</Parameter>
                </ParameterSet>
            </Content>
        </Response>
    */

    public abstract class AStandardResponse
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
            set {location = value;}
        }
    }


    /* AReceive message for startMeasurementNotification:
        <?xml version="1.0" encoding="UTF-8" standalone="no" ?>
        <Receive noNamespaceSchemaLocation="ResponseType_1.2.xsd" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
          <Content>
            <ContentType type="Notification">measurementStatus</ContentType>
            <ParameterSet>
              <Parameter attributeName="Message" paramType="String">Start of a measurement</Parameter>
              <Parameter attributeName="Value" paramType="Integer">1</Parameter>
            </ParameterSet>
          </Content>
        </Receive>
    */


    public class AReceive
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
            set { location = value; }
        }

        /// <summary>
        /// Defaults to false, so the serializer leaves out noNamespaceSchemaLocation unless a
        /// caller turns it on.
        /// </summary>
        private bool noNameSpaceSchemaLocationSpecified = false;
        [XmlIgnore]
        public bool NoNameSpaceSchemaLocationSpecified
        {
            get { return noNameSpaceSchemaLocationSpecified;  }
            set { noNameSpaceSchemaLocationSpecified = value; }
        }
    }
}
