/*
 * Models a temperature step whose ramp rate depends on direction. Heating uses the variant's
 * maximum heating slope. Cooling that crosses several slope bands is split into a chain of TStep
 * segments, each limited to its own band's cooling slope. The segments are rebuilt whenever the
 * plateau, the pre-plateau, the plateau time or the limits change. They then stand in for this
 * step in duration, slope time, shape and step enumeration.
 */
using MECore.Limit;
using MECore.Methods;
using System;
using System.Collections.Generic;
using System.Linq;
namespace MECore.Steps
{
    public class VStep : AStep
    {
        /// <summary>
        /// Null while the step runs as a single ramp. Otherwise it holds one TStep per cooling band
        /// crossed.
        /// </summary>
        private List<Step> _realSteps = null;
        private VStep(){}
        internal VStep(Method method, double plateauTemperature, double plateauTime, Plateau prePlateau, PlateauLimits plateauLimits, StepLimits stepLimits,int pidNumber, byte lidTemperature)
            : this(method, plateauTemperature, plateauTime, prePlateau, plateauLimits, stepLimits, 0, 0,pidNumber, lidTemperature) { }
        internal VStep(Method method,double plateauTemperature, double plateauTime, Plateau prePlateau, PlateauLimits plateauLimits, StepLimits stepLimits,byte goTo, byte loop, int pidNumber, byte lidTemperature) : base(method, plateauTemperature, plateauTime,prePlateau, plateauLimits,  stepLimits,goTo, loop,pidNumber, lidTemperature)
        {
            // When the Plateau comparison holds, the step is a single ramp at the variant's
            // heating slope.
            if (Plateau >= PrePlateau)
            {
                this.Slope = _stepLimits.GetMaxHeatingSlope();
                CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, false);
            }
            else
            {
                _realSteps = new List<Step>();
                BuildRealStep(PrePlateau.Temperature, PrePlateau.Temperature);
                // If BuildRealStep set the list back to null, this divides by the base slope time;
                // otherwise it divides by the summed segment slope times, giving the average rate
                // rounded to two places.
                this.Slope = Math.Round(Math.Abs((PlateauTemperature - PrePlateau.Temperature) / GetSlopeTime()), 2);
            }
            // A step that fails the duration check is disposed before the original exception is
            // rethrown.
            try
            {
                CheckStepDuration();
            }
            catch (Exception)
            {
                this.Dispose();
                throw;
            }
            
        }

        public override double Slope
        {
            get
            {
                return base.Slope;
            }
            set
            {
                base.Slope = value;
            }
        }
        /// <summary>
        /// Recursively splits a cooling ramp at band edges. preTemp probes the band being
        /// descended, and unchangedPreTemp is where the next segment starts. Example with v96 and
        /// ul10_29, cooling from 50 to 10: the segments are 50 to 40 at 1.4, then 40 to 20 at 0.8,
        /// then a final 20 to 10 at 0.25 that carries the plateau time. Bands are told apart by
        /// their slopes; in the tables shown, each band in a list has its own slope.
        /// </summary>
        private void BuildRealStep(double preTemp, double unchangedPreTemp)
        {
            // This test depends only on the step's own plateaus, so it can be true only on the
            // first call. A ramp that starts exactly on a band's upper edge stays inside that band
            // and needs no split.
            if(_stepLimits.IsCoolingToNextEdge(PrePlateau.Temperature, Plateau.Temperature))
            {
                _realSteps = null;
                base.Slope = _stepLimits.GetMaxCoolingSlope(Plateau.Temperature);
                CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, true);
            }
            else if (_stepLimits.GetMaxCoolingSlope(preTemp) != _stepLimits.GetMaxCoolingSlope(Plateau.Temperature))
            {
                // On the first call preTemp still equals the pre-plateau and no segment is
                // emitted. The probe just moves 0.01 lower, so a pre-plateau sitting on an edge
                // such as 40 counts as part of the band below.
                if (preTemp != PrePlateau.Temperature)
                {
                    Step s = new TStep(_method, new Plateau(_stepLimits.GetLowerRangePlateauTemperature(preTemp), this.Plateau.PlateauLimits), 0, new Plateau(unchangedPreTemp, this.Plateau.PlateauLimits));
                    s.Slope = _stepLimits.GetMaxCoolingSlope(preTemp);
                    s.LidTemp = this.LidTemp;
                    s.OverShootSlope1 = 0.1;
                    s.OverShootSlope2 = 0.1;
                    s.OverShootTemperature = 0;
                    s.PIDNumber = this.PIDNumber;
                    // A segment shorter than one second is stretched to the next band's lower
                    // edge. If that edge reaches the final plateau, the whole split is dropped and
                    // the step becomes a single ramp.
                    if (s.GetDuration() < TimeSpan.FromSeconds(1))
                    {
                        double newTemp = _stepLimits.GetLowerRangePlateauTemperature(s.Plateau.Temperature - 0.01);
                        if (newTemp <= Plateau.Temperature)
                        {
                            Slope = _stepLimits.GetMaxCoolingSlope(Plateau.Temperature);
                            CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, true);
                            _realSteps = null;
                            return;
                        }
                        s.Plateau.Temperature = newTemp;
                        s.PlateauTemperature = s.Plateau.Temperature;
                        s.Slope = _stepLimits.GetMaxCoolingSlope(s.Plateau.Temperature);
                    }
                    _realSteps.Add(s);
                    // Recursion depth is bounded by the band count, because each call probes below
                    // the previous lower edge.
                    BuildRealStep((s.Plateau.Temperature - 0.01),s.Plateau.Temperature);
                }
                else {
                    BuildRealStep((preTemp - 0.01), preTemp); 
                }
            }
            else
            {
                // The probe has reached the target band. If segments exist, a final TStep from the
                // last edge to the plateau is built with the target band's slope, this step's
                // plateau time and overshoot values. CalcShoot is passed the whole drop, starting
                // from the first segment.
                if (_realSteps.Count > 0)
                {
                    double slope = _stepLimits.GetMaxCoolingSlope(preTemp);
                    CalcShoot(Plateau.Temperature, _realSteps[0].PrePlateau.Temperature, slope, true);
                    Step tstep = new TStep(_method, new Plateau(this.Plateau.Temperature, this.Plateau.PlateauLimits), this.PlateauTime, new Plateau(unchangedPreTemp, this.Plateau.PlateauLimits), slope, OverShootSlope2, OvershootTotalDuration);
                    tstep.Slope = slope;
                    tstep.OverShootTemperature = this.OverShootTemperature;
                    tstep.OverShootTime = this.OverShootTime;
                    tstep.PIDNumber = PIDNumber;
                    tstep.LidTemp = LidTemp;
                    if (tstep.GetDuration() >= TimeSpan.FromSeconds(1))
                    { _realSteps.Add(tstep); }
                    else
                    { if (_realSteps.Count > 0)
                    {
                       
                        _realSteps.Last().Plateau.Temperature = Plateau.Temperature;
                        _realSteps.Last().PlateauTemperature = Plateau.Temperature;
                        _realSteps.Last().PlateauTime = PlateauTime;
                        CalcShoot(Plateau.Temperature, _realSteps[0].PrePlateau.Temperature, _realSteps.Last().Slope, true);
                        _realSteps.Last().OverShootSlope1 = OverShootSlope1;
                        _realSteps.Last().OverShootSlope2 = OverShootSlope2;
                        _realSteps.Last().OverShootTemperature = OverShootTemperature;
                        _realSteps.Last().OverShootTime = OverShootTime;
                        _realSteps.Last().PIDNumber = PIDNumber;
                        _realSteps.Last().LidTemp = LidTemp;
                    }
                    }
                }
                else {
                    // No segment was emitted, so the step stays a single ramp at the target band's
                    // cooling slope.
                    _realSteps = null;
                    base.Slope = _stepLimits.GetMaxCoolingSlope(Plateau.Temperature);
                    CalcShoot(Plateau.Temperature, PrePlateau.Temperature, Slope, true);
                }

            }
        }
        /// <summary>
        /// Rebuilds or clears the segments for a new plateau. It throws if the plateau is null and
        /// does nothing until a pre-plateau exists.
        /// </summary>
        private void CheckPlateau(Plateau newPlateau)
        {
            if (newPlateau == null)
                throw new InvalidOperationException();
            if (PrePlateau == null)
                return;
            if (newPlateau.Temperature >= PrePlateau.Temperature)
            {
                _realSteps = null;
                Slope = _stepLimits.GetMaxHeatingSlope();
                CalcShoot(newPlateau.Temperature, PrePlateau.Temperature, Slope, true);
            }
            else
            {
                _realSteps = new List<Step>();
                BuildRealStep(PrePlateau.Temperature, PrePlateau.Temperature);
                // BuildRealStep leaves the list either null or holding at least one segment; only
                // the segmented case reports the averaged slope.
                if (_realSteps != null)
                {
                    Slope = Math.Round(Math.Abs((Plateau.Temperature - PrePlateau.Temperature) / GetSlopeTime()), 2);
                }
                else
                {
                    Slope = _stepLimits.GetMaxCoolingSlope(newPlateau.Temperature);
                }
            }
        }

        /// <summary>
        /// Works like CheckPlateau, but for a new pre-plateau. If the current PrePlateau is null,
        /// it leaves an empty list, which GetDuration and GetSteps treat as the base step.
        /// </summary>
        private void CheckPrePlateau(Plateau newPrePlateau)
        {
            if (newPrePlateau == null)
                throw new InvalidOperationException();
            if (Plateau == null)
                return;
            if (Plateau.Temperature >= newPrePlateau.Temperature)
            {
                _realSteps = null;
                Slope = _stepLimits.GetMaxHeatingSlope();
                CalcShoot(Plateau.Temperature, newPrePlateau.Temperature, Slope, true);
            }
            else
            {
                _realSteps = new List<Step>();
                if (PrePlateau != null)
                {
                    BuildRealStep(PrePlateau.Temperature, PrePlateau.Temperature);
                    if (_realSteps != null)
                    {
                        Slope = Math.Round(Math.Abs((Plateau.Temperature - PrePlateau.Temperature) / GetSlopeTime()), 2);
                    }
                    else
                        Slope = _stepLimits.GetMaxCoolingSlope(Plateau.Temperature);
                }
            }
        }

        /// <summary>
        /// The method's step count is read after the segments are rebuilt, and more than 100 steps
        /// throws MaxStepsException. A StepGraphMaxStepsException from change listeners is
        /// swallowed; any other exception is rethrown.
        /// </summary>
        protected override void PrePlateau_OnValueChanged(object sender, PTEventargs e)
        {
            CheckPrePlateau(sender as Plateau);
            if (_method.TotalStepsCount > 100)
             {
                 throw new MaxStepsException("Max Step count exceeded.");
             }
            try
            {
                InvokeOnChangedEvent();
            }
            catch (Exception x) { if (!(x is StepGraphMaxStepsException)) throw;  }
            base.PrePlateau_OnValueChanged(sender, e);
        }
        protected override void Plateau_OnValueChanged(object sender, PTEventargs e)
        {
            CheckPlateau(sender as Plateau);
            InvokeOnChangedEvent();
            base.Plateau_OnValueChanged(sender, e);
        }

        internal override void FixPrePlateaus(Plateau prePlateau)
        { 
             base.FixPrePlateaus(prePlateau);
             CheckPrePlateau(prePlateau);
             InvokeOnChangedEvent();
        }


        public override double PlateauTime
        {
            get
            {
                return base.PlateauTime;
            }
            set
            {
                if (value == 0)
                    throw new ArgumentException(string.Format("Step {0}:\n{1}", Number, "Value 0 is not allowed."), "PlateauTime"); 
                var formerPlateauTime = base.PlateauTime;
                base.PlateauTime = value;
                // Only a segmented step is rebuilt here, because its final segment holds a copy of
                // the plateau time. If the method then reaches 16 hours, the backing field is
                // restored directly, the segments are rebuilt again and listeners are notified
                // before the exception is thrown.
                if (_realSteps != null)
                {
                    CheckPlateau(Plateau);
                    if (_method.MethodDuration >= TimeSpan.FromHours(16))
                    {
                        _plateauTime = formerPlateauTime;
                        CheckPlateau(Plateau);
                        InvokeOnChangedEvent();
                        throw new InvalidOperationException("max duration exceeded");
                    }
                    InvokeOnChangedEvent();
                }
            }
        }

        public override byte LidTemp
        {
            get
            {
                return base.LidTemp;
            }
            set
            {
                base.LidTemp = value;
                // Segments keep their own lid temperature, so the new value is pushed to each one.
                if (_realSteps != null)
                {
                    foreach (Step s in _realSteps)
                        s.LidTemp = value;
                }
            }
        }

        internal override TimeSpan GetDuration()
        {
            if (_realSteps == null)
                return base.GetDuration();
            if (_realSteps.Count == 0) 
                return base.GetDuration();
            TimeSpan ts = TimeSpan.Zero;
            foreach (Step s in _realSteps)
                ts += s.GetDuration();
            return ts;
        }

        /// <summary>
        /// An empty but non-null list sums to 0 here, unlike in GetDuration.
        /// </summary>
        internal override double GetSlopeTime()
        {
            if (_realSteps == null)
                return base.GetSlopeTime();
            double d = 0;
            foreach (Step s in _realSteps)
                d += s.GetSlopeTime();
            return d;
        }

        internal IEnumerable<Shape> GetStepShape()
        {      
            if (_realSteps == null)
                return base.GetStepShape();
            List<Shape> shapes = new List<Shape>();
            foreach (Step s in _realSteps)
                shapes.AddRange(s.GetStepShape());
            return shapes;
        }

        internal override int StepCount()
        {
            if (_realSteps == null)
                return 1;
            return _realSteps.Count;
        }

        /// <summary>
        /// The loop target and count are copied onto the last segment on every call, so a loop on
        /// this step is taken only after the full cooling sequence.
        /// </summary>
        internal override IEnumerable<Step> GetSteps()
        {
            if (_realSteps == null)
                return base.GetSteps();
            if (_realSteps.Count == 0)
                return base.GetSteps();
            _realSteps.Last().LoopTargetStep = this.LoopTargetStep;
            _realSteps.Last().LoopNumber = this.LoopNumber;
            return _realSteps;
        }

        /// <summary>
        /// Any failure to rebuild under the new limits, such as a plateau outside every band, sets
        /// Cancel, which makes the StepLimits setter throw.
        /// </summary>
        protected override void StepLimits_LimitsChanged(object sender, LimitsChangedEventArgs e)
        {
            try
            {
                CheckPlateau(Plateau);
            }
            catch (Exception) { e.Cancel = true; }
            base.StepLimits_LimitsChanged(sender, e);
        }
    }
}
