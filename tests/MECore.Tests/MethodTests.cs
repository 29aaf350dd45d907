/*
 * Exercises the MECore method model and its pre-method. Each test builds a 96-well method with
 * NewMethod, adds, inserts or removes steps, then checks the step list, the derived MethodDuration
 * and the chart point lists. The tests cover the heating overshoot, the split of cooling V-steps
 * into temperature bands, go-to loops, and rejected values that must leave the method unchanged.
 * They also check pre-method durations and curves, and that edits made on binding-list rows reach
 * the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MECore.Limit;
using MECore.Methods;
using Xunit;

namespace MECore.Tests
{
    public class MethodTests
    {
        /// <summary>
        /// A method as the core makes one: 96 well, 10-29 µl, start block 25 °C, lid 105 °C.
        /// </summary>
        internal static Method NewMethod(bool maxSlope)
        {
            // The maxSlope flag passed here matters later: a method made with false refuses
            // AddVStep with InvalidOperationException, as MStepsKeepTheirOwnSlopes shows.
            var method = new Method(new Limits(Variant.v96, Fluid.ul10_29, 99, 4, 115, 30),
                new List<PID> { PID.GetDefaultPID(Variant.v96, 1) }, maxSlope);
            method.Name = "Test";
            method.Variant = Variant.v96;
            method.FluidQuantity = Fluid.ul10_29;
            // The first step ramps from this start temperature, so a first plateau of 95 °C means
            // a 70 K ramp.
            method.StartBlockTemperature = 25;
            method.StartLidTemperature = 105;
            return method;
        }

        [Fact]
        public void VStepsAppendInsertAndRemoveWithDurationAndCharts()
        {
            var method = NewMethod(true);
            method.AddVStep(95, 30, 0, 0);
            // A refused go-to takes the new step out again.
            Assert.Throws<LoopException>(() => method.AddVStep(95, 10, 3, 1));
            Assert.Single(method.Steps);
            // 25 -> 95 at the 96 well's max heating slope 4.4 K/s, then its overshoot, then 30 s.
            var first = method.MethodDuration.TotalSeconds;
            // Only a lower bound is checked, 70 / 4.4 + 30 ≈ 45.9 s, because the overshoot adds
            // time that this test does not compute.
            Assert.True(first > 70 / 4.4 + 30);
            // One step gives three chart points: the start, the end of the ramp at the plateau,
            // and the end of the plateau. Each further run adds two points, so three steps give 7
            // and two give 5.
            Assert.Equal(3, method.ChartVSteps.Count);
            Assert.Equal(95, method.ChartVSteps[1].Yvalue);

            method.AddVStep(99, 10, 0, 0);
            // The step is inserted at index 1, ahead of the 99 °C step, so the plateaus read 95,
            // 97, 99.
            method.InsertVStep(1, 97, 20, 0, 0);
            Assert.Equal(new[] { 95.0, 97.0, 99.0 }, method.Steps.Select(s => s.PlateauTemperature));
            Assert.Equal(7, method.ChartVSteps.Count);
            // The lid curve ends with the method.
            Assert.Equal(method.MethodDuration.TotalSeconds, method.ChartLid.Last().Xvalue, 2);

            method.RemoveStep(1);
            Assert.Equal(new[] { 95.0, 99.0 }, method.Steps.Select(s => s.PlateauTemperature));
            Assert.Equal(5, method.ChartVSteps.Count);
            method.RemoveStep(1);
            // After both added steps are removed, the duration matches the one-step value to 6
            // digits, so removal recomputes the remaining ramps rather than keeping old ones.
            Assert.Equal(first, method.MethodDuration.TotalSeconds, 6);
        }

        [Fact]
        public void MStepsKeepTheirOwnSlopes()
        {
            var method = NewMethod(false);
            method.AddMStep(30, 10, 1, 0, 0);
            method.AddMStep(20, 10, 0.5, 0, 0);
            method.InsertMStep(1, 34, 10, 2, 0, 0);
            // Each M-step keeps the slope it was given, also after another step is inserted in
            // front of it.
            Assert.Equal(new[] { 1.0, 2.0, 0.5 }, method.Steps.Select(s => s.Slope));
            // 5 K at 1 K/s, 4 K at 2 K/s, 14 K at 0.5 K/s, and three holds of 10 s; no overshoot.
            Assert.Equal(5 + 2 + 28 + 30, method.MethodDuration.TotalSeconds, 2);
            Assert.Equal(7, method.ChartVSteps.Count);
            // Removing the 34 °C step makes the 20 °C step ramp from 30 °C instead.
            method.RemoveStep(1);
            Assert.Equal(new[] { 30.0, 20.0 }, method.Steps.Select(s => s.PlateauTemperature));
            Assert.Throws<InvalidOperationException>(() => method.AddVStep(50, 10, 0, 0));
        }

        [Fact]
        public void GoToAndLoopRepeatStepsInTheDuration()
        {
            var method = NewMethod(false);
            method.AddMStep(30, 10, 1, 0, 0);
            method.AddMStep(35, 10, 1, 0, 0);
            method.AddMStep(30, 10, 0.5, 2, 2);
            // 1,2,3,2,3,2,3: step 1 takes 15 s, steps 2 and 3 take 15 s and 20 s and run three times.
            Assert.Equal(15 + 3 * 35, method.MethodDuration.TotalSeconds, 2);
            // The go-to number is 1-based: 2 names the second step.
            Assert.Equal(2, method.Steps[2].GoToNumber);
            // The chart expands the loop: seven runs give 1 + 2·7 = 15 points.
            Assert.Equal(1 + 2 * 7, method.ChartVSteps.Count);
        }

        [Fact]
        public void HeatingMStepGetsItsOvershoot()
        {
            var method = NewMethod(false);
            method.AddMStep(95, 30, 2, 0, 0);
            var step = method.Steps[0];
            // 70 K, 10-29 µl: area 5.1144 ln 60 - 6.6037, a triangle rising at 2 and falling at 2.2.
            var area = 5.1144 * Math.Log(60) - 6.6037;
            // A triangle rising at s1 and falling at s2 to a peak p has area p²/2 · (1/s1 + 1/s2),
            // which gives p = sqrt(2A / (1/s1 + 1/s2)).
            var peak = Math.Sqrt(2 * area / (1 / 2.0 + 1 / 2.2));
            // The stored overshoot temperature is rounded to one decimal.
            Assert.Equal(Math.Round(peak, 1), step.OverShootTemperature);
            Assert.Equal(2.2, step.OverShootSlope2);
            // The ramp takes 70 / 2 = 35 s, the climb to the peak and the fall back take p/2 and
            // p/2.2, and the hold takes 30 s.
            Assert.Equal(70 / 2.0 + peak / 2 + peak / 2.2 + 30, method.MethodDuration.TotalSeconds, 2);
        }

        [Fact]
        public void CoolingVStepIsSplitByTemperatureBand()
        {
            var method = NewMethod(true);
            method.AddVStep(95, 10, 0, 0);
            method.AddVStep(30, 10, 0, 0);
            // 95 -> 60 at 2.2 K/s, 60 -> 40 at 1.4 K/s, 40 -> 30 at 0.8 K/s.
            Assert.Equal(4, method.Steps.Count);
            Assert.Equal(new[] { 2.2, 1.4, 0.8 }, method.Steps.Skip(1).Select(s => s.Slope));
            // The 95 -> 30 step counts as three sub-steps, so Number runs 1 to 4.
            Assert.Equal(new[] { 1, 2, 3, 4 }, method.Steps.Select(s => (int)s.Number));
            // The editor's rows number each step by its first run.
            Assert.Equal(new byte?[] { 1, 2 }, method.GetStepBindingList().Select(r => r.Number));

            // A final part under a second is taken into the one sub-step, which ends at the target.
            method.AddVStep(63, 10, 0, 0);
            method.AddVStep(59, 0.1, 0, 0);
            // 63 -> 60 at 2.2 K/s takes 1.36 s, and 60 -> 59 at 1.4 K/s would take 0.71 s. That
            // short part merges into one sub-step of 4 K at 2.2 K/s, or 1.82 s, plus the 0.1 s
            // hold.
            Assert.Equal(59, method.Steps.Last().PlateauTemperature);
            Assert.Equal(0.1, method.Steps.Last().PlateauTime);
            Assert.Equal(4 / 2.2 + 0.1, method.Steps.Last().GetDuration().TotalSeconds, 2);
        }

        [Fact]
        public void RejectedValuesLeaveTheMethodAsItWas()
        {
            var method = NewMethod(false);
            method.AddMStep(40, 10, 1, 0, 0);
            method.AddMStep(60, 10, 1, 0, 0);
            var duration = method.MethodDuration;

            // Each rejected setter throws its own exception type. The assertions after these calls
            // check that no value, no step count and no derived duration changed.
            Assert.Throws<SlopeException>(() => method.SetSlope(1, 9));
            Assert.Throws<TemperatureException>(() => method.SetPlateauTemperature(1, 120));
            Assert.Throws<LoopException>(() => method.SetLoop(1, 1, 3));
            // The refused add leaves no third step behind.
            Assert.Throws<TemperatureException>(() => method.AddMStep(2, 10, 1, 0, 0));

            Assert.Equal(2, method.TotalStepsCount);
            Assert.Equal(1, method.Steps[1].Slope);
            Assert.Equal(60, method.Steps[1].PlateauTemperature);
            Assert.Equal(0, method.Steps[1].GoToNumber);
            Assert.Equal(duration, method.MethodDuration);
        }

        [Fact]
        public void PreMethodDurationAndCurves()
        {
            Assert.Equal(TimeSpan.FromSeconds(90), PreMethod.CalcPreMethodDuration(30));
            var preMethod = new PreMethod(95, 105, Variant.v96, new PlateauLimits(99, 4), new LidLimits(115, 30));
            var seconds = preMethod.PreMethodDuration.TotalSeconds;
            // The expected value is rounded up to whole seconds before 52 s are added, and it
            // depends on the second constructor argument, 105.
            Assert.Equal(Math.Ceiling(-1.5152 * (2.2361 * Math.Sqrt(30485 - 264 * 105) - 355)) + 52, seconds);
            // The block ramps from 15 °C at 0.3 K/s; the lid rises one degree a point from 43 °C.
            Assert.Equal(95, preMethod.ChartMount.Last().Yvalue);
            Assert.Equal(seconds, preMethod.ChartMount.Last().Xvalue);
            // The lid points from 43 to 105 °C inclusive number 63, plus one more point.
            Assert.Equal(1 + (105 - 43 + 1), preMethod.ChartLid.Count);
            Assert.Equal(105, preMethod.ChartLid2[0].Yvalue);
            // Both the setter and the constructor apply the plateau limits, so 100 °C is refused
            // either way.
            Assert.Throws<TemperatureException>(() => preMethod.TargetBlockTemperature = 100);
            Assert.Throws<TemperatureException>(() => new PreMethod(100, 105, Variant.v96, new PlateauLimits(99, 4), new LidLimits(115, 30)));
        }

        [Fact]
        public void CommittedBindingStepEditChangesTheMethod()
        {
            var method = NewMethod(false);
            method.AddMStep(40, 10, 1, 0, 0);
            method.AddMStep(60, 10, 1, 0, 0);
            var rows = method.GetStepBindingList();
            // Rows taken from a method count as committed, while a new BindingStep does not.
            Assert.True(rows[0].IsCommit());
            Assert.False(new BindingStep().IsCommit());

            rows[0].PlateauTemperature = 50;
            Assert.Equal(50, method.Steps[0].PlateauTemperature);
            // The next step now ramps from 50 °C, as in a method made so.
            var expected = NewMethod(false);
            expected.AddMStep(50, 10, 1, 0, 0);
            expected.AddMStep(60, 10, 1, 0, 0);
            // Comparing with a method built at 50 °C shows that the next step's ramp, 50 -> 60,
            // was recomputed after the row edit.
            Assert.Equal(expected.MethodDuration, method.MethodDuration);
            // Point 2 is the end of the first plateau, which now sits at 50 °C.
            Assert.Equal(50, method.ChartVSteps[2].Yvalue);

            // A refused row edit throws and leaves the step's temperature as it was.
            Assert.Throws<TemperatureException>(() => rows[1].PlateauTemperature = 100);
            Assert.Equal(60, method.Steps[1].PlateauTemperature);
        }
    }
}
