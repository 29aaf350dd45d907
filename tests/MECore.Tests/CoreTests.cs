/*
 * Tests Core's method-set API with xUnit facts. Most tests build a set with NewSet. They then
 * either round-trip it through ExportMethodSetXML, ConvertToSiLAParameterSet or the legacy export
 * back into OpenMethodSet, or check that a copy shares no steps with its source. The remaining
 * facts check that tampered files, foreign XML, clashing or invalid names and a fluid change that
 * an own slope exceeds are refused.
 */
using System;
using System.Linq;
using Xunit;

namespace MECore.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Builds a set with one pre-method and two methods. The third AddMethod argument is what
        /// MaxHeatingCoolingSlope later reports: the copy test reads false for the method created
        /// with false.
        /// </summary>
        private static string NewSet(Core core)
        {
            var id = core.NewMethodSet();
            var pre = core.AddPreMethod(id, "Warm up");
            pre.TargetBlockTemperature = 60;
            var v = core.AddMethod(id, "PCR max", true);
            v.AddVStep(95, 30, 0, 0);
            v.AddVStep(55, 20, 0, 0);
            v.AddVStep(72, 30, 0, 0);
            // The last two AddVStep arguments come back as GoToNumber 2 and LoopNumber 4 from
            // GetStepProperties(3), the fourth, zero-based step.
            v.AddVStep(95, 30, 2, 4);
            v.Creator = "Lab one";
            var m = core.AddMethod(id, "Own slopes", false);
            m.AddMStep(30, 10, 1, 0, 0);
            m.AddMStep(20, 10, 0.5, 0, 0);
            return id;
        }

        [Fact]
        public void SaveThenOpenKeepsTheMethodSet()
        {
            var core = new Core();
            var id = NewSet(core);
            // OpenMethodSet returns a new set id in the same Core, so each method is compared
            // between two live sets, looked up by the same name.
            var opened = core.OpenMethodSet(core.ExportMethodSetXML(id));

            Assert.Equal(new[] { "Warm up" }, core.GetPreMethodNames(opened));
            Assert.Equal(60, core.GetPreMethod(opened, "Warm up").TargetBlockTemperature);
            Assert.Equal(new[] { "PCR max", "Own slopes" }, core.GetMethodNames(opened));
            foreach (var name in core.GetMethodNames(id))
            {
                IMethodMgmt before = core.GetMethod(id, name), after = core.GetMethod(opened, name);
                Assert.Equal(before.MaxHeatingCoolingSlope, after.MaxHeatingCoolingSlope);
                Assert.Equal(before.TotalStepsCount, after.TotalStepsCount);
                Assert.Equal(before.MethodDuration, after.MethodDuration);
                Assert.Equal(before.Creator, after.Creator);
                Assert.Equal(before.StartLidTemperature, after.StartLidTemperature);
            }
            var loop = core.GetMethod(opened, "PCR max").GetStepProperties(3);
            Assert.Equal(2, loop.GoToNumber);
            Assert.Equal(4, loop.LoopNumber);
        }

        [Fact]
        public void ChangedFileIsRefusedByItsChecksum()
        {
            var core = new Core();
            // Changing only the creator text alters the content without updating its checksum, so
            // opening it must throw an InvalidOperationException whose message contains "Checksum
            // wrong".
            var xml = core.ExportMethodSetXML(NewSet(core)).Replace("Lab one", "Lab two");
            var ex = Assert.Throws<InvalidOperationException>(() => core.OpenMethodSet(xml));
            Assert.Contains("Checksum wrong", ex.Message);
        }

        [Fact]
        public void NotAMethodSetIsRefusedWithTheSchemaMessage()
        {
            // A document whose root is Protocol must be refused, with a message that names that
            // root element.
            var ex = Assert.Throws<InvalidOperationException>(() => new Core().OpenMethodSet("<Protocol><Step/></Protocol>"));
            Assert.Contains("Protocol", ex.Message);
        }

        [Fact]
        public void SiLAParameterSetOpensAgain()
        {
            var core = new Core();
            var id = NewSet(core);
            // The parameter set is made from the exported XML string, and OpenMethodSet accepts it
            // as well; the method duration must survive the trip.
            var parameterSet = core.ConvertToSiLAParameterSet(core.ExportMethodSetXML(id));
            Assert.StartsWith("<ParameterSet", parameterSet);
            var opened = core.OpenMethodSet(parameterSet);
            Assert.Equal(core.GetMethod(id, "PCR max").MethodDuration, core.GetMethod(opened, "PCR max").MethodDuration);
        }

        [Fact]
        public void LegacyTextHasNoExtAndNoVersion()
        {
            var core = new Core();
            var id = NewSet(core);
            // A method without steps must still appear in the legacy text. The legacy export
            // carries no Ext elements and no version attribute, while the normal export of the
            // same set does.
            core.AddMethod(id, "Empty", true);
            var legacy = core.ExportMethodSetXMLLegacy(id);
            Assert.DoesNotContain("<Ext", legacy);
            Assert.Null(System.Xml.Linq.XDocument.Parse(legacy).Root.Attribute("version"));
            Assert.Contains("methodName=\"Empty\"", legacy);
            Assert.Contains("<Ext", core.ExportMethodSetXML(id));
        }

        [Fact]
        public void CopyIsIndependentOfItsOriginal()
        {
            var core = new Core();
            var id = NewSet(core);
            var original = core.GetMethod(id, "PCR max");
            var duration = original.MethodDuration;
            var copy = core.CopyMethod(id, "PCR max", "PCR copy");

            Assert.Equal(duration, copy.MethodDuration);
            Assert.Equal(4, copy.GetStepProperties(3).LoopNumber);
            // Step 1 is AddVStep(55, 20, …), so its plateau time is 20. Changing the copy's step
            // to 60 must leave the original's duration and that 20 unchanged.
            copy.SetPlateauTime(1, 60);
            Assert.Equal(duration, original.MethodDuration);
            Assert.Equal(20, original.GetStepProperties(1).PlateauTime);
            var copyPoints = copy.ChartVSteps.Count;
            // A step added to the original must not reach the copy: the copy keeps 4 rows in its
            // binding list and its earlier chart point count.
            original.AddVStep(40, 10, 0, 0);
            Assert.Equal(4, copy.GetStepBindingList().Count);
            Assert.Equal(copyPoints, copy.ChartVSteps.Count);
            Assert.Contains("PCR copy", core.GetMethodNames(id));
        }

        [Fact]
        public void CopyAfterAPlainExportIsSavedAndOpensAgain()
        {
            var core = new Core();
            var id = NewSet(core);
            // A legacy export made before the copy must not stop the later full export from
            // opening, and the copy must keep MaxHeatingCoolingSlope false.
            core.ExportMethodSetXMLLegacy(id);
            core.CopyMethod(id, "Own slopes", "Own copy");
            var opened = core.OpenMethodSet(core.ExportMethodSetXML(id));
            Assert.False(core.GetMethod(opened, "Own copy").MaxHeatingCoolingSlope);
        }

        [Fact]
        public void FluidChangeThatAnOwnSlopeExceedsIsRefused()
        {
            var core = new Core();
            var id = core.NewMethodSet();
            var m = core.AddMethod(id, "Own slopes", false);
            m.AddMStep(95, 10, 1, 0, 0);
            m.AddMStep(60, 10, 2, 0, 0);
            // Step 1's own slope of 2 exceeds what the larger fluid amount allows. The setter
            // therefore keeps ul10_29 without throwing, and the slope stays 2.
            m.FluidQuantity = Fluid.ul75_100;
            Assert.Equal(Fluid.ul10_29, m.FluidQuantity);
            Assert.Equal(2, m.GetStepProperties(1).Slope);
            // This has no assertion; it passes as long as the export of the unchanged set opens
            // without an exception.
            core.OpenMethodSet(core.ExportMethodSetXML(id));
        }

        [Fact]
        public void DuplicateNameOrForeignCharacterIsRefused()
        {
            var core = new Core();
            var id = NewSet(core);
            // Pre-method and method names share one namespace, so "Warm up" is taken. "Run: 2"
            // differs from the accepted "Warm up" by its colon, and that is enough to refuse it.
            var ex = Assert.Throws<ArgumentException>(() => core.AddMethod(id, "Warm up", false));
            Assert.Contains("already", ex.Message);
            Assert.Throws<ArgumentException>(() => core.AddMethod(id, "Run: 2", false));
            Assert.Throws<ArgumentException>(() => core.CopyMethod(id, "PCR max", "Own slopes"));
            // The refused calls must add nothing, so the two methods from NewSet are all that
            // remain.
            Assert.Equal(2, core.GetMethodNames(id).Count());
        }
    }
}
