/*
 * Models one temperature step of a method: a ramp at a given slope from a pre-plateau temperature
 * to a plateau temperature, optional overshoot, a hold time, and an optional go-to link that makes
 * another step the loop target. The step's duration is computed from these values. Most validating
 * setters apply the new value, check that the step still lasts at least 1 s and the owning method
 * at most 16 h, and restore the old value and throw if either check fails. Plateau objects can be
 * shared between steps, so the step subscribes to their OnChanged events and mirrors the plateau
 * temperature into its own field. Changes are announced through OnPropertyValueChanged, and go-to
 * numbers are resolved into target steps by whoever handles OnGoToNumberChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MECore.ImportExport;
using System.Xml.Serialization;
using MECore.Methods;
using MECore.Limit;

namespace MECore.Steps
{
    public class Step : IStepXML, IStep, IEquatable<Step>, IDeepCloneable<IStepXML>, IDisposable
    {
        #region fields
        /// <summary>
        /// While true, the main value setters only store the value, with no validation, duration
        /// check or event. The parameterless constructor leaves it true; both other constructors
        /// clear it.
        /// </summary>
        private bool _isSerializer = true;

        /// <summary>
        /// Identity token that Equals compares first. DeepClone gives every clone a fresh one, so a
        /// clone never equals its source.
        /// </summary>
        private Guid _guid;
        protected Method _method = null;
        protected StepLimits _stepLimits = null;

        /// <summary>
        /// Added into GetDuration and into the hold part of the shape built by GetStepShape.
        /// </summary>
        protected double _overshootTotalDuration = 0; //sum of first and second overshoot;

        /// <summary>
        /// Cached step number; the Number getter overwrites it on every read while a method is
        /// attached.
        /// </summary>
        private byte _number=0;
        private double _slope = 0;
        private double _plateauTemperature = 0;
        protected double _plateauTime = 0;
        protected double _overShootSlope1 = 0;
        protected double _overShootTemperature = 0;
        protected double _overShootTime = 0;
        protected double _overShootSlope2 = 0;
        /// <summary>
        /// Holds this step's own plateau while a go-to borrows the target's pre-plateau, so that
        /// clearing the go-to can put it back.
        /// </summary>
        private Plateau _backupPlateau;
        /// <summary>
        /// Stored go-to number. Outside serializer mode the GoToNumber getter ignores it and
        /// derives the number from LoopTargetStep.
        /// </summary>
        private byte _goToNumber;
        private byte _loopNumber;
        private int _pidNumber;
        private byte _lidTemp;
        private Plateau _plateau;
        private Plateau _prePlateau;
        [XmlIgnore]
        private IStep _loopTargetStep;
        [XmlIgnore]
        private IStep _loopSourceStep;
        #endregion

        #region events
        /// <summary>
        /// Raised by the GoToNumber setter with the requested number; the step returned by the
        /// handler becomes the new loop target.
        /// </summary>
        internal event GoToHandle OnGoToNumberChanged;
        internal event EventHandler<PropertyValueChangedEventArgs> OnPropertyValueChanged;
        #endregion

        #region construction
        protected Step()
        {
            _guid = Guid.NewGuid();
        }

        protected Step(Method method,
            double plateauTemperature, double plateauTime, Plateau prePlateau, PlateauLimits plateauLimits, StepLimits stepLimits,
            byte goTo, byte loop, int pidNumber, byte lidTemperature)
            : this()
        {
            // Switches the setters from plain storing to validated assignment with events.
            _isSerializer = false;

            _method = method;
            _stepLimits = stepLimits;
            // Subscribed only in this constructor and removed again in Dispose.
            _stepLimits.LimitsChanged += StepLimits_LimitsChanged;

            // Plateau is assigned while PrePlateau is still null, so the PlateauTemperature and
            // PlateauTime setters take their unchecked branches. Assigning PrePlateau first would
            // run duration checks against a half-built step.
            Plateau = new Plateau(plateauTemperature, plateauLimits);
            this.PlateauTime = plateauTime;
            this.PrePlateau = prePlateau;
            this._goToNumber = goTo;
            this._loopNumber = loop;
            PIDNumber = pidNumber;
            LidTemp = lidTemperature;
        }

        /// <summary>
        /// Assigns the fields directly instead of through the setters, so no validation runs, no
        /// OnChanged handlers are attached to either plateau, and _stepLimits stays null.
        /// </summary>
        protected Step(Method method, Plateau plateau, double plateauTime, Plateau prePlateau)
            : this()
        {
            if (method == null)
                throw new ArgumentNullException("method");

            _isSerializer = false;
            _method = method;

            _plateau = plateau;
            _plateauTemperature = _plateau.Temperature;
            _plateauTime = plateauTime;
            _prePlateau = prePlateau;
        }
        #endregion

        #region private methods
        protected void CheckStepDuration()
        {
            // Throws MinStepDurationException whose message names the step number. It wraps an
            // ArgumentException carrying the same message.
            if (GetDuration() < TimeSpan.FromSeconds(1))
            {
                ArgumentException ex = new ArgumentException(string.Format("Step {0}:\n{1}", Number, "Duration smaller 1s."));
                throw new MinStepDurationException(ex.Message, ex);
            }
        }
        #endregion

        #region event handler
        /// <summary>
        /// Vorplateau geändert
        /// </summary>
        protected virtual void PrePlateau_OnValueChanged(object sender, PTEventargs e)
        {
            // Runs after the pre-plateau's temperature has changed. If the ramp plus hold now
            // falls under 1 s, the former temperature is written back to the pre-plateau before
            // throwing.
            if (GetDuration() < TimeSpan.FromSeconds(1))
            {
                PrePlateau.Temperature = e.FormerPlateauTemperature;
                ArgumentException ex = new ArgumentException(string.Format("Step {0}:\n{1}", Number, "Duration smaller 1s."), "PlateauTemperature");
                throw new MinStepDurationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Lets derived classes raise the change event with their own arguments.
        /// </summary>
        protected virtual void PropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            if (OnPropertyValueChanged != null)
                OnPropertyValueChanged(this, e);
        }

        /// <summary>
        /// Empty hook for derived classes.
        /// </summary>
        protected virtual void PrePlateau_OnTimeChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Plateau geändert --> PlateauTemperature
        /// </summary>
        protected virtual void Plateau_OnValueChanged(object sender, PTEventargs e)
        {
            try
            {
                // Copies the plateau's new temperature through the validating setter, so the 1 s
                // and 16 h checks apply to it. For the start plateau the value is also copied into
                // the method's start temperature.
                PlateauTemperature = ((Plateau)sender).Temperature;

                if (e.StartPlateau)
                    _method.StartTemperature.Temperature = ((Plateau)sender).Temperature;
            }
            catch (ArgumentException)
            {
                // Only an ArgumentException triggers this reset of the plateau object; other
                // exceptions propagate without it.
                Plateau.Temperature = e.FormerPlateauTemperature;
                throw;
            }
        }
        #endregion

        #region public properties
        /// <summary>
        /// the beginning OvershootDuration
        /// (first and second overshoot)
        /// </summary>
        [XmlIgnore]
        protected double OvershootTotalDuration
        {
            get { return _overshootTotalDuration; }
            set
            {
                // Raises the change event with an empty property name, and only when the value
                // really changes.
                if (_overshootTotalDuration != value)
                {
                    _overshootTotalDuration = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs(""));
                }
            }
        }

        /// <summary>
        /// invoke the OnPropertyValueChanged Event
        /// with empty string
        /// </summary>
        protected void InvokeOnChangedEvent()
        {
            // Lets derived classes signal a generic change using the same empty-name convention as
            // OvershootTotalDuration.
            if (OnPropertyValueChanged != null)
                OnPropertyValueChanged(this, new PropertyValueChangedEventArgs(""));
        }

        /// <summary>
        /// Empty hook for derived classes. It is attached only by the full constructor.
        /// </summary>
        protected virtual void StepLimits_LimitsChanged(object sender, LimitsChangedEventArgs e)
        {
        }
        #endregion

        #region IStep
        /// <summary>
        /// the number of this step within the method
        /// </summary>
        public byte Number
        {
            get
            {
                // Without a method, the last stored value is returned. With one, the number is
                // recomputed on every read as the 1-based position from GetRealStepIdx, which
                // overrides any value set through the setter. Convert.ToByte throws
                // OverflowException for results above 255.
                if (_method == null)
                {
                    return _number;
                }

                _number = Convert.ToByte(_method.GetRealStepIdx(this) + 1);

                return _number;
            }
            set
            {
                // Raises the change event only on a real change. The stored value lasts only while
                // no method is attached.
                if (_number != value)
                {
                    _number = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("Number"));
                }
            }
        }

        /// <summary>
        /// Slope in °C/sec
        /// </summary>
        public virtual double Slope
        {
            get
            {
                return _slope;
            }
            set
            {
                // Serializer mode: the value is stored as given, including zero or negative
                // values.
                if (_isSerializer)
                {
                    _slope = value;
                    return;
                }

                // Zero is rejected along with negatives, because the slope is the divisor in
                // GetSlopeTime and GetDuration.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("Slope", string.Format("Step {0}:\n{1}", this.Number, "Negative value not allowed."));
                if (value == 0)
                    throw new ArgumentOutOfRangeException("Slope", string.Format("Step {0}:\n{1}", this.Number, "Zero value not allowed."));

                if (value != _slope)
                {
                    double formerSlope = _slope;
                    _slope = value;

                    // When the previous slope was 0, meaning it was never set, the new slope is
                    // accepted without the duration or method checks. Otherwise, for example, a 60
                    // to 95 °C ramp at 3.5 °C/s takes 10 s; with no hold and no overshoot, any
                    // slope above 35 °C/s would make the step shorter than 1 s and be rejected.
                    if (formerSlope != 0)
                    {
                        if (GetDuration() < TimeSpan.FromSeconds(1))
                        {
                            _slope = formerSlope;
                            ArgumentException ex = new ArgumentException(string.Format("Step {0}:\n{1}", Number, "Duration smaller 1s."), "Slope");
                            throw new MinStepDurationException(ex.Message, ex);
                        }

                        // The 16-hour limit is checked with the new slope already stored, and the
                        // old slope is put back on failure.
                        if (_method.MethodDuration > TimeSpan.FromHours(16))
                        {
                            _slope = formerSlope;
                            throw new InvalidOperationException("Max duration exceeded");
                        }
                        if (OnPropertyValueChanged != null)
                            OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("Slope"));
                    }
                    else
                    {
                        if (OnPropertyValueChanged != null)
                            OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("Slope"));
                    }
                }
            }
        }

        /// <summary>
        /// PlateauTemperature in °C
        /// </summary>
        public double PlateauTemperature
        {
            get
            {
                return _plateauTemperature;
            }
            set
            {
                if (_isSerializer)
                {
                    _plateauTemperature = value;
                    return;
                }

                // Negative temperatures are rejected in every mode except serializer mode.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("PlateauTemperature", "Negative value is not allowed");

                // Without a pre-plateau, as during construction, the value is stored with no
                // duration or method checks.
                if (PrePlateau != null)
                {
                    if (_plateauTemperature != value)
                    {
                        double formerPlateauTemperature = _plateauTemperature;
                        _plateauTemperature = value;

                        // GetDuration reads Plateau.Temperature, not this field. When this setter
                        // is reached from Plateau_OnValueChanged, the plateau already holds the
                        // new temperature, so the check reflects the change.
                        if (GetDuration() < TimeSpan.FromSeconds(1))
                        {
                            _plateauTemperature = formerPlateauTemperature;
                            ArgumentException ex = new ArgumentException(string.Format("Step {0}:\n{1}", Number, "Duration smaller 1s"), "PlateauTemperature");
                            throw new MinStepDurationException(ex.Message, ex);
                        }
                        else
                        {
                            // The catch also restores the old value when reading MethodDuration
                            // itself throws.
                            try
                            {
                                if (_method.MethodDuration > TimeSpan.FromHours(16))
                                {
                                    _plateauTemperature = formerPlateauTemperature;
                                    throw new InvalidOperationException("Max duration exceeded");
                                }
                            }
                            catch (Exception)
                            {
                                _plateauTemperature = formerPlateauTemperature;
                                throw;
                            }

                            if (OnPropertyValueChanged != null)
                                OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("PlateauTemperature"));
                        }
                    }
                }
                else
                {
                    if (_plateauTemperature != value)
                    {
                        _plateauTemperature = value;
                        if (OnPropertyValueChanged != null)
                            OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("PlateauTemperature"));
                    }
                }
            }
        }

        /// <summary>
        /// PlateauTime in sec
        /// </summary>
        public virtual double PlateauTime
        {
            get
            {
                return _plateauTime;
            }
            set
            {
                if (_isSerializer)
                {
                    _plateauTime = value;
                    return;
                }

                // Negative hold times are rejected in every mode except serializer mode.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("PlateauTime", "Negative value is not allowed");

                bool isValueChanged = false;
                if (_plateauTime != value)
                    isValueChanged = true;

                // Checks run only when a pre-plateau exists and the value actually changes. For
                // example, a 0.5 s hold after a 0.4 s ramp gives 0.9 s and is rejected.
                if(PrePlateau != null & isValueChanged)
                {
                    double formerPlateauTime = _plateauTime;
                    _plateauTime = value;

                    if (GetDuration() < TimeSpan.FromSeconds(1))
                    {
                        _plateauTime = formerPlateauTime;
                        ArgumentException ex = new ArgumentException(string.Format("Step {0}:\n{1}", Number, "Duration smaller 1s"), "PlateauTime");
                        throw new MinStepDurationException(ex.Message, ex);
                    }
                    else
                    {
                        if (_method.MethodDuration > TimeSpan.FromHours(16))
                        {
                            _plateauTime = formerPlateauTime;
                            throw new InvalidOperationException("Max duration exceeded");
                        }
                    }
                }
                else
                {
                    // Either no pre-plateau exists or the value is unchanged, so it is stored
                    // without checks.
                    _plateauTime = value;
                }
                // The event fires for a real change in either branch, and only after all checks
                // have passed.
                if (isValueChanged)
                {
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("PlateauTime"));
                }
            }
        }

        /// <summary>
        /// OverShootSlope1 in °C/s
        /// </summary>
        public double OverShootSlope1
        {
            get
            {
                return _overShootSlope1;
            }
            set
            {
                if (_isSerializer)
                {
                    _overShootSlope1 = value;
                    return;
                }

                // Zero and negative values are rejected, because this slope divides the overshoot
                // temperature in GetStepShape. Unlike Slope, no duration or method check is made.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("OverShootSlope1", "Negative value is not allowed");

                if (value == 0)
                    throw new ArgumentOutOfRangeException("OverShootSlope1", "Zero value is not allowed");

                if (_overShootSlope1 != value)
                {
                    _overShootSlope1 = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("OverShootSlope1"));
                }
            }
        }

        /// <summary>
        /// OverShootTemperature in °C
        /// </summary>
        public double OverShootTemperature
        {
            get
            {
                return _overShootTemperature;
            }
            set
            {
                if (_isSerializer)
                {
                    _overShootTemperature = value;
                    return;
                }

                // Only a magnitude is stored; GetStepShape applies the sign for the direction of
                // the step.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("OverShootTemperature", "Negative value is not allowed");

                if (_overShootTemperature != value)
                {
                    _overShootTemperature = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("OverShootTemperature"));
                }
            }
        }

        /// <summary>
        /// OverShootTime in sec
        /// </summary>
        public double OverShootTime
        {
            get
            {
                return _overShootTime;
            }
            set
            {
                if (_isSerializer)
                {
                    _overShootTime = value;
                    return;
                }

                // Negative values are rejected; there is no duration or method check.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("OverShootTime", "Negative value is not allowed");

                if (value != _overShootTime)
                {
                    _overShootTime = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("OverShootTime"));
                }
            }
        }

        /// <summary>
        /// OverShootSlope2 in °C/sec
        /// </summary>
        public double OverShootSlope2
        {
            get
            {
                return _overShootSlope2;
            }
            set
            {
                if (_isSerializer)
                {
                    _overShootSlope2 = value;
                    return;
                }

                // Zero and negative values are rejected, because this slope also divides the
                // overshoot temperature in GetStepShape.
                if (value < 0)
                    throw new ArgumentOutOfRangeException("OverShootSlope2", "Negative value is not allowed");

                if (value == 0)
                    throw new ArgumentOutOfRangeException("OverShootSlope2", "Zero value is not allowed");

                if (_overShootSlope2 != value)
                {
                    _overShootSlope2 = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("OverShootSlope2"));
                }
            }
        }

        /// <summary>
        /// GoToNumber
        /// </summary>
        [XmlElement("GotoNumber")]
        public byte GoToNumber
        {
            get
            {
                // Outside serializer mode the number comes only from the link: 0 without a target,
                // otherwise 1 plus the real index of the target's first step. For example, a
                // target whose first step has real index 2 gives 3. In serializer mode the stored
                // number is used until a target is linked.
                if (!_isSerializer)
                    return Convert.ToByte(LoopTargetStep == null ? 0 : _method.GetRealStepIdx(LoopTargetStep.GetSteps().First()) + 1);

                return Convert.ToByte(LoopTargetStep == null ? _goToNumber : _method.GetRealStepIdx(LoopTargetStep.GetSteps().First()) + 1);
            }
            set
            {
                if (_isSerializer)
                {
                    _goToNumber = value;
                    return;
                }

                // Refreshes the stored number from the current link, so the comparison below and
                // any rollback start from the real current target.
                _goToNumber = GoToNumber;

                if (_goToNumber != value)
                {
                    if (value != 0)
                    {
                        byte formerGoToNumber = _goToNumber;
                        TimeSpan methodDuration;
                        // The handler resolves the number into a step. The link swap below uses
                        // its result.
                        Step newTargetStep = OnGoToNumberChanged(this, new GTNEventArgs(value));

                        //remove loop-connection of now unused target step
                        if (LoopTargetStep != null)
                            LoopTargetStep.LoopSourceStep = null;

                        //assign loop-connection of target step to this
                        LoopTargetStep = newTargetStep;
                        // Back-link so that the target's FixPrePlateaus can later update this
                        // step's plateau.
                        LoopTargetStep.LoopSourceStep = this;

                        // Taken only on the first go-to, so retargeting keeps this step's own
                        // plateau rather than a previously borrowed pre-plateau.
                        if (_backupPlateau == null)
                        {
                            _backupPlateau = Plateau;
                        }

                        try
                        {
                            // This step now ends on the target's pre-plateau object, shared with
                            // the target, so the loop returns to the temperature the target starts
                            // from. The Plateau setter copies the temperature through the
                            // validating PlateauTemperature setter, which may throw.
                            Plateau = LoopTargetStep.PrePlateau;
                        }
                        catch (Exception)
                        {
                            // Rolls back by assigning the former number recursively. If that
                            // number was 0, the else branch runs, which unlinks the target and
                            // restores the backup plateau.
                            GoToNumber = formerGoToNumber;
                            throw;
                        }

                        _goToNumber = value;

                        try
                        {
                            methodDuration = _method.MethodDuration;
                        }
                        catch (Exception)
                        {
                            GoToNumber = formerGoToNumber;
                            throw;
                        }

                        // The method duration is read with the new link and plateau in place;
                        // exceeding 16 h rolls everything back.
                        if (methodDuration > TimeSpan.FromHours(16))
                        {
                            GoToNumber = formerGoToNumber;
                            throw new InvalidOperationException("Max duration exceeded");
                        }

                        // An exception thrown by a change listener also rolls back the go-to
                        // before it propagates.
                        try
                        {
                            if (OnPropertyValueChanged != null)
                                OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("GoToNumber"));
                        }
                        catch (Exception)
                        {
                            GoToNumber = formerGoToNumber;
                            throw;
                        }
                    }
                    else
                    {
                        // This branch is reached only when the refreshed number is nonzero, which
                        // outside serializer mode requires a linked target, so LoopTargetStep is
                        // not null here. Both directions of the link are cleared before the
                        // handler is notified.
                        LoopTargetStep.LoopSourceStep = null;
                        LoopTargetStep = null;

                        OnGoToNumberChanged(this, new GTNEventArgs(value));

                        if (_backupPlateau != null)
                        {
                            // The restored plateau takes over the current temperature, so clearing
                            // the go-to does not change the step's plateau temperature.
                            _backupPlateau.Temperature = Plateau.Temperature;
                            Plateau = _backupPlateau;
                            _backupPlateau = null;
                        }
                        _goToNumber = value;

                        if (OnPropertyValueChanged != null)
                            OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("GoToNumber"));
                    }
                    //correct PrePlateau
                    _method.FixPostStepPrePlateau(this);
                }
            }
        }

        /// <summary>
        /// LoopNumber
        /// </summary>
        public byte LoopNumber
        {
            get
            {
                return _loopNumber;
            }
            set
            {
                if (_isSerializer)
                {
                    _loopNumber = value;
                    return;
                }

                // Only a real change is checked. The new count is stored before MethodDuration is
                // read, and the old count is restored if the limit is exceeded, if the read
                // throws, or if a listener throws.
                if (_loopNumber != value)
                {
                    byte formerLoopNumber = _loopNumber;
                    _loopNumber = value;

                    try
                    {
                        if (_method.MethodDuration > TimeSpan.FromHours(16))
                        {
                            _loopNumber = formerLoopNumber;
                            throw new InvalidOperationException("Max duration exceeded");
                        }
                    }
                    catch (Exception)
                    {
                        _loopNumber = formerLoopNumber;
                        throw;
                    }

                    try
                    {
                        if (OnPropertyValueChanged != null)
                            OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("LoopNumber"));
                    }
                    catch (Exception)
                    {
                        _loopNumber = formerLoopNumber;
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// PIDNumber
        /// </summary>
        public int PIDNumber
        {
            get
            {
                return _pidNumber;
            }
            set
            {
                // No validation and no change event, unlike the other step values.
                if (_pidNumber != value)
                { _pidNumber = value; }
            }
        }

        /// <summary>
        /// LidTemperatur in °C
        /// </summary>
        public virtual byte LidTemp
        {
            get
            {
                return _lidTemp;
            }
            set
            {
                // The byte type limits the value to 0–255 °C. The change event fires only on a
                // real change.
                if (_lidTemp != value)
                {
                    _lidTemp = value;
                    if (OnPropertyValueChanged != null)
                        OnPropertyValueChanged(this, new PropertyValueChangedEventArgs("LidTemp"));
                }
            }
        }

        /// <summary>
        /// Plateau
        /// </summary>
        [XmlIgnore]
        Plateau IStep.Plateau
        {
            get
            {
                return _plateau;
            }
            set
            {
                // Routes interface callers, such as another step's FixPrePlateaus acting through
                // LoopSourceStep, through the private setter, so they get the same subscription
                // swap and temperature validation.
                Plateau = value;
            }
        }

        internal Plateau Plateau
        {
            get
            {
                return _plateau;
            }
            private set
            {
                // The old plateau is unsubscribed first, so a plateau shared with other steps
                // stops reporting to this one. A null value skips the temperature copy.
                if (_plateau != null)
                {
                    _plateau.OnChanged -= Plateau_OnValueChanged;
                }
                _plateau = value;
                if (_plateau != null)
                {
                    _plateau.OnChanged += Plateau_OnValueChanged;
                    // Goes through the validating setter, so assigning a plateau can throw if the
                    // step would become too short or the method too long.
                    PlateauTemperature = value.Temperature;
                }
            }
        }

        /// <summary>
        /// PrePlateau
        /// </summary>
        [XmlIgnore]
        Plateau IStep.PrePlateau
        {
            get
            {
                return _prePlateau;
            }
        }

        internal Plateau PrePlateau
        {
            get
            {
                return _prePlateau;
            }
            private set
            {
                if (_prePlateau != null)
                {
                    // The same subscription swap as Plateau, but no temperature is copied, because
                    // a pre-plateau has no matching field here.
                    _prePlateau.OnChanged -= PrePlateau_OnValueChanged;
                }
                _prePlateau = value;

                if (_prePlateau != null)
                {
                    _prePlateau.OnChanged += PrePlateau_OnValueChanged;
                }
            }
        }

        /// <summary>
        /// LoopTargetStep
        /// </summary>
        IStep IStep.LoopTargetStep
        {
            get
            {
                return _loopTargetStep;
            }
            set
            {
                LoopTargetStep = value;
            }
        }

        /// <summary>
        /// LoopTargetStep
        /// </summary>
        [XmlIgnore]
        internal IStep LoopTargetStep
        {
            get
            {
                return _loopTargetStep;
            }
            set
            {
                // Plain assignment. The GoToNumber setter keeps this and the target's
                // LoopSourceStep in sync.
                _loopTargetStep = value;
            }
        }

        /// <summary>
        /// LoopSourceStep
        /// </summary>
        IStep IStep.LoopSourceStep
        {
            get
            {
                return LoopSourceStep;
            }
            set
            {
                LoopSourceStep = value;
            }
        }

        /// <summary>
        /// LoopSourceStep
        /// </summary>
        [XmlIgnore]
        internal IStep LoopSourceStep
        {
            get
            {
                return _loopSourceStep;
            }
            set
            {
                _loopSourceStep = value;
            }
        }

        /// <summary>
        /// setter for PrePlateau
        /// </summary>
        /// <param name="prePlateau"></param>
        void IStep.FixPrePlateaus(Plateau prePlateau)
        {
            FixPrePlateaus(prePlateau);
        }

        /// <summary>
        /// setter for PrePlateau
        /// </summary>
        /// <param name="prePlateau"></param>
        internal virtual void FixPrePlateaus(Plateau prePlateau)
        {
            // The duration check runs after the new pre-plateau is in place. If another step's
            // go-to points here, that step's plateau is moved to the same object, so the loop's
            // end stays equal to this step's start.
            PrePlateau = prePlateau;
            CheckStepDuration();

            if (LoopSourceStep != null)
                LoopSourceStep.Plateau = prePlateau;
        }

        /// <summary>
        /// GetSlopeTime in sec
        /// </summary>
        double IStep.GetSlopeTime()
        {
            return GetSlopeTime();
        }

        /// <summary>
        /// GetSlopeTime in sec
        /// </summary>
        internal virtual double GetSlopeTime()
        {
            // Ramp time is the absolute temperature difference divided by the slope, so rising and
            // falling ramps are treated alike. For example, 60 to 95 °C at 3.5 °C/s gives 35 / 3.5
            // = 10 s.
            return Math.Abs(Plateau.Temperature - PrePlateau.Temperature) / Slope;
        }

        /// <summary>
        /// getter duration
        /// </summary>
        TimeSpan IStep.GetDuration()
        {
            return GetDuration();
        }

        /// <summary>
        /// getter duration
        /// </summary>
        internal virtual TimeSpan GetDuration()
        {
            // Ramp time plus overshoot plus hold. For example, a 10 s ramp with 2 s overshoot and
            // a 30 s hold gives 42 s. Every validating setter compares this total against 1 s.
            return TimeSpan.FromSeconds(Math.Abs(Plateau.Temperature - PrePlateau.Temperature) / Slope + OvershootTotalDuration + PlateauTime);
        }

        /// <summary>
        /// getter StepShape
        /// </summary>
        IEnumerable<Shape> IStep.GetStepShape()
        {
            return GetStepShape();
        }

        /// <summary>
        /// getter StepShape
        /// </summary>
        internal IEnumerable<Shape> GetStepShape()
        {
            Shape stepShape;

            // Uses the Plateau type's own comparison operator. When it is false, the overshoot
            // temperature is passed negated. Each overshoot ramp time is temperature divided by
            // slope; for example, 2 °C at 4 °C/s gives 0.5 s.
            if (Plateau >= PrePlateau)
            {
                stepShape = new Shape(GetSlopeTime(), PlateauTime + OvershootTotalDuration, Plateau.Temperature, GetDuration().TotalSeconds,
                    OverShootTemperature / OverShootSlope1, OverShootTemperature, OverShootTime, OverShootTemperature / OverShootSlope2, Slope);
            }
            else
            {
                stepShape = new Shape(GetSlopeTime(), PlateauTime + OvershootTotalDuration, Plateau.Temperature, GetDuration().TotalSeconds,
                    OverShootTemperature / OverShootSlope1, OverShootTemperature * (-1), OverShootTime, OverShootTemperature / OverShootSlope2, Slope);
            }

            // A plain step always yields exactly one shape.
            return new Shape[] { stepShape };
        }

        /// <summary>
        /// retrieves the StepCount
        /// </summary>
        int IStep.StepCount()
        {
            return StepCount();
        }

        /// <summary>
        /// retrieves the StepCount
        /// </summary>
        internal virtual int StepCount()
        {
            // A plain step counts as one; the method is virtual so derived steps can report more.
            return 1;
        }

        /// <summary>
        /// retrieves the steps
        /// </summary>
        IEnumerable<Step> IStep.GetSteps()
        {
            return GetSteps();
        }

        /// <summary>
        /// retrieves the steps
        /// </summary>
        internal virtual IEnumerable<Step> GetSteps()
        {
            // Returns the step itself. The GoToNumber getter takes First() of the target's
            // sequence to find the index it links to.
            return new Step[] { this };
        }

        /// <summary>
        /// retrieves the StepNumber
        /// </summary>
        byte IStep.GetStepNumber()
        {
            return GetStepNumber();
        }

        /// <summary>
        /// retrieves the StepNumber
        /// </summary>
        internal byte GetStepNumber()
        {
            // 1-based index from GetStepIdx. Number uses GetRealStepIdx instead.
            return Convert.ToByte(_method.GetStepIdx(this) + 1);
        }

        /// <summary>
        /// retrieves the LoopingStepNumber
        /// </summary>
        byte IStep.GetLoopingStepNumber()
        {
            return GetLoopingStepNumber();
        }

        /// <summary>
        /// retrieves the LoopingStepNumber
        /// </summary>
        internal byte GetLoopingStepNumber()
        {
            // The loop target must be a Step instance, or the cast throws.
            return Convert.ToByte(_method.GetStepIdx((Step)LoopTargetStep) + 1);
        }

        /// <summary>
        /// Forwards interface subscriptions to the internal event, so both kinds of subscriber
        /// receive the same notifications.
        /// </summary>
        event EventHandler<PropertyValueChangedEventArgs> IStep.OnPropertyValueChanged
        {
            add
            {
                this.OnPropertyValueChanged += value;
            }
            remove
            {
                this.OnPropertyValueChanged -= value;
            }
        }

        /// <summary>
        /// Stored through the interface only; nothing in this class reads it.
        /// </summary>
        string IStep.Tag { get; set; }
        #endregion

        #region IEquatable
        public bool Equals(Step other)
        {
            if (other == null)
                return false;
            // The same reference is equal without comparing any fields.
            if (((object)other) == this)
                return true;
            // The guid is compared before any value, so steps built separately never compare
            // equal, even with identical settings.
            if (_guid != other._guid)
                return false;
            // The cached _number field is compared rather than Number, so no method lookup happens
            // here.
            if (_number != other._number)
                return false;
            if (this.Slope != other.Slope)
                return false;
            if (this.PlateauTemperature != other.PlateauTemperature)
                return false;
            if (this.PlateauTime != other.PlateauTime)
                return false;
            if (this.OverShootSlope1 != other.OverShootSlope1)
                return false;
            if (this.OverShootTemperature != other.OverShootTemperature)
                return false;
            if (this.OverShootTime != other.OverShootTime)
                return false;
            if (this.OverShootSlope2 != other.OverShootSlope2)
                return false;
            // The stored field is compared, not the link-derived GoToNumber getter.
            if (this._goToNumber != other._goToNumber)
                return false;
            if (this.LoopNumber != other.LoopNumber)
                return false;
            if (this.PIDNumber != other.PIDNumber)
                return false;
            if (this.LidTemp != other.LidTemp)
                return false;

            return true;
        }
        #endregion


        public override bool Equals(object obj)
        {
            return Equals(obj as Step);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-add wrap on overflow. The seed is 17 * 23 = 391 plus
            // the number. The guid is left out, which is consistent with Equals because steps that
            // compare equal also share every hashed field.
            unchecked
            {
                int hash = 17 * 23 + _number;
                hash = hash * 23 + _slope.GetHashCode();
                hash = hash * 23 + _plateauTemperature.GetHashCode();
                hash = hash * 23 + _plateauTime.GetHashCode();
                hash = hash * 23 + _overShootSlope1.GetHashCode();
                hash = hash * 23 + _overShootTemperature.GetHashCode();
                hash = hash * 23 + _overShootTime.GetHashCode();
                hash = hash * 23 + _overShootSlope2.GetHashCode();
                hash = hash * 23 + _goToNumber;
                hash = hash * 23 + _loopNumber;
                hash = hash * 23 + _pidNumber;
                hash = hash * 23 + _lidTemp;
                return hash;
            }
        }

        #region IDisposable
        private bool disposedValue;

        /// <summary>
        /// The flag makes repeated calls do nothing. Event handlers are detached only when
        /// disposing is true, but the references are cleared in both cases.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (_stepLimits != null)
                        _stepLimits.LimitsChanged -= StepLimits_LimitsChanged;
                    if (_prePlateau != null)
                        _prePlateau.OnChanged -= PrePlateau_OnValueChanged;
                    if (_plateau != null)
                        _plateau.OnChanged -= Plateau_OnValueChanged;
                }
                _stepLimits = null;
                _method = null;
                _prePlateau = null;
                _plateau = null;
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // The public entry always disposes with disposing set to true.
            Dispose(true);
        }
        #endregion

        #region IDeepCloneable
        IStepXML IDeepCloneable<IStepXML>.DeepClone()
        {
            return DeepClone();
        }
        internal IStep DeepClone()
        {
            // MemberwiseClone copies every field, including the event delegates, _method,
            // _stepLimits and _backupPlateau, so the clone shares these with the original.
            Step clonedStep = this.MemberwiseClone() as Step;
            clonedStep._guid = Guid.NewGuid();
            // The private setters remove handlers bound to the clone, which were never attached,
            // so the original keeps its subscriptions. A null plateau skips the temperature copy,
            // so the clone keeps the copied _plateauTemperature.
            clonedStep.Plateau = null;
            clonedStep.PrePlateau = null;
            // Loop links are dropped so that neither the clone nor the original's linked steps
            // point at each other.
            clonedStep.LoopTargetStep = null;
            clonedStep.LoopSourceStep = null;

            return clonedStep;
        }
        #endregion
    }
}
