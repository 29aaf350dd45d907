/*
 * Drives the WinForms main window through the Ui helper. Each test gets a shown FormMain with a
 * new method-set id and uses the form's public actions: adding methods, pre-methods and PCRs,
 * copying, saving and opening. Private controls are read by field name to check what the editor
 * grid, the status bar, the tree, the export dialog and the help panel show. Tree nodes are
 * reached through the set id and the FormMain group keys, while model objects come from form.Core
 * by set id and name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MECore;
using Xunit;

namespace MethodEditor.Tests
{
    public class FormMainTests
    {
        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Controls.Find with true also searches nested controls, and Single throws unless
            // exactly one control has the name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void SelectedMethodShowsItsStepsInTheEditorGrid()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddMethod(true);
                // The method just added is looked up under the name "Method".
                var method = form.Core.GetMethod(id, "Method");
                method.AddVStep(95, 30, 0, 0);
                method.AddVStep(60, 30, 0, 0);
                // Selecting the set node first makes the next assignment a real change of
                // selection, which loads the method into the editor with its current steps.
                form.Tree.SelectedNode = form.Tree.Nodes[id];
                form.Tree.SelectedNode = form.Tree.Nodes[id].Nodes[FormMain.METHODS].Nodes["Method"];

                var editor = Find<Panel>(form, "panelEditor").Controls.OfType<ControlEditor>().Single();
                var dgv = Ui.Field<DataGridView>(editor, "dgv");
                // The grid cells hold the plateau temperatures as boxed doubles, in step order.
                Assert.Equal(new object[] { 95.0, 60.0 }, Enumerable.Range(0, 2).Select(i => dgv[dgv.Columns["PlateauTemperature"].Index, i].Value));
                // In a method made with maxSlope true, the slope column is read-only.
                Assert.True(dgv.Columns["Slope"].ReadOnly);
                // The status bar shows the method duration formatted as hh:mm:ss.
                Assert.Equal("Duration: " + method.MethodDuration.ToString(@"hh\:mm\:ss"), Ui.Field<ToolStripStatusLabel>(form, "statusLabelDuration").Text);
            });
        }

        [Fact]
        public void StepTypedIntoTheNewRowIsAddedToTheMethod()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddMethod(true);
                var dgv = Ui.Field<DataGridView>(Find<Panel>(form, "panelEditor").Controls.OfType<ControlEditor>().Single(), "dgv");
                int row = dgv.NewRowIndex;
                // The time is typed first, then the temperature. Moving the current cell to
                // another column ends the pending edit, so the typed value reaches the row.
                foreach (var cell in new[] { Tuple.Create("PlateauTime", "30"), Tuple.Create("PlateauTemperature", "95") })
                {
                    dgv.CurrentCell = dgv[dgv.Columns[cell.Item1].Index, row];
                    dgv.BeginEdit(true);
                    dgv.EditingControl.Text = cell.Item2;
                }
                dgv.CurrentCell = dgv[dgv.Columns["GoToNumber"].Index, row];

                var method = form.Core.GetMethod(id, "Method");
                Assert.Equal(1, method.TotalStepsCount);
                Assert.Equal(95, method.GetStepProperties(0).PlateauTemperature);
                // The typed row became the method's first step, so the grid's new row moved down
                // by one.
                Assert.Equal(row + 1, dgv.NewRowIndex);

                // Only the go-to column's key filter checks what is typed there: 100 is a go-to.
                dgv.BeginEdit(true);
                var box = (TextBox)dgv.EditingControl;
                box.Text = "10";
                // The caret goes after "10", so the next key would make "100".
                box.SelectionStart = 2;
                var key = new KeyPressEventArgs('0');
                // Reflection calls the protected OnKeyPress, which raises the text box's KeyPress
                // handlers just as typing would.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { key });
                Assert.False(key.Handled);
                // The edit is cancelled so that "10" is not committed as a go-to.
                dgv.CancelEdit();
            });
        }

        [Fact]
        public void SaveAndOpenAgain()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddPreMethod();
                form.AddMethod(false);
                form.Core.GetMethod(id, "Method").AddMStep(40, 10, 1, 0, 0);
                // The copy of the selected method is named "Method copy", as the assertions after
                // opening show.
                form.CopyMethod();
                // GetTempFileName creates an empty file, which the save overwrites.
                var path = Path.GetTempFileName();
                form.SaveMethodSet(path);

                var opened = form.OpenMethodSet(path);
                var set = form.Tree.Nodes[opened];
                Assert.Equal(new[] { "Pre-method" }, set.Nodes[FormMain.PREMETHODS].Nodes.Cast<TreeNode>().Select(n => n.Name));
                Assert.Equal(new[] { "Method", "Method copy" }, set.Nodes[FormMain.METHODS].Nodes.Cast<TreeNode>().Select(n => n.Name));
                // The copy keeps its step across the save and the open.
                Assert.Equal(1, form.Core.GetMethod(opened, "Method copy").TotalStepsCount);
                File.Delete(path);
            });
        }

        [Fact]
        public void ExportDialogListsTheSetsItems()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddPreMethod();
                form.AddMethod(true);
                form.Core.GetMethod(id, "Method").AddVStep(95, 30, 0, 0);
                form.AddMethod(true);
                // The dialog reads the set with the given id from the core.
                using (var export = new FormExportMethodSet(form.Core, "Set", id))
                {
                    export.Show();
                    Assert.Equal(new object[] { "Pre-method" }, Ui.Field<CheckedListBox>(export, "checkedListBoxPreMethods").Items.Cast<object>());
                    // The method without steps is not exportable and raises the warning.
                    Assert.Equal(new object[] { "Method" }, Ui.Field<CheckedListBox>(export, "checkedListBoxMethods").Items.Cast<object>());
                    Assert.True(Ui.Field<Button>(export, "btWarningZero").Visible);
                }
            });
        }

        [Fact]
        public void SelectedPreMethodShowsItsDuration()
        {
            Ui.WithMainWindow((form, id) =>
            {
                form.AddPreMethod();
                var preMethod = form.Core.GetPreMethod(id, "Pre-method");
                // Adding a pre-method leaves its duration in the status bar, and no step editor is
                // shown for it.
                Assert.Equal("Duration: " + preMethod.PreMethodDuration.ToString(@"hh\:mm\:ss"), Ui.Field<ToolStripStatusLabel>(form, "statusLabelDuration").Text);
                Assert.Empty(Find<Panel>(form, "panelEditor").Controls);
                form.Tree.SelectedNode = form.Tree.Nodes[id];
                // Selecting the set node clears the duration label.
                Assert.Equal("", Ui.Field<ToolStripStatusLabel>(form, "statusLabelDuration").Text);
            });
        }

        [Fact]
        public void HelpShowsTheLimitsOfTheFluidQuantity()
        {
            // No main window is used here, only an STA thread for the help control.
            Ui.Run(() =>
            {
                using (var help = new ControlHelp())
                {
                    var text = Ui.Field<RichTextBox>(help, "richTextBox");
                    // The static setter changes the text box of this live ControlHelp instance.
                    ControlHelp.SetFluidQuantity(Fluid.ul10_29);
                    Assert.Contains("10 - 29", text.Text);
                    ControlHelp.SetFluidQuantity(Fluid.unspecified);
                    Assert.DoesNotContain("10 - 29", text.Text);
                    ControlHelp.Clear();
                    Assert.Equal("", text.Text);
                }
            });
        }
    }
}
