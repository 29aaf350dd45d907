/*
 * Checks PCR methods that PcrMethod.Build makes from a ControlPCR.Pcr description. Run reads the
 * expanded stage sequence from the tags on the chart's points. The tests check the stages and the
 * loop counts against expected strings, and the duration against a flat method holding the same
 * stages. They also check that ControlPCR refuses a value that would make the method too long and
 * keeps its former value, that a PCR survives saving and opening, and that dragging an annealing
 * point on the chart changes only that stage's temperature.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MECore;
using Xunit;

namespace MethodEditor.Tests
{
    public class PcrTests
    {
        private static ControlPCR.Pcr NewPcr(bool threeStep, byte cycles)
        {
            // With threeStep false, the initial denaturation, annealing and cooling stay null, so
            // only denaturation and elongation cycle before the final extension. Durations are in
            // seconds, matching the plateau times used for the flat method.
            return new ControlPCR.Pcr
            {
                initialDenaturation = threeStep ? 95 : (decimal?)null,
                initialDenaturationDuration = threeStep ? 120 : (decimal?)null,
                denaturation = 95,
                denaturationDuration = 15,
                annealing = threeStep ? 55 : (decimal?)null,
                annealingDuration = threeStep ? 20 : (decimal?)null,
                elongation = 72,
                elongationDuration = 30,
                finalExtension = 72,
                finalExtensionDuration = 60,
                cooling = threeStep ? 10 : (decimal?)null,
                coolingDuration = threeStep ? 20 : (decimal?)null,
                cycles = cycles
            };
        }

        /// <summary>
        /// The stage codes of the expanded run, read from the chart's mount curve.
        /// </summary>
        private static string Run(IMethodMgmt method)
        {
            // Skip(1) drops the start point. Each run then adds a ramp-end and a plateau-end
            // point, so every other point carries one run's stage tag. Two three-step cycles, for
            // example, read "ID,D,A,E,D,A,E,FE,C".
            return string.Join(",", method.ChartVSteps.Skip(1).Where((point, i) => i % 2 == 0).Select(point => point.Tag));
        }

        [Theory]
        [InlineData(true, 4, "ID", "D,A,E", "FE,C")]
        [InlineData(false, 3, "", "D,E", "FE")]
        public void PcrRunsEachStageCyclesTimes(bool threeStep, byte cycles, string before, string cycle, string after)
        {
            var core = new Core();
            var id = core.NewMethodSet();
            var pcr = core.AddMethod(id, "PCR", true);
            PcrMethod.Build(pcr, NewPcr(threeStep, cycles));

            // The empty before-part of the two-step case is dropped so the string has no leading
            // comma. Three cycles give "D,E,D,E,D,E,FE".
            var stages = new[] { before }.Concat(Enumerable.Repeat(cycle, cycles)).Concat(new[] { after }).Where(s => s != "");
            Assert.Equal(string.Join(",", stages), Run(pcr));
            Assert.Contains(Enumerable.Range(0, pcr.TotalStepsCount), i => pcr.GetStepProperties(i).LoopNumber == cycles - 2);

            // The same stages written out one by one take as long.
            var flat = core.AddMethod(id, "Flat", true);
            // Each stage code maps to its plateau temperature and hold time, as NewPcr sets them.
            var temperatures = new System.Collections.Generic.Dictionary<string, double[]>
            {
                { "ID", new[] { 95.0, 120 } }, { "D", new[] { 95.0, 15 } }, { "A", new[] { 55.0, 20 } },
                { "E", new[] { 72.0, 30 } }, { "FE", new[] { 72.0, 60 } }, { "C", new[] { 10.0, 20 } }
            };
            foreach (var stage in string.Join(",", stages).Split(','))
                flat.AddVStep(temperatures[stage][0], temperatures[stage][1], 0, 0);
            // Equal durations show that the loop costs exactly the time of the repeated stages'
            // own ramps and holds.
            Assert.Equal(flat.MethodDuration, pcr.MethodDuration);
        }

        [Fact]
        public void RefusedValueLeavesThePcrAsItWas()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddPcr();
                var method = form.Core.GetMethod(id, "PCR");
                var duration = method.MethodDuration;
                var control = Ui.Field<ControlPCR>(form, "controlPcr");
                // 16 hours of denaturation make the method too long; the control takes the refusal
                // as its answer and puts the former value back.
                var denaturationDuration = Ui.Field<NumericUpDown>(control, "numericUpDownDD");
                var former = denaturationDuration.Value;
                // Setting Value raises the control's change handling at once, on this thread.
                denaturationDuration.Value = 57600;

                Assert.Equal(former, denaturationDuration.Value);
                // The PCR stored on the method keeps its former denaturation time as well.
                Assert.Equal(former, PcrMethod.Read(method).denaturationDuration);
                // The method's duration is unchanged too.
                Assert.Equal(duration, method.MethodDuration);
            });
        }
    
        [Fact]
        public void PcrSurvivesSaveAndOpen()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddPcr();
                var pcr = form.Core.GetMethod(id, "PCR");
                // A two-step PCR is built so the null annealing can be checked after the reload.
                PcrMethod.Build(pcr, NewPcr(false, 5));
                var path = Path.GetTempFileName();
                form.SaveMethodSet(path);

                var opened = form.OpenMethodSet(path);
                File.Delete(path);
                var node = form.Tree.Nodes[opened].Nodes[FormMain.PCRS].Nodes["PCR"];
                // Selecting the PCR node loads it into ControlPCR, which GetPcr then reads back.
                form.Tree.SelectedNode = node;
                var read = Ui.Field<ControlPCR>(form, "controlPcr").GetPcr();
                Assert.Equal(5, read.cycles);
                Assert.Null(read.annealing);
                var reopened = form.Core.GetMethod(opened, "PCR");
                Assert.Equal(pcr.MethodDuration, reopened.MethodDuration);
                // The reopened PCR expands to the same stage run as before the save.
                Assert.Equal(Run(pcr), Run(reopened));
                using (var export = new FormExportMethodSet(form.Core, "Set", opened))
                {
                    export.Show();
                    Assert.Equal(new object[] { "PCR" }, Ui.Field<CheckedListBox>(export, "checkedListBoxPCR").Items.Cast<object>());
                }
            });
        }

        [Fact]
        public void DraggedPointChangesItsStagesTemperature()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddPcr();
                // Pending window messages are processed before the chart is probed by pixel.
                Application.DoEvents();
                var control = Ui.Field<ControlChart>(form, "chart");
                var chart = Ui.Field<Chart>(control, "chartMethods");

                // The pixel of an annealing point, and one at 60 °C below or above it.
                var point = (from x in Enumerable.Range(0, chart.Width / 3).Select(i => i * 3)
                             from y in Enumerable.Range(0, chart.Height / 3).Select(i => i * 3)
                             let hit = chart.HitTest(x, y)
                             where (hit.Object as DataPoint)?.CustomProperties == "StepTag=A"
                             select new { x, y }).First();
                // The pixel row whose axis value is closest to 60 °C is picked.
                var target = Enumerable.Range(0, chart.Height).OrderBy(y => Math.Abs(chart.ChartAreas[0].AxisY.PixelPositionToValue(y) - 60)).First();
                // A pixel rarely maps to exactly 60, so the expected temperature is that row's
                // value, rounded.
                var expected = Math.Round(chart.ChartAreas[0].AxisY.PixelPositionToValue(target));

                // The private mouse handlers run in order: the press at the point's own pixel,
                // then the move and the release at the target row.
                foreach (var step in new[] { "ChartMethods_MouseDown", "ChartMethods_MouseMove", "ChartMethods_MouseUp" })
                    typeof(ControlChart).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(control, new object[] { chart, new MouseEventArgs(MouseButtons.Left, 1, point.x, step.EndsWith("Down") ? point.y : target, 0) });

                var pcr = PcrMethod.Read(form.Core.GetMethod(id, "PCR"));
                Assert.Equal((decimal)expected, pcr.annealing);
                // Only the annealing stage changes; denaturation keeps 95 °C.
                Assert.Equal(95, pcr.denaturation);
            });
        }
    }
}
