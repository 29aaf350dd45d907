/*
 * Holds eight byte-sized gain values for heating, cooling and lid control under a numbered XML
 * element. Instances come from per-variant defaults, from a copy of a wrapper's value, or from
 * XmlSerializer through the private constructor.
 */
namespace MECore.Methods
{
    using System;
    using System.Xml.Serialization;
    using ImportExport;

    [Serializable]
    public class PID : IPidXML
    {
        /// <summary>
        /// Only v96 and v384 have defaults; for example, v384 gets zero for both D gains and 150
        /// for ICooling. For any other variant the result has the given number and every gain left
        /// at 0.
        /// </summary>
        public static PID GetDefaultPID(Variant variant, int number)
        {
            var defaultPID = new PID()
                {
                    Number = number
                };
            switch (variant)
            {
                case Variant.v96:
                    defaultPID.DCooling = 10;
                    defaultPID.DHeating = 10;
                    defaultPID.ICooling = 100;
                    defaultPID.IHeating = 250;
                    defaultPID.ILid = 70;
                    defaultPID.PCooling = 80;
                    defaultPID.PHeating = 60;
                    defaultPID.PLid = 100;

                    break;
                case Variant.v384:
                    defaultPID.DCooling = 0;
                    defaultPID.DHeating = 0;
                    defaultPID.ICooling = 150;
                    defaultPID.IHeating = 250;
                    defaultPID.ILid = 70;
                    defaultPID.PCooling = 100;
                    defaultPID.PHeating = 100;
                    defaultPID.PLid = 100;
                    break;
            }
            return defaultPID;
        }

        /// <summary>
        /// XmlSerializer uses this parameterless constructor; other code builds values through
        /// GetDefaultPID or the wrapper constructor.
        /// </summary>
        private PID()
        {
        }

        /// <summary>
        /// Copies every field from the wrapper's Value, so neither the wrapper nor its Value may be
        /// null.
        /// </summary>
        internal PID(PID_wrapper pidW)
        {
            Number = pidW.Value.Number;
            DCooling = pidW.Value.DCooling;
            DHeating = pidW.Value.DHeating;
            ICooling = pidW.Value.ICooling;
            IHeating = pidW.Value.IHeating;
            ILid = pidW.Value.ILid;
            PCooling = pidW.Value.PCooling;
            PHeating = pidW.Value.PHeating;
            PLid = pidW.Value.PLid;
        }

        [XmlAttribute(AttributeName = "number")]
        public int Number { get; set; }

        /// <summary>
        /// Each gain is a byte, so it ranges from 0 to 255 and is written as a child element, while
        /// Number is written as an attribute.
        /// </summary>
        [XmlElement(ElementName = "PHeating")]
        public byte PHeating { get; set; }

        [XmlElement(ElementName = "PCooling")]
        public byte PCooling { get; set; }

        [XmlElement(ElementName = "IHeating")]
        public byte IHeating { get; set; }

        [XmlElement(ElementName = "ICooling")]
        public byte ICooling { get; set; }

        [XmlElement(ElementName = "DHeating")]
        public byte DHeating { get; set; }

        [XmlElement(ElementName = "DCooling")]
        public byte DCooling { get; set; }

        [XmlElement(ElementName = "PLid")]
        public byte PLid { get; set; }

        [XmlElement(ElementName = "ILid")]
        public byte ILid { get; set; }
    }
}
