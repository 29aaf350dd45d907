/*
 * Holds one cycler protocol as an ordered list of temperature steps, along with its start block
 * and lid temperatures, plate, fluid, variant, PID set and an XML extension block. The protocol is
 * read from and written to XML through the static serializer. Add and Insert calls link each new
 * step's pre-plateau to the previous step's plateau. They then check the result against the
 * limits, a cap of 100 expanded steps and a 16 hour duration, and undo the change through
 * RemoveStep if a check fails. An instance read from XML keeps raw values until Initialize is
 * given limits and rebuilds its steps as typed steps. After each accepted change, the StepList
 * charts are rebuilt, the post-heating charts are refreshed and OnChanged is raised.
 */
using MECore.Data;
using MECore.ImportExport;
using MECore.Limit;
using MECore.Steps;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MECore.Methods
{
    /// <summary>
    /// Represents a cycler protocol
    /// </summary>
    [XmlInclude(typeof(VStep))]
    [XmlInclude(typeof(MStep))]
    [XmlInclude(typeof(TStep))]
    [XmlInclude(typeof(EStep))]
    public class Method : IMethodXML, IMethodMgmt, IMethodMeta, IDisposable
	{
		/// <summary>
		/// One serializer, with the root element named Method, is shared by all instances. DeepCopy
		/// and GetCS both write through it, so anything it emits becomes part of the copy and of
		/// the checksum.
		/// </summary>
		private static XmlSerializer serializer = new XmlSerializer(typeof(Method), null, new Type[0], new XmlRootAttribute("Method"), null);

		/// <summary>
		/// Plateau built from StartBlockTemperature whenever a step becomes the first one; it
		/// serves as that step's pre-plateau.
		/// </summary>
		private Plateau startPlateau;
		/// <summary>
		/// Bound to _steps, and bound again whenever _steps is replaced, so that _stepList always
		/// reads the current list.
		/// </summary>
		private readonly StepWrapper stepWrapper = new StepWrapper();
		/// <summary>
		/// Source of the chart point lists and of MethodDuration; it works over stepWrapper rather
		/// than over _steps directly.
		/// </summary>
		private readonly StepList _stepList;
		private Limits _limits;
		/// <summary>
		/// True from construction by the parameterless constructor until Initialize or the internal
		/// constructor clears it; while set, several setters store values without validation or
		/// side effects.
		/// </summary>
		private bool isSerializer;
		/// <summary>
		/// Set while Initialize rebuilds the steps, so that step change events do not rebuild the
		/// charts or post-heating charts once per step.
		/// </summary>
		private bool _isInitialize;
		private string _name;
		private string _creator;
		private string _description;
		private DateTimeOffset _dateTimeOffset;
		private Variant _variant;
		/// <summary>
		/// Fluid remembered when the variant switches to v384, so it can be restored when switching
		/// back to v96.
		/// </summary>
		private Fluid _backupFluid;
		private Plate _plate;
		private Fluid _fluidQuantity;
		private bool _postHeating;
		private double _startBlockTemperature;
		private byte _startLidTemperature;
		/// <summary>
		/// Top-level steps in protocol order; the Steps property expands each entry through
		/// GetSteps().
		/// </summary>
		private List<Step> _steps;
		private List<PID> _pidSet;
		private XElement extension;
		private bool _maxHeatingCoolingSlope;
		private Mode _mode;
		private bool disposedValue;
		/// <summary>
		/// Starts true, so the Ext element is written unless ExtensionSpecified is cleared.
		/// </summary>
		private bool _extensionSpecified = true;
		private BindingList<PID_wrapper> _bindingListPw = new BindingList<PID_wrapper>();

		/// <summary>
		/// Means the method has been changed and needs saves or so
		/// </summary>
		public event OnMethodChangedHandler OnChanged;

		/// <summary>
		/// Leaves _limits null and isSerializer true, so property setters run while the XML is read
		/// only store values; Initialize must follow before steps are edited.
		/// </summary>
		private Method()
		{
			_steps = new List<Step>();
			stepWrapper.Bind(_steps);

			_stepList = new StepList(stepWrapper, 100000);

			// The chart lists are the first four entries of GetStepChartPoints() and stay attached
			// to _stepList, so UpdateCharts refreshes them in place.
			ChartVSteps = _stepList.GetStepChartPoints()[0];
			ChartRSteps = _stepList.GetStepChartPoints()[1];
			ChartOSRSteps = _stepList.GetStepChartPoints()[2];
			ChartLid = _stepList.GetStepChartPoints()[3];
			ChartMethodPost = new NotifyList<ChartPoint>(null);
			ChartLidPost = new NotifyList<ChartPoint>(null);
			StartTemperature = new StartTemperature();
			// Links the StartTemperature object back to StartBlockTemperature and the first step's
			// pre-plateau.
			StartTemperature.Changed += StartTemperature_Changed;
			isSerializer = true;
		}

		/// <summary>
		/// Chains to the parameterless constructor so that the step list, the charts and
		/// StartTemperature exist before the limits are stored.
		/// </summary>
		private Method(Limits limits) : this()
		{
			_limits = limits;
		}

		/// <summary>
		/// Builds a new, editable method; clearing isSerializer at the end makes later setter calls
		/// validate and raise events.
		/// </summary>
		internal Method(Limits limits, List<PID> pidSet, bool maxSlope)
			: this(limits)
		{
			PIDSet = pidSet;
			MaxHeatingCoolingSlope = maxSlope;
			// Skeleton of the extension block; Initialize reads MaxHC from it and DeepCopy writes
			// MaxHC into it, so the child must exist.
			var ext = new XElement("Ext",
				new XAttribute("v", "1"),
				new XElement("CS"),
				new XElement("Mode"),
				new XElement("MaxHC")
				);
			Extension = ext;
			isSerializer = false;
		}

		/// <summary>
		/// Validates a goto set on a step and returns the step it targets, or null when GoToNumber
		/// is 0. GoToNumber is 1-based over _steps. For example, sender at index 4 (idx 5) with
		/// GoTo 3 targets _steps[2], which must have a pre-plateau temperature equal to the
		/// sender's plateau temperature.
		/// </summary>
		private Step Step_OnGoToNumberChanged(IStepXML sender, Steps.GTNEventArgs eventArgs)
		{
			Step targetStep = null;
			var s = sender as Step;

			// 1-based position of the sender; a sender not in _steps gives 0.
			var idx = _steps.IndexOf(s) + 1;

			if (eventArgs.GoToNumber > 0)
			{
				double targetTemp = 0;
				try
				{
					// Indexing first means that a target past the end is reported as nonexistent
					// before the forward-jump check runs.
					targetTemp = _steps[eventArgs.GoToNumber - 1].PrePlateau.Temperature;
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new LoopException($"Step {idx}:\nGoTo nonexistent Step.");
				}

				// Only targets after the sender are rejected, so GoTo equal to idx, a step looping
				// to itself, passes this check.
				if (eventArgs.GoToNumber > idx)
					throw new LoopException($"Step {idx}:\nGoTo jump forward.");

				// The loop re-enters the target from the sender's plateau, so that plateau must
				// equal the target's pre-plateau temperature.
				if (s.Plateau.Temperature != targetTemp)
					throw new LoopException("Loop target pretemperature condition does not match.");
				targetStep = _steps[eventArgs.GoToNumber - 1];

				if (targetStep.LoopSourceStep != null)
					throw new LoopException("Target already looped");

				// For targets after the first step, the step before the target must hold for a
				// nonzero time.
				if (eventArgs.GoToNumber >= 2)
					if (_steps[eventArgs.GoToNumber - 2].PlateauTime == 0)
						throw new LoopException("Target pre plateau time zero");
			}

			return targetStep;
		}

		/// <summary>
		/// Shared handler for every step's value changes; Variant and FluidQuantity also call it
		/// directly to force a rebuild.
		/// </summary>
		private void Step_OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if (e.SkipRebuild == false)
			{
				// Chart rebuilding is deferred during Initialize, which rebuilds once at the end.
				if (_isInitialize == false)
					_stepList.UpdateCharts();
				OnChanged?.Invoke(this);
				UpdatePostHeatingCharts();
			}
		}

		/// <summary>
		/// Internal use only to Initialize the Method after Deserialization.
		/// </summary>
		/// <param name="limits"></param>
		internal void Initialize(Limits limits)
		{
			// Must run after deserialization and before any edit; the flags are set first so the
			// step events fired during rebuilding are muted.
			_isInitialize = true;
			isSerializer = false;
			_limits = limits;
			// Keeps the raw deserialized steps as the source; each is re-added as a typed step to
			// a fresh bound list.
			var old = _steps;
			if (_steps.Count == 0)
			{
				_isInitialize = false;
				return;
			}
			// A new list is bound so the fast-import adders append to it while old is still read.
			_steps = new List<Step>();
			stepWrapper.Bind(_steps);

			if (EditorMode == Mode.normal)
			{
				// The MaxHC flag is read from the Ext element as text; a missing element gives
				// null, which Convert turns into false.
				MaxHeatingCoolingSlope = Convert.ToBoolean(Extension?.Element("MaxHC")?.Value);

				if (MaxHeatingCoolingSlope == true)
				{
					for (int i = 0; i < old.Count; i++)
					{
						// Steps with zero plateau time are dropped in this mode, so goto numbers
						// refer to positions that no longer exist and are mapped below.
						if (old[i].PlateauTime != 0)
						{
							AddVStepFastImport(this, old[i].PlateauTemperature, old[i].PlateauTime, old[i].PIDNumber, old[i].LidTemp);
							var desiredStep = old[i].GoToNumber;
							var stepValue = 0;
							var counter = 0;

							//This helps to translate so that the Lid detects its own gotos without the need to convert the xml

							if (desiredStep != 0)
							{
								// Maps the old goto number onto a new step position. With new
								// steps expanding to 2 and 1 entries and desiredStep 3: j=0 gives
								// counter 2, so 3 is not in (0,2]. Then j=1 gives counter 3, 3 is
								// in (2,3], and stepValue becomes 2. No match leaves 0.
								var stepNumber = 0;
								for (int j = 0; j < _steps.Count; j++)
								{
									stepNumber++;
									if (stepNumber == desiredStep)
									{
										stepValue = stepNumber;
										break;
									}
									var stepAmount = _steps[j].StepCount();

									var formerCounter = counter;
									counter += stepAmount;

									if (desiredStep > formerCounter && desiredStep <= counter)
									{
										stepValue = j + 1;
										break;
									}
								}
							}

							// stepValue is 0 when desiredStep is 0 or no position matched.
							_steps.Last().GoToNumber = (byte)stepValue;
							_steps.Last().LoopNumber = old[i].LoopNumber;
						}
					}
				}
				else
				{
					for (int i = 0; i < old.Count; i++)
					{
						// Without MaxHC, every raw step becomes an MStep and keeps its goto and
						// loop numbers unchanged.
						AddMStepFastImport(old[i].PlateauTemperature, old[i].PlateauTime, old[i].Slope, old[i].PIDNumber, old[i].LidTemp);
						_steps.Last().GoToNumber = old[i].GoToNumber;
						_steps.Last().LoopNumber = old[i].LoopNumber;
					}
				}
			}
			else if (EditorMode == Mode.expert)
			{
				for (int i = 0; i < old.Count; i++)
				{
					// Expert mode keeps all overshoot fields; the fast-import adder also switches
					// EditorMode to expert.
					AddEStepFastImport(old[i].PlateauTemperature, old[i].PlateauTime, old[i].Slope,
						old[i].OverShootSlope1, old[i].OverShootTemperature, old[i].OverShootTime, old[i].OverShootSlope2,
						old[i].PIDNumber, old[i].LidTemp);

					_steps.Last().GoToNumber = old[i].GoToNumber;
					_steps.Last().LoopNumber = old[i].LoopNumber;
				}
			}
			else
				throw new NotImplementedException("Unsupported Mode");

			// Runs only after every step is in place, so the numbers read cover the whole list.
			BuildStepNumbers();

			// The flag is cleared before the single rebuild below; UpdatePostHeatingCharts returns
			// early while it is set.
			_isInitialize = false;
			_stepList.UpdateCharts();
			OnChanged?.Invoke(this);
			UpdatePostHeatingCharts();
		}

		/// <summary>
		/// StepNumber property build must not optimized Do not change.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
		private void BuildStepNumbers()
		{
			// Only the Number getter call matters here; the local it fills is never read.
			foreach (var step in Steps)
			{
				var number = step.Number;
			}
		}

		/// <summary>
		/// Property to get or set the Method Name.
		/// The name is restricted to 100 Chars. Letters digits round brackets, underline, dash and dot are allowed.
		/// </summary>
		[XmlAttribute(AttributeName = "methodName")]
		public string Name
		{
			get { return _name; }
			set
			{
				// Unlike Creator and Description, invalid names throw instead of being ignored.
				if (String.IsNullOrEmpty(value) == true)
					throw new ArgumentException("Null or empty.");

				if (value.Length > 100)
					throw new ArgumentException("Max length exceeded.");

				if (value.Contains("?"))
					throw new ArgumentException("Invalid chars.");

				// Allows ASCII letters, digits, space, round brackets, dot, comma, slash, plus,
				// dash and underscore; for example, "PCR run (2)" passes and "PCR#1" throws.
				if (Regex.IsMatch(value, "^[a-zA-Z0-9 ()\\.,/+\\-_]*$") == false)
					throw new ArgumentException("Invalid chars.");

				// OnChanged is raised only for a real change, so setting the same name again is
				// silent.
				if (_name != value)
				{
					_name = value;
					OnChanged?.Invoke(this);
				}
			}
		}

		/// <summary>
		/// Property to get or set the creator as string.
		/// The name as string is restricted to 100 Chars. Letters digits round brackets, underline, dash and dot are allowed.
		/// </summary>
		[XmlAttribute(AttributeName = "creator")]
		public string Creator
		{
			get { return _creator; }
			set
			{
				// In expert mode the value is ignored without error, as are the other metadata
				// setters below that check the mode.
				if (EditorMode == Mode.expert)
					return;

				// Empty input clears the creator to null instead of throwing.
				if (String.IsNullOrEmpty(value) == true)
				{
					_creator = null;
					return;
				}

				// Values that are too long or hold disallowed characters are dropped without
				// error, and the old creator stays.
				if (value.Length > 100)
					return;

				if (value.Contains("?"))
					return;

				if (Regex.IsMatch(value, "^[a-zA-Z0-9 ()\\.,/+\\-_]*$") == false)
					return;

				if (_creator != value)
				{
					_creator = value;
					OnChanged?.Invoke(this);
				}
			}
		}

		/// <summary>
		///	Property to get or set a description  as string.
		///	The description as string is restricted to 100 Chars. Letters digits round brackets, underline, dash and dot are allowed.
		/// </summary>
		[XmlAttribute(AttributeName = "description")]
		public string Description
		{
			get { return _description; }
			set
			{
				// Follows the same rules as Creator: ignored in expert mode, null on empty,
				// invalid input dropped without error.
				if (EditorMode == Mode.expert)
					return;

				if (String.IsNullOrEmpty(value) == true)
				{
					_description = null;
					return;
				}

				if (value.Length > 100)
					return;

				if (value.Contains("?"))
					return;

				if (Regex.IsMatch(value, "^[a-zA-Z0-9 ()\\.,/+\\-_]*$") == false)
					return;

				if (_description != value)
				{
					_description = value;
					OnChanged?.Invoke(this);
				}
			}
		}

		/// <summary>
		/// Property to access the DateTime when the Method has been created.
		/// </summary>
		[XmlIgnore]
		public DateTime DateTime
		{
			get
			{
				// Returns the clock time without its offset; DateTimeXml keeps the offset.
				return _dateTimeOffset.DateTime;
			}
			set
			{
				if (EditorMode == Mode.expert)
					return;

				// The DateTime converts implicitly to a DateTimeOffset, which uses the local
				// offset unless the value's kind is UTC.
				if (_dateTimeOffset != value)
				{
					_dateTimeOffset = value;
					OnChanged?.Invoke(this);
				}
			}
		}

		[XmlAttribute(AttributeName = "dateTime")]
		public string DateTimeXml
		{
			// XmlConvert writes the ISO 8601 form including the offset.
			get => XmlConvert.ToString(_dateTimeOffset);
			set
			{
				// Parsing bypasses the expert-mode check and raises no OnChanged, since it is
				// meant for loading XML.
				_dateTimeOffset = DateTimeOffset.Parse(value);
			}
		}

		/// <summary>
		/// Property to Access the Variant
		/// v96 or v384
		/// </summary>
		public Variant Variant
		{
			get
			{
				return _variant;
			}
			set
			{
				// Switching variant can change step limits, so the new value is tried, and it is
				// reverted if the limits reject it or the duration grows past 16 hours.
				if (_variant != value)
				{
					var old = _variant;
					_variant = value;
					OnChanged?.Invoke(this);

					//correct blank if variant is switched between
					if (_variant == Variant.v96)
						if (_fluidQuantity == Fluid.unspecified)
							FluidQuantity = _backupFluid;

					// _limits is null while the XML is read, so the step limit adjustment is
					// skipped then.
					if (_limits != null)
					{
						//correct steps if gel is switched between 96 and 384
						try
						{
							// The step limit may throw InvalidOperationException when existing
							// steps do not fit the new variant; the rebuild below only runs if it
							// accepts.
							_limits.StepLimit.Variant = value;
							Step_OnPropertyValueChanged(this, new Steps.PropertyValueChangedEventArgs(""));
						}
						catch (InvalidOperationException)
						{
							_variant = old;
							_limits.StepLimit.Variant = old;
							Step_OnPropertyValueChanged(this, new Steps.PropertyValueChangedEventArgs(""));
						}
						//correct the time is exceed maximum
						if (MethodDuration > TimeSpan.FromHours(16))
						{
							_variant = old;
							_limits.StepLimit.Variant = old;
						}
					}

					//correct optional fluid property fit standard
					if (_variant == Variant.v384)
					{
						_backupFluid = _fluidQuantity;
						// During deserialization the read fluid and PID set are kept instead of
						// being reset.
						if (isSerializer == false)
							FluidQuantity = Fluid.unspecified;
						if (isSerializer == false)
							PIDSet = new List<PID>() { PID.GetDefaultPID(Variant.v384, 1) };
					}
					else if (_variant == Variant.v96)
						if (isSerializer == false)
							PIDSet = new List<PID>() { PID.GetDefaultPID(Variant.v96, 1) };
				}
			}
		}

		/// <summary>
		/// Property to Access the PlateType.
		/// Normal or Skirted
		/// </summary>
		public Plate PlateType
		{
			get
			{
				return _plate;
			}
			set
			{
				if (_plate != value)
				{
					_plate = value;
					OnChanged?.Invoke(this);
				}
			}
		}

		/// <summary>
		/// Property to Access the Fluid
		/// None, Oil, Oil3, Gel
		/// </summary>
		public Fluid FluidQuantity
		{
			get
			{
				return _fluidQuantity;
			}
			set
			{
				// Mirrors the Variant setter: a change is applied, pushed into the step limit and
				// reverted if rejected or if the duration exceeds 16 hours.
				if (_fluidQuantity != value)
				{
					var old = _fluidQuantity;
					_fluidQuantity = value;
					OnChanged?.Invoke(this);

					if (_limits != null)
					{
						//correct steps if gel is switched between Non Gel, and Gel
						try
						{
							// The step limit may throw InvalidOperationException when existing
							// steps do not fit the new fluid.
							_limits.StepLimit.FluidQuantity = value;
							Step_OnPropertyValueChanged(this, new Steps.PropertyValueChangedEventArgs(""));
						}
						catch (InvalidOperationException)
						{
							_fluidQuantity = old;
							_limits.StepLimit.FluidQuantity = old;
							Step_OnPropertyValueChanged(this, new Steps.PropertyValueChangedEventArgs(""));
						}
						//correct the time is exceed maximum
						if (MethodDuration > TimeSpan.FromHours(16))
						{
							_fluidQuantity = old;
							_limits.StepLimit.FluidQuantity = old;
						}
					}
				}
			}
		}

		/// <summary>
		///	Property to Access Post Heating
		/// </summary>
		public bool PostHeating
		{
			get
			{
				return _postHeating;
			}
			set
			{
				// Expert methods keep their post-heating setting.
				if (EditorMode == Mode.expert)
					return;

				if (_postHeating != value)
				{
					_postHeating = value;
					OnChanged?.Invoke(this);
					UpdatePostHeatingCharts();
				}
			}
		}

		/// <summary>
		/// Property to Access the StartBlockTemperature
		/// </summary>
		public double StartBlockTemperature
		{
			get { return _startBlockTemperature; }
			set
			{
				// While the XML is read, the value is stored and mirrored into StartTemperature
				// and the StepList without range, decimal or mode checks.
				if (isSerializer == true)
				{
					_startBlockTemperature = value;
					StartTemperature.Temperature = value;
					_stepList.ChangeStartMountTemperature(value);
					return;
				}

				// The range check runs before the expert check, so out-of-range values throw even
				// in expert mode.
				if (_limits != null)
					if (_limits.PlateauLimit.IsValid(value) == false)
						throw new TemperatureException("Temperature out of specified range.");

				if (EditorMode == Mode.expert)
					return;

				if (_startBlockTemperature != value)
				{
					// Two decimal places at most: 95.25 passes, while 95.125 has three and throws.
					if (CountDigitsAfterDecimal(value) > 2)
						throw new ArgumentException("Decimal places greater two.");

					_startBlockTemperature = value;
					OnChanged?.Invoke(this);
					// The StepList takes the new start temperature before the charts are rebuilt
					// from it.
					_stepList.ChangeStartMountTemperature(value);
					_stepList.UpdateCharts();
				}
			}
		}

		/// <summary>
		/// Keeps StartBlockTemperature and the first step's pre-plateau equal to the
		/// StartTemperature object's value.
		/// </summary>
		private void StartTemperature_Changed(object sender, PropertyChangedEventArgs e)
		{
			var startTemperature = sender as StartTemperature;
			// This goes through the validating setter, so an out-of-range value throws here.
			StartBlockTemperature = startTemperature.Temperature;
			// The first step's pre-plateau is written only when it differs, which avoids an extra
			// change cycle for an equal value.
			if (_steps.Count != 0)
				if (_steps[0].PrePlateau.Temperature != startTemperature.Temperature)
					_steps[0].PrePlateau.Temperature = startTemperature.Temperature;
		}

		/// <summary>
		/// Return 0 if no digits (e.g. -1587.0000000)
		/// otherwise the digit count after the decimal point
		///  round trip format default value required
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private int CountDigitsAfterDecimal(double value)
		{
			var stop = false;
			var count = 0;
			// The "r" round-trip format gives the shortest text that reads back the same double,
			// so 0.1 is "0.1" (one digit) and -1587.0 is "-1587" (zero digits).
			var s = value.ToString("r", CultureInfo.InvariantCulture);
			// Every character after the first dot is counted.
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '.')
				{
					stop = true;
					continue;
				}

				if (stop)
					count++;
			}

			return count;
		}


		/// <summary>
		/// Property to access the Starting Lid Temperature
		/// </summary>
		public byte StartLidTemperature
		{
			get { return _startLidTemperature; }
			set
			{
				// Validation runs before the expert check, so out-of-range values throw in both
				// modes.
				if (_limits != null && _limits.LidLimit.IsValid(value) == false)
					throw new ArgumentOutOfRangeException();

				if (EditorMode == Mode.expert)
					return;


				if (_startLidTemperature != value)
				{
					_startLidTemperature = value;
					// Every top-level step takes the new lid temperature, overriding per-step lid
					// values.
					ConsolidateLidTemperature(value);
					OnChanged?.Invoke(this);
					_stepList.ChangeStartLidTemperature(value);
					// The StepList still learns the new lid temperature during deserialization;
					// only the chart rebuild waits until later.
					if (isSerializer == false)
					{
						_stepList.UpdateCharts();
						UpdatePostHeatingCharts();
					}
				}
			}
		}

		/// <summary>
		/// List of Steps.
		/// </summary>
		[XmlElement(ElementName = "Step")]
		public List<Step> Steps
		{
			get
			{
				// The serializer reads and fills the raw top-level list.
				if (isSerializer == true)
					return _steps;

				// Otherwise a new flattened list is built on each call, so adding to or removing
				// from it leaves the method unchanged.
				var steps = new List<Step>();
				foreach (var item in _steps)
				{
					steps.AddRange(item.GetSteps());
				}

				return steps;
			}
			// Replaces the list without binding it to stepWrapper; Initialize does the binding.
			set { _steps = value; }
		}

		[XmlArray(ElementName = "PIDSet")]
		[XmlArrayItem(ElementName = "PID")]
		public List<PID> PIDSet
		{
			get
			{
				return _pidSet;
			}
			set
			{
				_pidSet = value;
			}
		}

		/// <summary>
		/// Captures the Ext element from the XML, and any other element without a matching member,
		/// as raw XML.
		/// </summary>
		[XmlAnyElement]
		public XElement Extension
		{
			get
			{
				return extension;
			}
			set
			{
				extension = value;
			}
		}

		/// <summary>
		/// XmlSerializer's Specified convention: when false, Extension is left out of the written
		/// XML.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public bool ExtensionSpecified
		{
			get
			{
				return _extensionSpecified;
			}
			set
			{
				_extensionSpecified = value;
			}
		}

		/// <summary>
		/// Selects the step type the adders accept: true allows only V steps, false only M steps.
		/// </summary>
		[XmlIgnore]
		public bool MaxHeatingCoolingSlope
		{
			get
			{
				return _maxHeatingCoolingSlope;
			}
			private set
			{
				_maxHeatingCoolingSlope = value;
			}
		}

		/// <summary>
		/// Chooses which steps Initialize builds and makes the metadata setters ignore input in
		/// expert mode.
		/// </summary>
		[XmlIgnore]
		public Mode EditorMode
		{
			get
			{
				return _mode;
			}

			internal set
			{
				_mode = value;
			}
		}

		/// <summary>
		/// Set once in the constructor; its Changed event is handled by StartTemperature_Changed.
		/// </summary>
		[XmlIgnore]
		public StartTemperature StartTemperature
		{
			get;
			private set;
		}

		#region add, insert step

		/// <summary>
		/// Appends a new time controlled Step to the Method.
		/// </summary>
		/// <param name="plateauTemperature">Step Temperature.</param>
		/// <param name="plateauTime">Step Time (Hold).</param>
		/// <param name="goTo">Number of the Gotoo step.</param>
		/// <param name="loop">Count of Loops.</param>
		/// <returns>index of Protocol Step Item. </returns>
		public byte AddVStep(double plateauTemperature, double plateauTime, byte goTo, byte loop)
		{
			// The public adder fixes PID number 1, the start lid temperature and normal mode.
			return AddVStep(plateauTemperature, plateauTime, goTo, loop, 1, _startLidTemperature, Mode.normal);
		}

		/// <summary>
		/// Through IMethodMgmt, the overload with PID and lid arguments is refused.
		/// </summary>
		byte IMethodMgmt.AddVStep(double plateauTemperature, double plateauTime, byte goTo, byte loop, int pidNumber, byte lidTemperature)
		{
			throw new NotSupportedException("Expert build only.");
		}

		private byte AddVStep(double plateauTemperature, double plateauTime, byte goTo, byte loop, int pidNumber, byte lidTemperature, Mode mode)
		{
			// V steps need MaxHeatingCoolingSlope; an unset EditorMode is then set to the mode
			// passed in.
			if (MaxHeatingCoolingSlope == false)
				throw new InvalidOperationException();

			//abort if process is not propery initialized
			if (EditorMode == default(Mode))
				EditorMode = mode;

			// The first step starts from a fresh start plateau. Later steps chain from the last
			// plateau, provided the expanded count is at most 99 before adding.
			Plateau prePlateau;
			if (_steps.Count == 0)
			{
				// Requires _limits, so the method must have been created with limits or
				// initialized.
				prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit, true);
				StartTemperature.Temperature = StartBlockTemperature;
			}
			else if (Steps.Count <= 99) // prewarming step
				prePlateau = _steps[_steps.Count - 1].Plateau;
			else
				throw new InvalidOperationException("Max step count exceeded.");

			// goTo and loop are passed in here and are set again after the step is added.
			Step step = new VStep(this, plateauTemperature, plateauTime, prePlateau,
								 _limits.PlateauLimit, _limits.StepLimit, goTo, loop, pidNumber, StartLidTemperature);

			// Subscribed before adding so that the goto set below is checked by
			// Step_OnGoToNumberChanged.
			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;
			_steps.Add(step);

			// The new step may expand to several entries, so the expanded count is checked again
			// and the step removed if it exceeds 100.
			if (Steps.Count > 100)
			{
				RemoveStep(step);
				throw new InvalidOperationException("Max step count exceeded.");
			}

			// The goto is set only after the step is in _steps, because the handler finds the
			// sender by its index there.
			if (goTo != 0)
			{
				try
				{
					step.GoToNumber = goTo;
				}
				catch (Exception)
				{
					RemoveStep(step);
					throw;
				}
			}
			// Set after the goto, and without a rollback on failure.
			step.LoopNumber = loop;

			// The duration includes the new step, and the step is removed again if the total
			// exceeds 16 hours.
			if (MethodDuration > TimeSpan.FromHours(16))
			{
				RemoveStep(step);
				throw new InvalidOperationException("Max duration exceeded.");
			}

			_stepList.UpdateCharts();
			OnChanged?.Invoke(this);
			UpdatePostHeatingCharts();
			// Top-level index of the new step; a byte fits because _steps holds at most 100
			// entries.
			return (byte)GetStepIdx(step);
		}

		/// <summary>
		/// Re-links the following step's pre-plateau to this step's plateau; it does nothing when
		/// the step is absent or last.
		/// </summary>
		internal void FixPostStepPrePlateau(Step step)
		{
			var stepIdx = _steps.IndexOf(step);
			if (stepIdx == -1)
				return;

			if ((stepIdx + 1) >= _steps.Count)
				return;

			_steps[stepIdx + 1].FixPrePlateaus(step.Plateau);
		}

		/// <summary>
		/// Used by Initialize: no goto, loop, duration, chart or event work, and the returned
		/// StepCount is the number of entries the step expands to.
		/// </summary>
		private int AddVStepFastImport(Method method, double plateauTemperature, double plateauTime, int pidNumber, byte lidTemperature)
		{
			if (MaxHeatingCoolingSlope == false)
				throw new InvalidOperationException();


			Plateau prePlateau;
			if (_steps.Count == 0)
			{
				prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit, true);
				StartTemperature.Temperature = StartBlockTemperature;
			}
			else if (Steps.Count <= 99) // prewarming step
				prePlateau = _steps[_steps.Count - 1].Plateau;
			else
				throw new InvalidOperationException("Max step count exceeded.");

			Step step = new VStep(method, plateauTemperature, plateauTime,
								  prePlateau, _limits.PlateauLimit, _limits.StepLimit, pidNumber, lidTemperature);
			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;
			_steps.Add(step);
			return step.StepCount();
		}

		/// <summary>
		/// Inserts a new time controlled Step before Step step_Idx.
		/// </summary>
		/// <param name="stepIdx">Steps index where to insert the new step.</param>
		/// <param name="plateauTemperature">Step Temperature.</param>
		/// <param name="plateauTime">Step Time (Hold).</param>
		/// <param name="goTo">Index of the target step. Index base is 1, default value is 0 what means none</param>
		/// <param name="loop">Count of Loops. Default is 0</param>
		public void InsertVStep(int stepIdx, double plateauTemperature, double plateauTime, byte goTo, byte loop)
		{
			InsertVStep(stepIdx, plateauTemperature, plateauTime, goTo, loop, 1, _startLidTemperature);
		}

		void IMethodMgmt.InsertVStep(int stepIdx, double plateauTemperature, double plateauTime, byte goTo, byte loop, int pidNumber, byte lidTemperature)
		{
			throw new NotSupportedException("Expert build only.");
		}

		/// <summary>
		/// Inserts before an existing step; appending at the end is left to AddVStep.
		/// </summary>
		private void InsertVStep(int stepIdx, double plateauTemperature, double plateauTime, byte goTo, byte loop, int pidNumber, byte lidTemperature)
		{
			if (MaxHeatingCoolingSlope == false)
				throw new InvalidOperationException();

			if (stepIdx < 0 || stepIdx > 99) // prewarming step
				throw new ArgumentOutOfRangeException("stepIdx", "stepIdx out of range");

			// stepIdx must point at an existing top-level step, so an empty method cannot be
			// inserted into.
			if (stepIdx >= _steps.Count)
				throw new ArgumentOutOfRangeException("stepIdx", "stepIdx out of range");

			// Checked before inserting, and checked again after, because the new step may expand
			// to several entries.
			if (Steps.Count > 99) // prewarming step
				throw new InvalidOperationException("max step count exceeded");

			Plateau prePlateau;
			// Inserting at the front makes the new step first, so it starts from a fresh start
			// plateau.
			if (stepIdx == 0)
			{
				prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit, true);
				StartTemperature.Temperature = StartBlockTemperature;
			}
			else
				prePlateau = _steps[stepIdx - 1].Plateau;

			// The displaced step becomes the new step's successor; if it is a loop target, its
			// pre-plateau would change, so the temperatures must match.
			if (_steps[stepIdx].LoopSourceStep != null &&
				_steps[stepIdx].PrePlateau.Temperature != plateauTemperature)
			{
				throw new InvalidOperationException("Loop target temperature precondition failed.");
			}

			var step = new VStep(this, plateauTemperature, plateauTime,
								 prePlateau, _limits.PlateauLimit, _limits.StepLimit, pidNumber, lidTemperature);
			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;
			// After insertion the old step sits at stepIdx + 1.
			_steps.Insert(stepIdx, step);

			// The shifted step now ramps from the new step's plateau.
			_steps[stepIdx + 1].FixPrePlateaus(_steps[stepIdx].Plateau);

			if (Steps.Count > 100)
			{
				RemoveStep(step);
				throw new InvalidOperationException("max step count exceeded");
			}

			if (goTo != 0)
			{
				try
				{
					step.GoToNumber = goTo;
				}
				catch (Exception)
				{
					RemoveStep(step);
					throw;
				}
			}
			step.LoopNumber = loop;

			if (MethodDuration > TimeSpan.FromHours(16))
			{
				RemoveStep(step);

				throw new InvalidOperationException("max duration exceeded");
			}

			_stepList.UpdateCharts();
			OnChanged?.Invoke(this);
			UpdatePostHeatingCharts();
		}

		/// <summary>
		/// Appends a new slope time controlled Step to the Method
		/// </summary>
		/// <param name="plateauTemperature">Step Temperature.</param>
		/// <param name="plateauTime">Step Time (Hold).</param>
		/// <param name="slope">Step slope.</param>
		/// <param name="goTo">Index of the Step to jump to.</param>
		/// <param name="loop">Count of Loops.</param>
		public void AddMStep(double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop)
		{
			AddMStep(plateauTemperature, plateauTime, slope, goTo, loop, 1, _startLidTemperature, Mode.normal);
		}

		void IMethodMgmt.AddMStep(double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop, int pidNumber, byte lidTemperature)
		{
			throw new NotSupportedException("Expert build only.");
		}

		/// <summary>
		/// M steps need MaxHeatingCoolingSlope to be false; an unset EditorMode is then set to the
		/// mode passed in.
		/// </summary>
		private void AddMStep(double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop, int pidNumber, byte lidTemperature, Mode mode)
		{
			if (MaxHeatingCoolingSlope == true)
				throw new InvalidOperationException("Add MStep is not allowed: MaxHeatingCoolingSlope");

			//abort if process is not propery initialized
			if (EditorMode == default(Mode))
				EditorMode = mode;

			// The count check here uses top-level steps, unlike the V-step adder, which uses the
			// expanded count.
			Plateau prePlateau;
			if (_steps.Count == 0)
			{
				prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit, true);
				StartTemperature.Temperature = StartBlockTemperature;
			}
			else if (_steps.Count <= 99) //prewarming step
				prePlateau = _steps[_steps.Count - 1].Plateau;
			else
				throw new InvalidOperationException("max step count exceeded");
			MStep step = new MStep(this, plateauTemperature, plateauTime, prePlateau, slope,
								 _limits.PlateauLimit, _limits.StepLimit, pidNumber, lidTemperature);

			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;

			// Plateau time changes on any M step re-run the overshoot pass over the whole list.
			step.PlateauTimeOnChanged += MStep_PlateauTimeOnChanged;

			_steps.Add(step);

			try
			{
				// Passing null makes any overshoot error throw, so the step can be removed before
				// the error moves on.
				MStep_PlateauTimeOnChanged(null, null);
			}
			catch (Exception)
			{
				RemoveStep(step);
				throw;
			}

			if (goTo != 0)
			{
				try
				{
					step.GoToNumber = goTo;
				}
				catch (Exception)
				{
					RemoveStep(step);
					throw;
				}
			}
			step.LoopNumber = loop;

			if (MethodDuration > TimeSpan.FromHours(16))
			{
				RemoveStep(step);
				throw new InvalidOperationException("max duration exceeded");
			}
			_stepList.UpdateCharts();
			OnChanged?.Invoke(this);
			UpdatePostHeatingCharts();
		}

		/// <summary>
		/// Used by Initialize; it runs the overshoot pass after each add but sets no goto, loop or
		/// duration checks.
		/// </summary>
		private void AddMStepFastImport(double plateauTemperature, double plateauTime, double slope, int pidNumber, byte lidTemperature)
		{
			Plateau prePlateau;
			if (_steps.Count == 0)
			{
				prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit);
				StartTemperature.Temperature = StartBlockTemperature;
			}
			else if (_steps.Count <= 99) //prewarming step
				prePlateau = _steps[_steps.Count - 1].Plateau;
			else
				throw new InvalidOperationException("max step count exceeded");
			MStep step = new MStep(this, plateauTemperature, plateauTime, prePlateau, slope,
								  _limits.PlateauLimit, _limits.StepLimit, pidNumber, lidTemperature);

			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;

			step.PlateauTimeOnChanged += MStep_PlateauTimeOnChanged;

			_steps.Add(step);
			MStep_PlateauTimeOnChanged(null, null);
		}

		/// <summary>
		/// Inserts a new slope controlled Step before Step step_Idx.
		/// </summary>
		/// <param name="stepIdx">Steps index where to insert the new step.</param>
		/// <param name="plateauTemperature">Step Temperature.</param>
		/// <param name="plateauTime">Step Time (Hold).</param>
		/// <param name="slope">Step slope.</param>
		/// <param name="goTo">Index of the target step. Index base is 1, default value is 0 what means none</param>
		/// <param name="loop">Count of Loops. Default is 0</param>
		public void InsertMStep(int stepIdx, double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop)
		{
			InsertMStep(stepIdx, plateauTemperature, plateauTime, slope, goTo, loop, 1, _startLidTemperature);
		}

		void IMethodMgmt.InsertMStep(int stepIdx, double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop, int pidNumber, byte lidTemperature)
		{
			throw new NotSupportedException("Expert build only.");
		}

		/// <summary>
		/// Same flow as InsertVStep, for M steps, plus the overshoot pass after the plateau link is
		/// fixed.
		/// </summary>
		private void InsertMStep(int stepIdx, double plateauTemperature, double plateauTime, double slope, byte goTo, byte loop, int pidNumber, byte lidTemperature)
		{
			if (MaxHeatingCoolingSlope == true)
				throw new InvalidOperationException();

			if (stepIdx < 0 || stepIdx > 99)
				throw new ArgumentOutOfRangeException("stepIdx", "stepIdx out of range");

			if (stepIdx >= _steps.Count)
				throw new ArgumentOutOfRangeException("stepIdx", "stepIdx out of range");

			Plateau prePlateau;
			// Uses the top-level count, unlike the expanded count checked in InsertVStep.
			if (_steps.Count <= 99)
			{
				if (stepIdx == 0)
				{
					prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit);
					StartTemperature.Temperature = StartBlockTemperature;
				}
				else
					prePlateau = _steps[stepIdx - 1].Plateau;
			}
			else
				throw new InvalidOperationException("Max step count exceeded.");
			// The displaced step keeps its loop only if the new step's plateau equals its
			// pre-plateau temperature.
			if (_steps[stepIdx].LoopSourceStep != null &&
				_steps[stepIdx].PrePlateau.Temperature != plateauTemperature)
			{
				throw new InvalidOperationException("Loop target temperature precondition failed.");
			}

			var step = new MStep(this, plateauTemperature, plateauTime, prePlateau, slope,
								 _limits.PlateauLimit, _limits.StepLimit, pidNumber, lidTemperature);
			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;
			step.PlateauTimeOnChanged += MStep_PlateauTimeOnChanged;

			_steps.Insert(stepIdx, step);

			try
			{
				// Re-linking can throw, and the inserted step is then removed before the error
				// moves on.
				_steps[stepIdx + 1].FixPrePlateaus(_steps[stepIdx].Plateau);
			}
			catch (Exception)
			{
				RemoveStep(step);
				throw;
			}

			try
			{
				// Overshoots depend on neighbouring steps, so every one is recomputed after
				// insertion.
				MStep_PlateauTimeOnChanged(null, null);
			}
			catch (Exception)
			{
				RemoveStep(step);
				throw;
			}

			if (goTo != 0)
			{
				try
				{
					step.GoToNumber = goTo;
				}
				catch (Exception)
				{
					RemoveStep(step);
					throw;
				}
			}
			step.LoopNumber = loop;

			if (MethodDuration > TimeSpan.FromHours(16))
			{
				RemoveStep(step);

				throw new InvalidOperationException("max duration exceeded");
			}

			_stepList.UpdateCharts();
			OnChanged?.Invoke(this);
			UpdatePostHeatingCharts();
		}

		/// <summary>
		/// Direction of a step's ramp, with values matching Math.Sign results.
		/// </summary>
		private enum Sign
		{
			/// <summary>
			/// Int32.MinValue never equals a Math.Sign result, so an unset value is never taken for
			/// a direction.
			/// </summary>
			unspecified = Int32.MinValue,
			negativ = -1,
			neutral = 0,
			positiv = 1
		}

		/// <summary>
		/// Recomputes each M step's overshoot from the temperature its ramp effectively starts at.
		/// Steps with zero plateau time are folded into the next timed step. For 20→60 with time 0
		/// followed by 60→95 with time 30, step 1 is recomputed from 20; if step 1 were 60→40, the
		/// direction change makes it start from 60.
		/// </summary>
		private void MStep_PlateauTimeOnChanged(object sender, PlateauTimeOnChangedEventArgs e)
		{
			var oldSign = Sign.unspecified;
			var sign = Sign.unspecified;
			for (int i = 0; i < _steps.Count; i++)
			{
				// The sign of plateau minus pre-plateau gives the ramp direction: positive heats,
				// negative cools, zero is flat.
				sign = (Sign)Math.Sign(_steps[i].Plateau.Temperature - _steps[i].PrePlateau.Temperature);
				oldSign = sign;
				// A zero-time plateau is passed straight through, so the search goes on to the
				// next step that holds.
				if (_steps[i].PlateauTime == 0)
				{
					var found = -1;
					var j = i;
					for (int t = i + 1; t < _steps.Count; t++)
					{
						sign = (Sign)Math.Sign(_steps[t].Plateau.Temperature - _steps[t].PrePlateau.Temperature);
						// j moves to the latest step where the direction changed, and that step's
						// pre-plateau becomes the start temperature.
						if (oldSign != sign)
							j = t;
						oldSign = sign;
						if (_steps[t].PlateauTime != 0)
						{
							found = t;
							break;
						}
					}

					// When no timed step follows, nothing after i is recomputed.
					if (found != -1)
					{
						try
						{
							((MStep)_steps[found]).ReCalcOvershoot(_steps[j].PrePlateau.Temperature);
						}
						catch (Exception ex)
						{
							// A null e means a direct call, so the error is rethrown; from a step
							// event it is handed back through e to cancel the change.
							if (e == null)
								throw;
							else
							{
								e.Cancel = true;
								e.Exception = ex;
							}
						}

						// The loop's increment then moves past the found step, which was just
						// recomputed.
						i = found;
					}
				}
				else
				{
					// A timed step without preceding zero-time steps ramps from its own
					// pre-plateau.
					try
					{
						((MStep)_steps[i]).ReCalcOvershoot(_steps[i].PrePlateau.Temperature);
					}
					catch (Exception ex)
					{
						if (e == null)
							throw;
						else
						{
							e.Cancel = true;
							e.Exception = ex;
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends a new extended time controlled Step to the Method
		/// </summary>
		/// <param name="plateauTemperature">Step Temperature.</param>
		/// <param name="plateauTime">Step Time (Hold).</param>
		/// <param name="slope">Step slope.</param>
		/// <param name="overshootSlope1">Step slope Overshot.</param>
		/// <param name="overshootTemperature">Step overshootTemperature.</param>
		/// <param name="overshootTime">Step overshootTime (Hold).</param>
		/// <param name="overshootSlope2">Step slope Overshot.</param>
		void IMethodMgmt.AddEStep(double plateauTemperature, double plateauTime, double slope,
								  double overshootSlope1, double overshootTemperature, double overshootTime, double overshootSlope2, int pidNumber, byte lidTemperature)
		{
			// E steps cannot be added through IMethodMgmt.
			throw new NotSupportedException("Expert build only.");
		}

		private void AddEStep(double plateauTemperature, double plateauTime, double slope,
								  double overshootSlope1, double overshootTemperature, double overshootTime, double overshootSlope2, int pidNumber, byte lidTemperature)
		{
			// Adding E steps is refused; they only enter through AddEStepFastImport during
			// Initialize.
			throw new NotSupportedException("Expert build only.");
		}

		/// <summary>
		/// Used only by Initialize to rebuild expert steps; it does no overshoot pass, goto, loop
		/// or duration checks.
		/// </summary>
		private void AddEStepFastImport(double plateauTemperature, double plateauTime, double slope,
								  double overshootSlope1, double overshootTemperature, double overshootTime, double overshootSlope2, int pidNumber, byte lidTemperature)
		{
			// Any method that holds an E step is in expert mode.
			EditorMode = Mode.expert;

			Plateau prePlateau;
			if (_steps.Count == 0)
			{
				prePlateau = startPlateau = new Plateau(StartBlockTemperature, _limits.PlateauLimit);
				StartTemperature.Temperature = StartBlockTemperature;
			}
			else if (_steps.Count <= 99) //prewarming step
				prePlateau = _steps[_steps.Count - 1].Plateau;
			else
				throw new InvalidOperationException("max step count exceeded");
			Step step = new EStep(this, plateauTemperature, plateauTime,
								  prePlateau, slope, overshootSlope1, overshootTemperature, overshootTime, overshootSlope2,
								  _limits.PlateauLimit, _limits.StepLimit, pidNumber, lidTemperature);

			step.OnGoToNumberChanged += Step_OnGoToNumberChanged;
			step.OnPropertyValueChanged += Step_OnPropertyValueChanged;

			_steps.Add(step);
		}

		/// <summary>
		/// Inserts a new slope controlled Step before Step step_Idx.
		/// </summary>
		/// <param name="stepIdx">Steps index where to insert the new step.</param>
		/// <param name="plateauTemperature">Step Temperature.</param>
		/// <param name="plateauTime">Step Time (Hold).</param>
		/// <param name="slope">Step slope.</param>
		/// <param name="overshootSlope1">Step slope Overshot.</param>
		/// <param name="overshootTemperature">Step overshootTemperature.</param>
		/// <param name="overshootTime">Step overshootTime (Hold).</param>
		/// <param name="overshootSlope2">Step slope Overshot.</param>
		public void InsertEStep(int stepIdx, double plateauTemperature, double plateauTime, double slope,
								double overshootSlope1, double overshootTemperature, double overshootTime, double overshootSlope2, int pidNumber, byte lidTemperature)
		{
			// Inserting E steps is refused.
			throw new NotSupportedException("Expert build only.");
		}

		#endregion add, insert step

		#region remove step

		/// <summary>
		/// Removes a step from the Method.
		/// </summary>
		/// <param name="stepIdx">The steps index to remove</param>
		public void RemoveStep(int stepIdx)
		{
			// Refuses removals that would break a loop, so a loop has to be cleared before its
			// source, its target or the target's predecessor can go.
			if (stepIdx < 0 || stepIdx > 99)
				throw new ArgumentOutOfRangeException("stepIdx", "stepIdx out of range");

			if (_steps.Count == 0)
				throw new InvalidOperationException("step count 0");

			// LoopTargetStep set means this step holds a goto.
			if (_steps[stepIdx].LoopTargetStep != null)
				throw new LoopException("Step is loop source.");

			if (_steps[stepIdx].LoopSourceStep != null)
				throw new LoopException("Step is loop target.");

			// Removing the step before a loop target would change that target's pre-plateau.
			if (stepIdx + 1 < _steps.Count())
				if (_steps[stepIdx + 1]?.LoopSourceStep != null)
					throw new LoopException("Step is loop target precondition.");

			RemoveStep(_steps[stepIdx]);
		}

		/// <summary>
		/// Also the rollback path for failed adds and inserts, so it skips the loop guards and
		/// clears this step's goto itself.
		/// </summary>
		private void RemoveStep(Step step)
		{
			if (!_steps.Contains(step))
				throw new ArgumentException();

			// Setting GoToNumber to 0 releases the step's loop before it is disposed.
			if (step.LoopTargetStep != null)
				step.GoToNumber = 0;

			var index = _steps.IndexOf(step);

			// The last step has no successor to re-link, so only its handlers are removed before
			// disposal.
			if (index == _steps.Count - 1)
			{
				_steps[index].OnGoToNumberChanged -= Step_OnGoToNumberChanged;
				_steps[index].OnPropertyValueChanged -= Step_OnPropertyValueChanged;
				_steps[index].Dispose();
				_steps.RemoveAt(index);
			}
			else
			{
				Plateau prevPlateau;
				// Removing the first step hands its pre-plateau, the start plateau, to the new
				// first step.
				if (index == 0)
					prevPlateau = _steps[0].PrePlateau;
				else
					prevPlateau = _steps[index - 1].Plateau;

				// The successor now ramps from whatever preceded the removed step.
				_steps[index + 1].FixPrePlateaus(prevPlateau);

				_steps[index].Dispose();
				_steps.RemoveAt(index);
			}

			// The overshoots are recomputed after removal; the handler is unsubscribed afterwards,
			// so the removed step takes no part.
			if (step is MStep)
			{
				MStep_PlateauTimeOnChanged(null, null);
				((MStep)step).PlateauTimeOnChanged -= MStep_PlateauTimeOnChanged;
			}

			_stepList.UpdateCharts();
			OnChanged?.Invoke(this);
			UpdatePostHeatingCharts();
		}

		#endregion remove step

		/// <summary>
		/// Remove all Steps inside the Method.
		/// </summary>
		public void Clear()
		{
			// An empty method raises no OnChanged.
			if (_steps.Count != 0)
			{
				_steps.ForEach(x =>
				{
					x.OnPropertyValueChanged -= Step_OnPropertyValueChanged;
					x.OnGoToNumberChanged -= Step_OnGoToNumberChanged;
					x.Dispose();
				});
				_steps.Clear();
				_stepList.UpdateCharts();
				OnChanged?.Invoke(this);
				UpdatePostHeatingCharts();
			}
		}

		/// <summary>
		/// Returns the actual number of steps.
		/// </summary>
		[XmlIgnore]
		public int TotalStepsCount
		{
			get
			{
				// Counts expanded steps, which can be more than the top-level steps.
				return Steps.Count;
			}
		}

		/// <summary>
		/// These obsolete setters index top-level steps and ignore an index out of range.
		/// </summary>
		[Obsolete]
		public void SetLoop(int stepIdx, byte goTo, byte loops)
		{
			try
			{
				_steps[stepIdx].GoToNumber = goTo;
				_steps[stepIdx].LoopNumber = loops;
			}
			catch (ArgumentOutOfRangeException)
			{ }
		}

		[Obsolete]
		public void SetPlateauTemperature(int stepIdx, double plateauTemperature)
		{
			try
			{
				_steps[stepIdx].Plateau.Temperature = plateauTemperature;
			}
			catch (ArgumentOutOfRangeException)
			{ }
			catch (InvalidOperationException)
			{
				// The charts are rebuilt before the rejection is passed on.
				_stepList.UpdateCharts();
				throw;
			}
		}

		[Obsolete]
		public void SetPlateauTime(int stepIdx, double plateauTime)
		{
			try
			{
				_steps[stepIdx].PlateauTime = plateauTime;
			}
			catch (ArgumentOutOfRangeException)
			{ }
		}

		[Obsolete]
		public void SetSlope(int stepIdx, double slope)
		{
			try
			{
				_steps[stepIdx].Slope = slope;
			}
			catch (ArgumentOutOfRangeException)
			{ }
		}

		/// <summary>
		/// Only top-level steps are updated.
		/// </summary>
		private void ConsolidateLidTemperature(byte temperature)
		{
			foreach (var step in _steps)
			{
				step.LidTemp = temperature;
			}
		}

		/// <summary>
		/// Returns the rtx properties of a step.
		/// </summary>
		/// <param name="stepIdx">The steps index.</param>
		public StepProperties GetStepProperties(int stepIdx)
		{
			// Indexes top-level steps; an out-of-range index throws.
			return new StepProperties(_steps[stepIdx].Slope,
													  _steps[stepIdx].PlateauTemperature,
													  _steps[stepIdx].PlateauTime,
													  _steps[stepIdx].OverShootSlope1,
													  _steps[stepIdx].OverShootTemperature,
													  _steps[stepIdx].OverShootTime,
													  _steps[stepIdx].OverShootSlope2,
													  _steps[stepIdx].GoToNumber,
													  _steps[stepIdx].LoopNumber);
		}

		/// <summary>
		/// Returns the points of the Curve.
		/// </summary>
		[XmlIgnore]
		public NotifyList<ChartPoint> ChartVSteps
		{
			get;
			private set;
		}

		[XmlIgnore]
		public NotifyList<ChartPoint> ChartMethodPost
		{
			get;
			private set;
		}

		[XmlIgnore]
		public NotifyList<ChartPoint> ChartRSteps
		{
			get;
			private set;
		}

		[XmlIgnore]
		public NotifyList<ChartPoint> ChartOSRSteps
		{
			get;
			private set;
		}

		[XmlIgnore]
		public NotifyList<ChartPoint> ChartLid
		{
			get;
			private set;
		}

		[XmlIgnore]
		public NotifyList<ChartPoint> ChartLidPost
		{
			get;
			private set;
		}

		/// <summary>
		/// Access to the duration of the method
		/// </summary>
		public TimeSpan MethodDuration
		{
			// Computed by the StepList on each read; the adders and setters compare it to 16
			// hours.
			get
			{
				return _stepList.GetDuration();
			}
		}

		/// <summary>
		/// method return the steps as binding list. If isExpert is false it will ignore goto and loop steps
		/// </summary>
		/// <returns></returns>
		public BindingList<BindingStep> GetStepBindingList()
		{
			// Only Mode.expert counts as expert; unspecified and normal do not.
			var isExpert = true;
			switch (EditorMode)
			{
				case Mode.unspecified:
					isExpert = false;
					break;

				case Mode.expert:
					isExpert = true;
					break;

				case Mode.normal:
					isExpert = false;
					break;

				default:
					break;
			}

			var bindingUpdate = new BindingList<BindingStep>();
			foreach (var step in _steps)
			{
				var bindingStep = new BindingStep(step, isExpert);
				bindingUpdate.Add(bindingStep);
			}

			// Expert lists are made read-only, so expert steps cannot be edited, added or removed
			// through binding.
			if (isExpert)
			{
				bindingUpdate.AllowEdit = false;
				bindingUpdate.AllowNew = false;
				bindingUpdate.AllowRemove = false;
			}

			return bindingUpdate;
		}

		[XmlIgnore]
		public BindingList<PID_wrapper> PidBindingList
		{
			get
			{
				// Wraps PIDSet in a new list on each read; adding or removing items in it leaves
				// PIDSet unchanged.
				return new BindingList<PID_wrapper>(PIDSet.ConvertAll(x => new PID_wrapper(x)));
			}
			set
			{
				// The stored list is not what the getter returns.
				_bindingListPw = value;
			}
		}

		/// <summary>
		/// Interface Compatibility reason <see cref="MECore.ImportExport.IMethodMgmt"/> Returns a deep copy of this method:
		/// it is written and read back as in a file, so the copy shares no steps or chart lists with it.
		/// </summary>
		/// <param name="newName"> New name of Method.
		/// The name is restricted to 100 Chars. Letters digits round brackets, underline, dash and dot are allowed.</param>
		/// <returns></returns>
		public IMethodMgmt DeepCopy(string newName)
		{
			Method copy;
			// Writes the current flag into Ext so that the copy's Initialize reads MaxHC
			// correctly.
			Extension.Element("MaxHC").Value = MaxHeatingCoolingSlope.ToString();
			// A plain export leaves the Ext block off; the copy needs it whatever ran before.
			ExtensionSpecified = true;
			using (Stream s = new MemoryStream())
			{
				using (XmlTextWriter xtw = new NoTypeXMLTextWriter(s, Encoding.UTF8))
				{
					serializer.Serialize(xtw, this);
					xtw.Flush();
					s.Position = 0;
					// The copy is built by the parameterless constructor, so it holds raw steps
					// with isSerializer set until Initialize runs.
					copy = (Method)serializer.Deserialize(s);
				}
			}
			// Set before Initialize, which chooses the step types from EditorMode.
			copy.EditorMode = EditorMode;
			copy.MaxHeatingCoolingSlope = MaxHeatingCoolingSlope;
			// The limits come from this method's Variant and FluidQuantity and the Core plateau
			// and lid bounds.
			copy.Initialize(new Limits(Variant, FluidQuantity, Core.MAX_PLATEAU, Core.MIN_PLATEAU, Core.MAX_LID, Core.MIN_LID));
			// Set last, through the validating setter; an invalid newName throws after the copy is
			// built.
			copy.Name = newName;
			return copy;
		}

		/// <summary>
		/// idx indexes top-level steps.
		/// </summary>
		public void SetStepTag(byte idx, string value)
		{
			// An out-of-range idx is ignored.
			try
			{
				((IStep)_steps[idx]).Tag = value;
				// The chart points carry the tags, so they are built again.
				_stepList.UpdateCharts();
			}
			catch (ArgumentOutOfRangeException)
			{ }
		}

		/// <summary>
		/// Draws the post-heating segment just after the protocol ends: lid and block hold flat
		/// from 1.01 to 1.1 times the duration. For 3600 seconds, the points fall at 3636 and 3960.
		/// </summary>
		private void UpdatePostHeatingCharts()
		{
			// Skipped while Initialize runs; Initialize calls it once at the end.
			if (_isInitialize)
				return;
			double duration = 0;

			ChartLidPost.Clear();
			ChartMethodPost.Clear();

			if (PostHeating == true && _steps.Count != 0)
			{
				duration = _stepList.GetDuration().TotalSeconds;

				double lidTemp = StartLidTemperature;
				if (_steps.Count != 0)
					lidTemp = _steps.Last().LidTemp;

				// The lid line uses the last top-level step's lid temperature.
				ChartLidPost.Add(new ChartPoint { Xvalue = duration + duration / 100, Yvalue = lidTemp });
				ChartLidPost.Add(new ChartPoint { Xvalue = duration + duration / 10, Yvalue = lidTemp });

				ChartMethodPost.Add(new ChartPoint { Xvalue = duration + duration / 100, Yvalue = _steps.Last().PlateauTemperature });
				ChartMethodPost.Add(new ChartPoint { Xvalue = duration + duration / 10, Yvalue = _steps.Last().PlateauTemperature });
			}
			// Notify runs even after clearing, so listeners see the segment disappear when
			// post-heating is off.
			ChartLidPost.Notify();
			ChartMethodPost.Notify();
		}

		#region IDisposable Support

		/// <summary>
		/// Unsubscribes and disposes all steps once; later calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposedValue == false)
			{
				_steps.ForEach(x =>
				{
					x.OnPropertyValueChanged -= Step_OnPropertyValueChanged;
					x.OnGoToNumberChanged -= Step_OnGoToNumberChanged;
					x.Dispose();
				});

				// The chart lists and _steps are released, so members that walk the steps cannot
				// be used after disposal.
				ChartVSteps = null;
				ChartRSteps = null;
				ChartOSRSteps = null;

				_limits = null;
				_steps = null;

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Gets a value indicating whether this instance has been disposed already.
		/// </summary>
		/// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
		public bool Disposed { get { return disposedValue; } }

		#endregion IDisposable Support

		/// <summary>
		/// Returns the SHA-256 of the method's XML as hex text, so any change to a serialized
		/// member, including Ext when specified, changes the result.
		/// </summary>
		internal string GetCS()
		{
			byte[] hashbytes;

			XmlSerializerNamespaces xmlNamespaces = new XmlSerializerNamespaces();
			// The empty prefix mapping drops the standard xsi and xsd namespace declarations from
			// the hashed XML.
			xmlNamespaces.Add("", "");

			using (Stream s = new MemoryStream())
			{
				using (XmlTextWriter xtw = new NoTypeXMLTextWriter(s, Encoding.UTF8))
				{
					serializer.Serialize(xtw, this, xmlNamespaces);
					s.Position = 0;
					// The stream is rewound so the hash covers everything written to it.
					hashbytes = SHA256.Create().ComputeHash(s);
				}
			}
			return GetBytesToString(hashbytes);
		}

		/// <summary>
		/// Parses hex text into bytes; GetBytesToString is the reverse.
		/// </summary>
		internal static byte[] GetStringToBytes(string value)
		{
			SoapHexBinary shb = SoapHexBinary.Parse(value);
			return shb.Value;
		}

		/// <summary>
		/// Formats bytes as hex text through SoapHexBinary.
		/// </summary>
		internal static string GetBytesToString(byte[] value)
		{
			SoapHexBinary shb = new SoapHexBinary(value);
			return shb.ToString();
		}

		/// <summary>
		/// The name is shown in lists and combo boxes; it is null until one is set.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Top-level index; -1 when the step is not in the method.
		/// </summary>
		internal int GetStepIdx(Step step)
		{
			return _steps.IndexOf(step);
		}

		/// <summary>
		/// Index in the expanded Steps list; -1 when absent.
		/// </summary>
		internal int GetRealStepIdx(Step step)
		{
			return Steps.IndexOf(step);
		}

		/// <summary>
		/// True only when the next top-level step is a loop target; false for the last step or a
		/// step not in the method.
		/// </summary>
		internal bool IsNextStepLooped(Step step)
		{
			var index = _steps.IndexOf(step);
			if (index == -1)
				return false;
			if ((index + 1) > (_steps.Count - 1))
				return false;
			step = _steps[index + 1];
			if (step.LoopSourceStep != null)
				return true;
			return false;
		}

		/// <summary>
		/// stepNumber is 1-based over top-level steps; the first entry that step expands to gives
		/// its position in the expanded list.
		/// </summary>
		internal int GetRealStepIdx(int stepNumber)
		{
			var step = _steps[stepNumber - 1];
			step = step.GetSteps().First();
			return GetRealStepIdx(step);
		}
	}
}
