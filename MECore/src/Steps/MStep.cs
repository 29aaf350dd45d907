/*
 * A step whose ramp slope is set by the user and kept within the heating or cooling maximum from
 * StepLimits, with its overshoot recomputed through AStep.CalcShoot. A plateau at or above the
 * pre-plateau counts as heating; below it, the cooling maximum depends on the target temperature.
 * Each change to slope, plateaus or limits re-checks the maximum, throwing SlopeException, and
 * raises PlateauTimeOnChanged. The PlateauTime setter also lets a subscriber cancel a change,
 * which is then undone and rethrown.
 */
using System;
using MECore.Methods;
using MECore.Limit;

namespace MECore.Steps
{
    public class MStep : AStep
    {
        #region Constructor

        private MStep()
        {
        }

        internal MStep(Method method, double plateauTemperature, double plateauTime, Plateau prePlateau,
                     double slope, PlateauLimits plateauLimits, StepLimits stepLimits, int pidNumber, byte lidTemperature)
            : base(method, plateauTemperature, plateauTime, prePlateau, plateauLimits, stepLimits, 0, 0, pidNumber, lidTemperature)
        {
            // The check runs before Slope is assigned, so an out-of-range slope is never stored.
            // Equal temperatures count as heating.
            if (Plateau.Temperature >= PrePlateau.Temperature)
            {
                if (slope > stepLimits.GetMaxHeatingSlope())
                {
                    // The partly built step is disposed before throwing, since the caller never
                    // receives a reference to it.
                    Dispose();
                    // The ArgumentException becomes the inner exception, and the outer message is
                    // prefixed with the step number.
                    ArgumentException prevSlopeException = new ArgumentException(string.Format ("Heating slope value higher than max: {0}", stepLimits.GetMaxHeatingSlope()), "Slope");
                    throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);                    
                }
            }
            else if (slope > stepLimits.GetMaxCoolingSlope(plateauTemperature))
            {
                Dispose();
                ArgumentException prevSlopeException = new ArgumentException(string.Format("Cooling slope value higher than max: {0}", stepLimits.GetMaxCoolingSlope(plateauTemperature)), "Slope");
                throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);                
            }
            Slope = slope;
            // Runs after Slope is assigned, because the heating branch of CalcShoot reads the
            // Slope property.
            CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, false);
            // With zero plateau time, CheckStepDuration runs; if it throws, the step is disposed
            // and the same exception is rethrown.
            if (plateauTime == 0)
            {
                try
                {
                    CheckStepDuration();
                }
                catch(Exception)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Recomputes overshoot from a start temperature given by the caller instead of PrePlateau.
        /// If CheckStepDuration throws, InvokeOnChangedEvent is skipped.
        /// </summary>
        internal void ReCalcOvershoot(double preTemperature)
        {
            CalcShoot(Plateau.Temperature, preTemperature, Slope, false);
            CheckStepDuration();
            InvokeOnChangedEvent();
        }

        #endregion Constructor

        #region Non-public section

        /// <summary>
        /// Re-validates the current slope for the new direction and target before the base handler
        /// runs, so a violating change throws before base sees it.
        /// </summary>
        protected override void Plateau_OnValueChanged(object sender, PTEventargs e)
        {
            if (Plateau.Temperature >= PrePlateau.Temperature)
            {
                if (Slope > _stepLimits.GetMaxHeatingSlope())
                {
                    ArgumentException prevSlopeException = new ArgumentException(string.Format("Heating slope value higher than max: {0}", _stepLimits.GetMaxHeatingSlope()), "Slope");
                    throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
                }
            }
            else if (Slope > _stepLimits.GetMaxCoolingSlope(Plateau.Temperature))
            {
                ArgumentException prevSlopeException = new ArgumentException(string.Format("Cooling slope value higher than max: {0}", _stepLimits.GetMaxCoolingSlope(Plateau.Temperature)), "Slope");
                throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
            }
            PlateauTimeOnChanged?.Invoke(this, null);
            base.Plateau_OnValueChanged(sender, e);
        }

        /// <summary>
        /// Same checks as for the plateau, triggered by the pre-plateau. For example, a pre-plateau
        /// rising above the target switches the check from the heating to the cooling maximum.
        /// </summary>
        protected override void PrePlateau_OnValueChanged(object sender, PTEventargs e)
        {
            if (Plateau.Temperature >= PrePlateau.Temperature)
            {
                if (Slope > _stepLimits.GetMaxHeatingSlope())
                {
                    ArgumentException prevSlopeException = new ArgumentException(string.Format("Heating slope value higher than max: {0}", _stepLimits.GetMaxHeatingSlope()), "Slope");
                    throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
                }
            }
            else if (Slope > _stepLimits.GetMaxCoolingSlope(Plateau.Temperature))
            {
                ArgumentException prevSlopeException = new ArgumentException(string.Format("Cooling slope value higher than max: {0}", _stepLimits.GetMaxCoolingSlope(Plateau.Temperature)), "Slope");
                throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
            }
            PlateauTimeOnChanged?.Invoke(this, null);
            base.PrePlateau_OnValueChanged(sender, e);
        }

        /// <summary>
        /// Direction is taken from the prePlateau argument, not the current PrePlateau, so a
        /// replacement that flips heating to cooling is checked. Overshoot is recomputed for it
        /// before base.FixPrePlateaus runs.
        /// </summary>
        internal override void FixPrePlateaus(Plateau prePlateau)
        {
            if (Plateau.Temperature >= prePlateau.Temperature)
            {
                if (Slope > _stepLimits.GetMaxHeatingSlope())
                {
                    ArgumentException prevSlopeException = new ArgumentException(string.Format("Heating slope value higher than max: {0}", _stepLimits.GetMaxHeatingSlope()), "Slope");
                    throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
                }
            }
            else if (Slope > _stepLimits.GetMaxCoolingSlope(Plateau.Temperature))
            {
                ArgumentException prevSlopeException = new ArgumentException(string.Format("Cooling slope value higher than max: {0}", _stepLimits.GetMaxCoolingSlope(Plateau.Temperature)), "Slope");
                throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
            }
            CalcShoot(Plateau.Temperature, prePlateau.Temperature, Slope, false);
            base.FixPrePlateaus(prePlateau);
        }

        #endregion Non-public section

        #region Public section

        /// <summary>
        /// Raised with null args after slope, plateau and limit changes and during rollback; the
        /// PlateauTime setter also raises it with args a subscriber can cancel.
        /// </summary>
        internal event EventHandler<PlateauTimeOnChangedEventArgs> PlateauTimeOnChanged;

        ///<value>The heating/cooling slope. Given in Celsius per second</value>
        ///<exception cref="MECore.SlopeException"></exception>
        public override double Slope
        {
            get
            {
                return base.Slope;
            }
            set
            {
                // The direction comes from the current plateaus, while the maximum is compared
                // with the new value; nothing is stored on failure.
                if (Plateau.Temperature >= PrePlateau.Temperature)
                {
                    if (value > _stepLimits.GetMaxHeatingSlope())
                    {
                        ArgumentException prevSlopeException = new ArgumentException(string.Format("Heating slope value higher than max: {0}", _stepLimits.GetMaxHeatingSlope()), "Slope");
                        throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
                    }
                }
                else if (value > _stepLimits.GetMaxCoolingSlope(Plateau.Temperature))
                {
                    ArgumentException prevSlopeException = new ArgumentException(string.Format("Cooling slope value higher than max: {0}", _stepLimits.GetMaxCoolingSlope(Plateau.Temperature)), "Slope");
                    throw new SlopeException(string.Format("Step {0}:\n{1}", Number, prevSlopeException.Message), prevSlopeException);
                }
                base.Slope = value;
                PlateauTimeOnChanged?.Invoke(this, null);
            }
        }

        ///<value>
        ///The duration of the step. Given in seconds. Has to be greater than zero for loop source and loop target pre plateaus.
        ///</value>
        ///<exception cref="MECore.LoopException"></exception>
        public override double PlateauTime
        {
            get
            {
                return base.PlateauTime;
            }
            set
            {
                // A step with a loop target, or whose next step is looped, needs a positive
                // plateau time; both checks throw before anything changes.
                if (LoopTargetStep != null && value <= 0)
                {
                    ArgumentException plateauException = new ArgumentException("Loop source plateau time zero", "PlateauTime");
                    throw new LoopException(string.Format("Step {0}:\n{1}", Number, plateauException.Message), plateauException);
                }
                if (_method.IsNextStepLooped(this) && value <= 0)
                {
                    ArgumentException plateauException = new ArgumentException("Loop target pre plateau time zero", "PlateauTime");
                    throw new LoopException(string.Format("Step {0}:\n{1}", Number, plateauException.Message), plateauException);
                }

                var formerValue = base.PlateauTime;
                // The finally block runs whether or not the base setter throws, so overshoot and
                // listeners are refreshed either way.
                try
                {
                    base.PlateauTime = value;
                }
                finally
                {
                    // Overshoot is recomputed only when a PrePlateau exists.
                    if (PrePlateau != null)
                    {
                        CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, false);
                        if (value == 0)
                        {
                            try
                            {
                                CheckStepDuration();
                            }
                            catch (Exception)
                            {
                                // Rolls back through the field, not the setter, so the loop checks
                                // and this rollback logic do not run again.
                                _plateauTime = formerValue;
                                PlateauTimeOnChanged?.Invoke(this, null);
                                throw;
                            }
                        }
                    }
                    // A subscriber can veto the new time by setting Cancel and Exception. The old
                    // time is then restored, overshoot is recomputed, listeners are told again
                    // with Cancel cleared, and the subscriber's exception is thrown.
                    var eventArgs = new PlateauTimeOnChangedEventArgs();
                    PlateauTimeOnChanged?.Invoke(this, eventArgs);
                    if (eventArgs.Cancel)
                    {
                        base.PlateauTime = formerValue;
                        CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, false);
                        eventArgs.Cancel = false;
                        PlateauTimeOnChanged?.Invoke(this, eventArgs);
                        throw eventArgs.Exception;
                    }
                }
            }
        }

        /// <summary>
        /// If the new limits make the current slope invalid, the limit change is cancelled through
        /// e.Cancel instead of throwing; the base handler runs in both cases.
        /// </summary>
        protected override void StepLimits_LimitsChanged(object sender, Limit.LimitsChangedEventArgs e)
        {
            try
            {
                // The slope setter checks the slope against the changed limits.
                Slope = Slope;
            }
            catch (SlopeException) { e.Cancel = true; }
            PlateauTimeOnChanged?.Invoke(this, null);
            base.StepLimits_LimitsChanged(sender, e);
        }

        #endregion Public section
    }
}
