/*
 * Keeps a tree whose root nodes are method sets, keyed by the core's set id, each holding three
 * group nodes with one item node per pre-method, method or PCR, keyed by its name. Every add,
 * copy, delete or rename goes to the core first, and the tree is then changed to match. Selecting
 * a node drives the rest of the window: the editor panel and property grid are cleared, then
 * filled for the selected item, and the chart and status-bar duration are redrawn. PCR edits come
 * from the PCR control or from dragging chart points and are written back to the method's steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MECore;

namespace MethodEditor
{
    /// <summary>
    /// The main window: the tree of open method sets, the step editor or PCR control of the
    /// selected item, its chart, its limits help and its metadata.
    /// </summary>
    internal partial class FormMain : Form
    {
        /// <summary>
        /// Keys of the three group nodes under each set node; SelectedGroup compares an item's
        /// parent Name with them, so they must match what AddMethodSetNode creates.
        /// </summary>
        internal const string PREMETHODS = "PreMethods";
        internal const string METHODS = "Methods";
        internal const string PCRS = "PCRs";

        private readonly Core core = new Core();
        /// <summary>
        /// One step editor per set id, created on first use and reused for every later method of
        /// that set; expert editors are cached the same way in their own dictionary.
        /// </summary>
        private readonly Dictionary<string, ControlEditor> editors = new Dictionary<string, ControlEditor>();
        private readonly Dictionary<string, ControlExpertEditor> expertEditors = new Dictionary<string, ControlExpertEditor>();
        private readonly ControlChart chart;
        private readonly ControlPCR controlPcr = new ControlPCR { Dock = DockStyle.Fill };
        private int methodSetCounter;
        /// <summary>
        /// The column layout chosen in the View menu, applied each time a non-expert editor is
        /// shown; it starts as the normal view.
        /// </summary>
        private Action<ControlEditor> columnsView = editor => editor.NormalView();

        public FormMain()
        {
            InitializeComponent();
            // Built here rather than in a field initializer because it takes the form's Icon,
            // which an initializer can't reference.
            chart = new ControlChart(Icon) { Dock = DockStyle.Fill };
            chart.EnterFullscreen += (sender, e) => { };
            // The chart goes back into the right panel; bringing it to the front makes it dock
            // last, so its Fill takes the space left beside the right-docked help.
            chart.ExitFullscreen += (sender, e) =>
            {
                splitContainerRight.Panel2.Controls.Add(chart);
                chart.BringToFront();
            };
            chart.DurationChanged += (sender, e) => ShowDuration();
            chart.DataPointMoved += Chart_DataPointMoved;
            controlPcr.ValuesChanged += ControlPcr_ValuesChanged;
            splitContainerRight.Panel2.Controls.Add(chart);
            // Added after the chart, so it sits behind it in z-order and is docked first along the
            // right edge, leaving the rest to the chart.
            splitContainerRight.Panel2.Controls.Add(new ControlHelp { Dock = DockStyle.Right, Width = 225 });
            // Sets the four series menu checks from what the chart currently shows.
            ReadMethodSeries();
        }

        internal Core Core
        {
            get { return core; }
        }

        internal TreeView Tree
        {
            get { return treeMethodSet; }
        }

        /// <summary>
        /// The id of the set the selected node belongs to; null when nothing is selected.
        /// </summary>
        internal string SelectedMethodSet
        {
            get
            {
                // Climbs to the root, whose Name is the core's set id, so any node of a set, at
                // any level, gives that set.
                var node = treeMethodSet.SelectedNode;
                while (node?.Parent != null)
                    node = node.Parent;
                return node?.Name;
            }
        }

        private string SelectedGroup
        {
            // Only item nodes are at level 2; a set node or group node gives null, so callers use
            // null to mean no item is selected.
            get { return treeMethodSet.SelectedNode?.Level == 2 ? treeMethodSet.SelectedNode.Parent.Name : null; }
        }

        /// <summary>
        /// The selected method or PCR.
        /// </summary>
        private IMethodMgmt SelectedMethod
        {
            // Needs a selected item node whose Name is a method name in the selected set; callers
            // only use it when the group is Methods or PCRs.
            get { return core.GetMethod(SelectedMethodSet, treeMethodSet.SelectedNode.Name); }
        }

        #region method sets

        internal string NewMethodSet()
        {
            var id = core.NewMethodSet();
            // The prefix increment numbers new sets from 1: "Method set 1", then "Method set 2".
            // Opened sets don't use up numbers, and the counter is never reset.
            AddMethodSetNode(id, "Method set " + ++methodSetCounter);
            return id;
        }

        /// <summary>
        /// Opens a method-set or SiLA parameter-set file; a refused file shows the core's message
        /// and changes nothing.
        /// </summary>
        internal string OpenMethodSet(string path)
        {
            string id;
            try
            {
                // Any failure, from reading the file or from the core refusing its content, lands
                // in the catch below, before a node is added.
                id = core.OpenMethodSet(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Open Method Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            // The tree label is the file name without its extension, so a path ending in run.xml
            // shows as "run".
            AddMethodSetNode(id, Path.GetFileNameWithoutExtension(path));
            return id;
        }

        /// <summary>
        /// Saves the selected set; a file that can't be written shows the error and changes
        /// nothing.
        /// </summary>
        internal void SaveMethodSet(string path)
        {
            try
            {
                File.WriteAllText(path, core.ExportMethodSetXML(SelectedMethodSet));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Save Method Set Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AddMethodSetNode(string id, string text)
        {
            // The set node is keyed by the core's id, which is what SelectedMethodSet later
            // returns.
            var setNode = treeMethodSet.Nodes.Add(id, text);
            var preMethods = setNode.Nodes.Add(PREMETHODS, "Pre-methods");
            var methods = setNode.Nodes.Add(METHODS, "Methods");
            var pcrs = setNode.Nodes.Add(PCRS, "PCRs");
            foreach (var name in core.GetPreMethodNames(id))
                preMethods.Nodes.Add(name, name);
            foreach (var name in core.GetMethodNames(id))
                (PcrMethod.IsPcr(core.GetMethod(id, name)) ? pcrs : methods).Nodes.Add(name, name);
            setNode.ExpandAll();
            // Selecting the set node raises AfterSelect, which clears the editor and hides the
            // charts.
            treeMethodSet.SelectedNode = setNode;
        }

        #endregion

        #region items

        private string UniqueName(string id, string baseName)
        {
            // Methods and pre-methods share one name space, so a name is only taken if neither
            // list has it.
            var names = core.GetMethodNames(id).Concat(core.GetPreMethodNames(id)).ToList();
            var name = baseName;
            // Numbering starts at 2: with "Method" and "Method 2" present, "Method 3" is returned.
            for (int i = 2; names.Contains(name); i++)
                name = baseName + " " + i;
            return name;
        }

        private void AddItemNode(string group, string name)
        {
            // The group node is found by key under the selected set, so a set must be selected.
            var groupNode = treeMethodSet.Nodes[SelectedMethodSet].Nodes[group];
            var node = groupNode.Nodes.Add(name, name);
            groupNode.Expand();
            // Selecting the new node raises AfterSelect, which fetches the item from the core;
            // callers therefore add it to the core first.
            treeMethodSet.SelectedNode = node;
        }

        internal void AddPreMethod()
        {
            if (SelectedMethodSet == null)
                return;
            var name = UniqueName(SelectedMethodSet, "Pre-method");
            core.AddPreMethod(SelectedMethodSet, name);
            AddItemNode(PREMETHODS, name);
        }

        internal void AddMethod(bool maxSlope)
        {
            if (SelectedMethodSet == null)
                return;
            var name = UniqueName(SelectedMethodSet, "Method");
            core.AddMethod(SelectedMethodSet, name, maxSlope);
            AddItemNode(METHODS, name);
        }

        /// <summary>
        /// Adds a PCR made from the PCR control's default values.
        /// </summary>
        internal void AddPcr()
        {
            if (SelectedMethodSet == null)
                return;
            var name = UniqueName(SelectedMethodSet, "PCR");
            // Built with max slopes; Build also stores the PCR values in the method's extension,
            // which is what makes IsPcr recognise it later.
            PcrMethod.Build(core.AddMethod(SelectedMethodSet, name, true), controlPcr.GetDefaultPcr());
            AddItemNode(PCRS, name);
        }

        internal void CopyMethod()
        {
            var group = SelectedGroup;
            // Only methods and PCRs can be copied; a pre-method, group or set node does nothing.
            if (group != METHODS && group != PCRS)
                return;
            var name = treeMethodSet.SelectedNode.Name;
            // The copy goes into the same group; for an item named "Run" the copy is "Run copy",
            // then "Run copy 2".
            var newName = UniqueName(SelectedMethodSet, name + " copy");
            core.CopyMethod(SelectedMethodSet, name, newName);
            AddItemNode(group, newName);
        }

        internal void DeleteItem()
        {
            var group = SelectedGroup;
            if (group == null)
                return;
            var node = treeMethodSet.SelectedNode;
            // Selection moves to the group node first, so AfterSelect clears the editor while the
            // item still exists; SelectedMethodSet stays valid because the group shares the item's
            // root.
            treeMethodSet.SelectedNode = node.Parent;
            if (group == PREMETHODS)
                core.DeletePreMethod(SelectedMethodSet, node.Name);
            else
                core.DeleteMethod(SelectedMethodSet, node.Name);
            node.Remove();
        }

        #endregion

        #region selection

        private void TreeMethodSet_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The panel holds one editor at a time; removed editors stay in the caches for reuse.
            panelEditor.Controls.Clear();
            propertyGrid.SelectedObject = null;
            var group = SelectedGroup;
            if (group == PREMETHODS)
                ShowPreMethod(core.GetPreMethod(SelectedMethodSet, e.Node.Name));
            else if (group == METHODS || group == PCRS)
                ShowMethod(SelectedMethod, group == PCRS);
            else
            {
                chart.HideCharts();
                ControlHelp.Clear();
                // With no item selected, ShowDuration blanks the status text.
                ShowDuration();
            }
        }

        private void ShowPreMethod(IPreMethodMgmt preMethod)
        {
            propertyGrid.SelectedObject = new PreMethodProperties(core, SelectedMethodSet, preMethod);
            ControlHelp.Clear();
            // A pre-method's chart is built only from its mount and lid curves.
            chart.InitializePreMethod(preMethod.ChartMount, preMethod.ChartMount2, preMethod.ChartLid, preMethod.ChartLid2);
            chart.ShowPreMethodChart();
            ShowDuration();
        }

        /// <summary>
        /// A method is edited in the step editor. A PCR is edited in the PCR control; its chart has
        /// no annotations, and the points of its mount curve can be dragged. A PCR read from a file
        /// gets its stage tags back.
        /// </summary>
        private void ShowMethod(IMethodMgmt method, bool pcr)
        {
            propertyGrid.SelectedObject = new MethodProperties(core, SelectedMethodSet, method);
            if (pcr)
            {
                var values = PcrMethod.Read(method);
                // Only the second step's tag is checked; with at most one step nothing is rebuilt.
                if (method.ChartVSteps.Count > 1 && method.ChartVSteps[1].Tag == null)
                    PcrMethod.Build(method, values);
                controlPcr.SetPcr(values);
                panelEditor.Controls.Add(controlPcr);
            }
            else
                ShowEditor(method);
            ShowMethodChart(method, pcr);
            ControlHelp.SetFluidQuantity(method.FluidQuantity);
            ShowDuration();
        }

        private void ShowMethodChart(IMethodMgmt method, bool pcr)
        {
            // The same post curve from ChartMethodPost is passed for the V, R and OSR step series.
            chart.InitializeMethod(method.ChartVSteps, method.ChartMethodPost, method.ChartRSteps, method.ChartMethodPost,
                method.ChartOSRSteps, method.ChartMethodPost, method.ChartLid, method.ChartLidPost, !pcr, pcr);
            chart.ShowMethodChart();
        }

        /// <summary>
        /// Rebuilds the selected PCR from the PCR control; a value the core refuses leaves the
        /// method as it was and is answered false.
        /// </summary>
        private bool ControlPcr_ValuesChanged(object sender, EventArgs e)
        {
            // Answered true when the selected item is not a PCR, so there is nothing to rebuild.
            if (SelectedGroup != PCRS)
                return true;
            var method = SelectedMethod;
            // Read before Build because Build clears the steps first; if it throws partway,
            // rebuilding from these values restores the method.
            var former = PcrMethod.Read(method);
            try
            {
                PcrMethod.Build(method, controlPcr.GetPcr());
                return true;
            }
            catch (Exception)
            {
                PcrMethod.Build(method, former);
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the status bar always shows the duration of
                // the method as it now stands.
                ShowDuration();
            }
        }

        /// <summary>
        /// A dragged point of a PCR's chart sets the temperature of its stage.
        /// </summary>
        private void Chart_DataPointMoved(object sender, DataPointMovedEventArgs e)
        {
            // The tag is a comma-separated list of key=value pairs; from "StepTag = A, X=1" the
            // stage is "A". A null tag, or one without a StepTag pair, gives null.
            var stage = (e.Tag ?? "").Split(',').Select(p => p.Split('='))
                .Where(p => p.Length == 2 && p[0].Trim() == "StepTag").Select(p => p[1].Trim()).FirstOrDefault();
            if (SelectedGroup != PCRS || stage == null)
                return;
            controlPcr.ChangeTemperature(stage, e.YValue);
            // The chart is redrawn from the method's current steps.
            ShowMethodChart(SelectedMethod, true);
        }

        /// <summary>
        /// Shows the set's step editor, or its read-only expert editor for an expert-mode method,
        /// bound to the selected method. The grid is bound once it stands in the window.
        /// </summary>
        private void ShowEditor(IMethodMgmt method)
        {
            ControlEditor editor;
            // Expert editors are cached per set separately from normal ones, so a set can hold one
            // of each.
            if (method.EditorMode == Mode.expert)
            {
                ControlExpertEditor expertEditor;
                if (!expertEditors.TryGetValue(SelectedMethodSet, out expertEditor))
                    expertEditors[SelectedMethodSet] = expertEditor = new ControlExpertEditor(core, treeMethodSet, SelectedMethodSet) { Dock = DockStyle.Fill };
                editor = expertEditor;
            }
            else if (!editors.TryGetValue(SelectedMethodSet, out editor))
                editors[SelectedMethodSet] = editor = new ControlEditor(core, treeMethodSet, SelectedMethodSet) { Dock = DockStyle.Fill };

            // UpdateDataSource does nothing before the first InitDGV, and InitDGV nothing after
            // it, so the grid is bound once and rebound on every later selection.
            panelEditor.Controls.Add(editor);
            editor.UpdateDataSource();
            editor.InitDGV();

            // Expert-mode methods always get the expert view, whatever layout the View menu chose.
            if (method.EditorMode == Mode.expert)
                editor.ExpertView();
            else
            {
                columnsView(editor);
                // The slope columns follow the method's own max-slope flag.
                if (method.MaxHeatingCoolingSlope)
                    editor.MaxSlope();
                else
                    editor.NormalSlope();
            }
        }

        private void ShowDuration()
        {
            var group = SelectedGroup;
            TimeSpan? duration = null;
            if (group == PREMETHODS)
                duration = core.GetPreMethod(SelectedMethodSet, treeMethodSet.SelectedNode.Name)?.PreMethodDuration;
            else if (group != null)
                duration = SelectedMethod?.MethodDuration;
            // The hh field shows only the Hours component, 0 to 23; whole days are not shown.
            statusLabelDuration.Text = duration.HasValue ? "Duration: " + duration.Value.ToString(@"hh\:mm\:ss") : "";
        }

        private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            var node = treeMethodSet.SelectedNode;
            // The name is read back from the item after the grid's edit, so it is whatever the
            // core's rename left.
            var name = (propertyGrid.SelectedObject as MethodProperties)?.Name ?? (propertyGrid.SelectedObject as PreMethodProperties)?.Name;
            if (node != null && name != null && node.Name != name)
            {
                // The node key must follow the rename, because later lookups go by node Name.
                node.Name = name;
                node.Text = name;
            }
            if (propertyGrid.SelectedObject is MethodProperties)
                ControlHelp.SetFluidQuantity(((MethodProperties)propertyGrid.SelectedObject).FluidQuantity);
            // Fluid, variant and start temperature change the steps' slopes.
            (CurrentEditor as ControlEditor)?.UpdateDataSource();
            ShowDuration();
        }

        #endregion

        #region view

        private Control CurrentEditor
        {
            // AfterSelect clears the panel before adding, so index 0 is the one control shown, if
            // any.
            get { return panelEditor.Controls.Count > 0 ? panelEditor.Controls[0] : null; }
        }

        private void ReadMethodSeries()
        {
            bool lid, mount, target, real;
            // Checks are reread from the chart, so they show what the chart applied.
            chart.GetMethodSeries(out lid, out mount, out target, out real);
            menuItemLid.Checked = lid;
            menuItemMount.Checked = mount;
            menuItemTarget.Checked = target;
            menuItemReal.Checked = real;
        }

        private void MenuItemSeries_Click(object sender, EventArgs e)
        {
            var item = (ToolStripMenuItem)sender;
            // One handler serves all four series items; only the clicked one is toggled, then all
            // four states are pushed to the chart.
            item.Checked = !item.Checked;
            chart.SetMethodSeries(menuItemLid.Checked, menuItemMount.Checked, menuItemTarget.Checked, menuItemReal.Checked);
            ReadMethodSeries();
        }

        private void MenuItemLegend_Click(object sender, EventArgs e)
        {
            menuItemLegend.Checked = !menuItemLegend.Checked;
            if (menuItemLegend.Checked)
                chart.ShowMethodLegend();
            else
                chart.HideMethodLegend();
        }

        private void MenuItemColumns_Click(object sender, EventArgs e)
        {
            // Any sender other than the normal and advanced items selects the expert layout.
            if (sender == menuItemNormalView)
                columnsView = editor => editor.NormalView();
            else if (sender == menuItemAdvancedView)
                columnsView = editor => editor.AdvancedView();
            else
                columnsView = editor => editor.ExpertView();
            var current = CurrentEditor as ControlEditor;
            // The new layout is applied at once only to a shown non-expert editor; other editors
            // get it when next shown.
            if (current != null && !(current is ControlExpertEditor))
                columnsView(current);
        }

        #endregion

        #region menu

        private void MenuItemNew_Click(object sender, EventArgs e)
        {
            NewMethodSet();
        }

        private void MenuItemOpen_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Method sets (*.xml)|*.xml|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenMethodSet(dialog.FileName);
            }
        }

        private void MenuItemSave_Click(object sender, EventArgs e)
        {
            if (SelectedMethodSet == null)
                return;
            // The suggested file name is the set's tree label.
            using (var dialog = new SaveFileDialog { Filter = "Method sets (*.xml)|*.xml", FileName = treeMethodSet.Nodes[SelectedMethodSet].Text + ".xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveMethodSet(dialog.FileName);
            }
        }

        private void MenuItemExport_Click(object sender, EventArgs e)
        {
            if (SelectedMethodSet == null)
                return;
            using (var form = new FormExportMethodSet(core, treeMethodSet.Nodes[SelectedMethodSet].Text, SelectedMethodSet))
                form.ShowDialog(this);
        }

        private void MenuItemEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Menu and context-menu items share this handler, so both paths run the same
                // action.
                if (sender == menuItemAddPreMethod || sender == contextItemAddPreMethod)
                    AddPreMethod();
                else if (sender == menuItemAddMaxSlope || sender == contextItemAddMaxSlope)
                    AddMethod(true);
                else if (sender == menuItemAddOwnSlope || sender == contextItemAddOwnSlope)
                    AddMethod(false);
                else if (sender == menuItemAddPcr || sender == contextItemAddPcr)
                    AddPcr();
                else if (sender == menuItemCopy || sender == contextItemCopy)
                    CopyMethod();
                else if (sender == menuItemDelete || sender == contextItemDelete)
                    DeleteItem();
            }
            catch (Exception ex)
            {
                // The add and copy actions call the core before changing the tree, so a core
                // exception leaves no new node.
                MessageBox.Show(this, ex.Message, "Edit Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void MenuItemExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void TreeMethodSet_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right click selects the node first, so context-menu actions act on the clicked
            // node, not the previous selection.
            if (e.Button == MouseButtons.Right)
                treeMethodSet.SelectedNode = e.Node;
        }

        #endregion
    }
}
