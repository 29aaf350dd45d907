/*
 * Holds a target block (mount) temperature and a target lid temperature, keeps them within limits
 * and in order, and derives a duration and four chart series from them. Instances come either from
 * the internal constructor, which validates at once, or from XmlSerializer through the private
 * constructor. The latter leaves _isSerializer true, so the setters skip checks until Initialize
 * supplies the limits and the variant stored in the extension. Every accepted change raises
 * OnChanged, and the charts are rebuilt once both temperatures have been set to new values. GetCS
 * hashes the serialized object for the checksum that MethodSet stores and verifies.
 */
namespace MECore.Methods
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using Limit;
    using System.Runtime.Remoting.Metadata.W3cXsd2001;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Data;
    using System.Linq;
    using System.Xml;

    [Serializable]
    public class PreMethod : IPreMethodMgmt, IPreMethodMeta
    {
         private PlateauLimits _limits;
         private LidLimits _lidLimits;

         /// <summary>
         /// True while XmlSerializer fills the object. The temperature setters then skip limit and
         /// ordering checks, because the limits arrive only later through Initialize.
         /// </summary>
         private bool _isSerializer;

         /// <summary>
         /// Flag bits that record which of the two temperatures has changed; UpdateChart draws only
         /// once both bits are present.
         /// </summary>
         private ChartRequirements required;
         private string _name;
         private string _creator;
         private string _description;
         private DateTimeOffset _dateTimeOffset;
         private double _targetBlockTemperature;
         private byte _targetLidTemperature;
         private XElement extension;
         
        /// <summary>
        /// Serializer with root element "PreMethod". GetCS uses it so the checksum covers exactly
        /// this element.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(PreMethod), null, null, new XmlRootAttribute("PreMethod"), null);

        public event OnPreMethodChangedHandler OnChanged;

        /// <summary>
        /// The chart lists are created here so that both construction paths have them before any
        /// temperature setter calls UpdateChart.
        /// </summary>
        private PreMethod()
        {
            ChartMount = new NotifyList<ChartPoint>();
            ChartMount2 = new NotifyList<ChartPoint>();

            ChartLid = new NotifyList<ChartPoint>();
            ChartLid2 = new NotifyList<ChartPoint>();
            _isSerializer = true;
        }

        private bool _extensionSpecified = true;

        internal PreMethod(double targetTemperature, byte targetLidTemperature, Variant variant, PlateauLimits limits, LidLimits lidLimits)
            : this()
        {
            _isSerializer = false;
            _limits = limits;
            _lidLimits = lidLimits;
            // The lid is set before the block because the block setter rejects values above the
            // stored lid, which is still 0 at this point. The reverse order would throw for any
            // positive block temperature.
            TargetLidTemperature = targetLidTemperature;
            TargetBlockTemperature = targetTemperature;

            // The Ext element starts with an empty CS and an empty Variant; MethodSet.ExportXML
            // fills them before writing.
            var ext = new XElement("Ext",
                     new XAttribute("v", "1"),
                     new XElement("CS"),
                     new XElement("Variant"));
            Extension = ext;
            Variant = variant;
        }
        
        /// <summary>
        /// Restore after deserialization, deferred built-in limits
        /// </summary>
        internal void Initialize(PlateauLimits limits, LidLimits lidLimits)
        {
            // Setters validate again from here on. Variant is parsed from the Ext text, which
            // ExportXML writes as the numeric enum value. If the element is missing or the text
            // cannot be parsed, the exception is swallowed and Variant keeps its current value.
            _isSerializer = false;
            _limits = limits;
            _lidLimits = lidLimits;
            try
            {
                Variant = (Variant)Enum.Parse(typeof(Variant), Extension?.Element("Variant")?.Value);
            }
            catch (Exception) { }
        }

        [XmlAttribute(AttributeName = "methodName")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Name rejects invalid values by throwing ArgumentException, whereas Creator and
                // Description ignore them. Allowed values are 1 to 100 characters of letters,
                // digits, space and ( ) . , / + - _. For example, "Pre run 1" passes and "Run#1"
                // throws.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Null or empty.");
                }
                if (value.Length > 100)
                {
                    throw new ArgumentException("Max length exceeded.");
                }
                if (value.Contains("?"))
                {
                    throw new ArgumentException("Invalid chars.");
                }
                // ReSharper disable once RedundantEscapeInString
                if (!System.Text.RegularExpressions.Regex.IsMatch(value, @"^[a-zA-Z0-9 ()\.,/+\-_]*$"))
                {
                    throw new ArgumentException("Invalid chars.");
                }

                // OnChanged is raised only when the stored value actually changes.
                if (_name != value)
                {
                    _name = value;
                    OnChanged?.Invoke(this);
                }
            }
        }

        [XmlAttribute(AttributeName = "creator")]
        public string Creator
        {
            get { return _creator; }
            set
            {
                // Empty input clears the value without raising OnChanged. Values that are too long
                // or contain other characters are dropped silently and the old value is kept.
                if (String.IsNullOrEmpty(value))
                {
                    _creator = null;
                    return;
                }
                if (value.Length > 100)
                {
                    return;
                }
                if (value.Contains("?"))
                {
                    return;
                }
                // ReSharper disable once RedundantEscapeInString
                if (!System.Text.RegularExpressions.Regex.IsMatch(value, @"^[a-zA-Z0-9 ()\.,/+\-_]*$"))
                {
                    return;
                }
                if (_creator != value)
                {
                    _creator = value;
                    OnChanged?.Invoke(this);
                }
            }
        }

        [XmlAttribute(AttributeName = "description")]
        public string Description
        {
            get { return _description; }
            set
            {
                // Same rules as Creator: empty input clears the value without an event, and
                // invalid input is dropped without error.
                if (String.IsNullOrEmpty(value))
                {
                    _description = null;
                    return;
                }
                if (value.Length > 100)
                {
                    return;
                }
                if (value.Contains("?"))
                {
                    return;
                }
                // ReSharper disable once RedundantEscapeInString
                if (!System.Text.RegularExpressions.Regex.IsMatch(value, @"^[a-zA-Z0-9 ()\.,/+\-_]*$"))
                {
                    return;
                }
                if (_description != value)
                {
                    _description = value;
                    OnChanged?.Invoke(this);
                }
            }
        }

        [XmlIgnore]
        public DateTime DateTime
        {
            get { return _dateTimeOffset.DateTime; }
            set
            {
                // The DateTime is converted implicitly to DateTimeOffset for the comparison and
                // the store, so a local or unspecified value takes the local offset.
                if (_dateTimeOffset != value)
                {
                    _dateTimeOffset = value;
                    OnChanged?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// XmlConvert writes the timestamp as ISO 8601 with its offset. The setter parses it back
        /// without raising OnChanged.
        /// </summary>
        [XmlAttribute(AttributeName = "dateTime")]
        public string DateTimeXml
        {
            get
            {
                return XmlConvert.ToString(_dateTimeOffset);
            }
            set
            {
                _dateTimeOffset = DateTimeOffset.Parse(value);
            }
        }

        [XmlElement(ElementName = "TargetBlockTemperature")]
        public double TargetBlockTemperature
        {
            get { return _targetBlockTemperature; }
            set
            {
                // Validation only possible before de-serialization done.
                if (!_isSerializer)
                {
                    // Limits are checked first, then the block must not exceed the lid. For
                    // example, with lid 105 a block of 95 passes, and 110 throws
                    // InvalidOperationException unless the limits reject it first.
                    if (_limits != null)
                    {
                        if (!_limits.IsValid(value))
                        {
                            throw new TemperatureException("Temperature out of specified range.");
                        }
                    }

                    if (value > _targetLidTemperature)
                    {
                        throw new InvalidOperationException("Mount temperature greater than Lid.");
                    }
                }

                // The chart bit is set and UpdateChart runs during deserialization too; only the
                // validation above is skipped there.
                if (_targetBlockTemperature != value)
                {
                    _targetBlockTemperature = value;
                    OnChanged?.Invoke(this);
                    required |= ChartRequirements.Mount;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Lid and Mount together equal All, which is the value UpdateChart tests for.
        /// </summary>
        [Flags]
        enum ChartRequirements { None = 0, Lid = 1, Mount = 2, All = 3 };

        [XmlElement(ElementName = "TargetLidTemp")]
        public byte TargetLidTemperature
        {
            get { return _targetLidTemperature; }
            set
            {
                // Validation only possible before de-serialization done.
                if (!_isSerializer)
                {
                    // A lid outside its limits throws ArgumentOutOfRangeException, and a lid below
                    // the current block temperature throws InvalidOperationException.
                    if (_lidLimits != null)
                    {
                        if (!_lidLimits.IsValid(value))
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                    }

                    if (value < _targetBlockTemperature)
                    {
                        throw new InvalidOperationException("Lid temperature smaller than Mount.");
                    }
                }

                if (_targetLidTemperature != value)
                {
                    _targetLidTemperature = value;
                    OnChanged?.Invoke(this);
                    required |= ChartRequirements.Lid;
                    UpdateChart();
                }
            }
        }

        /// <summary>
        /// Receives any unrecognised child element on deserialization. Here it holds the Ext
        /// element with attribute v and children CS and Variant, which is how Variant, otherwise
        /// ignored by the serializer, is persisted.
        /// </summary>
        [XmlAnyElement]
        public XElement Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// Only used internally by XMLSerializer
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool ExtensionSpecified
        {
            // XmlSerializer reads this through the Specified pattern. MethodSet sets it false for
            // filtered exports, so Ext is left out.
            get { return _extensionSpecified; }
            set { _extensionSpecified = value; }
        }

        [XmlIgnore]
        public NotifyList<ChartPoint> ChartMount { get; private set; }

        [XmlIgnore]
        public NotifyList<ChartPoint> ChartMount2 { get; private set; }

        [XmlIgnore]
        public NotifyList<ChartPoint> ChartLid { get; private set; }

        [XmlIgnore]
        public NotifyList<ChartPoint> ChartLid2 { get; private set; }

        /// <summary>
        /// Recomputed from the lid temperature on every read, so it throws for lid values that the
        /// duration formula rejects.
        /// </summary>
        public TimeSpan PreMethodDuration => CalcPreMethodDuration(TargetLidTemperature);

        [XmlIgnore]
        public Variant Variant { get; set; }

        /// <summary>
        /// Serializes this object into memory with no namespace declarations and returns the
        /// SHA-256 of those UTF-8 bytes as hex. The hash includes the current CS text, so callers
        /// set CS to the placeholder first.
        /// </summary>
        internal string GetCS()
        {
            byte[] ret;

            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            using (Stream stream = new MemoryStream())
            {
                using (XmlTextWriter writer = new NoTypeXMLTextWriter(stream, Encoding.UTF8))
                {
                    serializer.Serialize(writer, this, ns);

                    stream.Position = 0;
                    var sha256 = SHA256.Create();

                    // The stream was rewound above, so ComputeHash reads the serialized bytes from
                    // the start.
                    ret = sha256.ComputeHash(stream);
                }
            }

            return GetBytesToString(ret);
        }

        internal static string GetBytesToString (byte[] value)
        {
            // SoapHexBinary renders each byte as two hex digits, so a SHA-256 hash gives 64
            // characters. Comparisons in MethodSet ignore case.
            return new SoapHexBinary(value).ToString();
        }
        
        private void UpdateChart()
        {
            // HasFlag(All) needs both the Lid and Mount bits, so nothing is drawn until both
            // temperatures have changed once. After that, every change to either temperature
            // redraws all four series.
            if (required.HasFlag(ChartRequirements.All))
            {
                ChartMount.Clear();
                ChartMount.Add(new ChartPoint() { Xvalue = 0.0, Yvalue = 15.0 });
                // The block is modelled as starting at 15 degrees and rising 0.3 degrees per
                // second, which is 10/3 seconds per degree; a target of 60 needs 45 × 10/3 = 150
                // s.
                var timeToTarget = Math.Abs(TargetBlockTemperature - 15.0) * 3.3333333333333335;
                // If the target is reached within the duration, the series holds it until the end:
                // target 60 with lid 105 (412 s) gives (0,15), (150,60), (412,60). Otherwise the
                // series ends at the temperature reached when time runs out: lid 43 gives 91 s,
                // target 43 needs about 93 s, so the end point is (91, 42.3).
                if (timeToTarget <= CalcPreMethodDuration(TargetLidTemperature).TotalSeconds)
                {
                    ChartMount.Add(new ChartPoint() { Xvalue = timeToTarget, Yvalue = TargetBlockTemperature });
                    ChartMount.Add(new ChartPoint() { Xvalue = CalcPreMethodDuration(TargetLidTemperature).TotalSeconds, Yvalue = TargetBlockTemperature });
                }
                else
                {
                    var mountTemp = (CalcPreMethodDuration(TargetLidTemperature).TotalSeconds * 0.3) + 15.0;
                    ChartMount.Add(new ChartPoint() { Xvalue = CalcPreMethodDuration(TargetLidTemperature).TotalSeconds, Yvalue = mountTemp });
                }

                ChartMount.Notify();
                #region Mount2
                // Mount2 extends the curve past the duration with two points at 1% and 10% beyond
                // it, e.g. 416.12 s and 453.2 s for 412 s, both at the final temperature.
                ChartMount2.Clear();
                if (timeToTarget <= CalcPreMethodDuration(TargetLidTemperature).TotalSeconds)
                {
                    double chartPoint2 = CalcPreMethodDuration(TargetLidTemperature).TotalSeconds;
                    ChartMount2.Add(new ChartPoint() { Xvalue = (chartPoint2 + (chartPoint2 / 100.0)), Yvalue = TargetBlockTemperature });
                    ChartMount2.Add(new ChartPoint() { Xvalue = chartPoint2 + (chartPoint2 / 10.0), Yvalue = TargetBlockTemperature });
                }
                else
                {
                    var mountTemp2 = (CalcPreMethodDuration(TargetLidTemperature).TotalSeconds * 0.3) + 15.0;
                    double chartPoint2 = CalcPreMethodDuration(TargetLidTemperature).TotalSeconds;
                    ChartMount2.Add(new ChartPoint() { Xvalue = (chartPoint2 + (chartPoint2 / 100.0)), Yvalue = mountTemp2 });
                    ChartMount2.Add(new ChartPoint() { Xvalue = chartPoint2 + (chartPoint2 / 10.0), Yvalue = mountTemp2 });
                }
                ChartMount2.Notify();
                #endregion Mount2

                #region Lid
                ChartLid.Clear();
                ChartLid.Add(new ChartPoint() { Xvalue = 0.0, Yvalue = 15.0 });
                // From 43 upward the lid curve has one point per whole degree, each placed at the
                // duration computed for that lid value, so it follows the duration formula. For
                // lid 43 that point is at 91 s. Below 43 the curve goes straight to the end point.
                if (TargetLidTemperature >= 43)
                {
                    for (byte i = 43; i <= TargetLidTemperature; ++i)
                    {
                        ChartLid.Add(
                            new ChartPoint() { Xvalue = CalcPreMethodDuration(i).TotalSeconds, Yvalue = i });
                    }
                }
                else
                {
                    ChartLid.Add(new ChartPoint()
                    {
                        Xvalue = CalcPreMethodDuration(TargetLidTemperature).TotalSeconds,
                        Yvalue = TargetLidTemperature
                    });
                }

                ChartLid.Notify();
                #endregion Lid
                #region Lid2
                ChartLid2.Clear();
                {
                    // Lid2 extends the lid curve at 1% and 10% past the duration, in the same way
                    // as Mount2.
                    double chartPoint = CalcPreMethodDuration(TargetLidTemperature).TotalSeconds;
                    ChartLid2.Add(new ChartPoint()
                    {
                        Xvalue = (chartPoint + (chartPoint / 100.0)),
                        Yvalue = TargetLidTemperature
                    });
                    ChartLid2.Add(new ChartPoint()
                    {
                        Xvalue = chartPoint + (chartPoint / 10.0),
                        Yvalue = TargetLidTemperature
                    });
                }
                ChartLid2.Notify();
                #endregion Lid2
            }
        }
        
        /// <summary>
        /// PreMethod duration formel
        ///
        ///         -1.5152 * ( constant1 * sqrt((constant2 - constant3 * lidtemp)) - constant4) + lidtemp/2
        /// duration=
        ///                                                  { 90 , lidtemp/2 +  ceiling(formel) <= 90
        ///         ceiling (-1.5152 * ( constant1 * sqrt((constant2 - constant3 * lidtemp)) - constant4) + lidtemp/2), lidtemp/2 +  ceiling(formel) > 90
        ///
        /// constant1=2.2361
        /// constant2=30485
        /// constant3=264
        /// constant4=355
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static TimeSpan CalcPreMethodDuration(Byte targetLid)
        {
            // For lid 105, the root is sqrt(30485 - 27720) ≈ 52.58, so value ≈ -1.5152 × (117.58 -
            // 355) ≈ 359.74. The square root becomes NaN once 264 × lid exceeds 30485, which
            // happens for lid values of 116 and above and throws.
            var value = -1.5152 * ((2.2361 * Math.Sqrt((30485 - 264 * targetLid)) - 355));
            if (Double.IsNaN(value))
            {
                throw new ArgumentOutOfRangeException(nameof(targetLid), "Out of range.");
            }

            // Ceiling plus the integer half of the lid: 360 + 52 = 412 s for lid 105. Very low
            // lids give negative results and throw; lid 0 gives -53. Results below 90 are raised
            // to 90: lid 30 gives 29 + 15 = 44, which is returned as 90 s.
            int actualValue = (int)Math.Ceiling(value) + (targetLid / 2);
            if (actualValue < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(targetLid), "Out of range.");
            }
            if (actualValue < 90)
            {
                actualValue = 90;
            }
            return TimeSpan.FromSeconds(actualValue);
        }
    }
}
