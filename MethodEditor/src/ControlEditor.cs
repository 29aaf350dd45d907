/*
 * Shows the steps of the method selected in a tree view in an editable grid and writes the user's
 * row edits back to that method. InitDGV must run once before the other members do anything
 * useful: it binds the grid to the method's step list, configures the generated columns, adds an
 * unbound PID combo column and a row-header context menu, and wires the grid events. When the user
 * leaves a dirty, uncommitted row, Dgv_RowLeave parses the row and either appends or inserts a
 * step in the model. It then rebinds both binding sources to the lists the model returns, and on
 * failure it shows a message and reloads from the model. Key presses in text cells are checked
 * against a per-column pattern, and a rejected key flashes the cell's text box red from a worker
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MECore;
using MECore.Utility;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;

namespace MethodEditor
{
    internal partial class ControlEditor : UserControl
    {
        /// <summary>
        /// Binds the grid to the step list of the selected method. It is null until InitDGV runs,
        /// which is what UpdateDataSource and ClearDataSource test for.
        /// </summary>
        protected BindingSource bsStep;
        /// <summary>
        /// Feeds the items of the "Pids" combo column and is re-pointed at the model's PID list
        /// whenever bsStep is rebound after a change.
        /// </summary>
        protected BindingSource bsPID;

        /// <summary>
        /// The selected node's Name is the method key passed to core.GetMethod. Row handlers do
        /// nothing while a node at level 0 or 1 is selected.
        /// </summary>
        protected TreeView treeMethodSet;
        /// <summary>
        /// Source of the IMethodMgmt that every handler looks up again from METHODSET_ID and the
        /// selected node.
        /// </summary>
        protected Core core;
        /// <summary>
        /// Shown when a row header is right-clicked. Its two items are found again by their Names
        /// "Insert" and "Delete" in DgvLeftContext_ItemClicked.
        /// </summary>
        protected ContextMenuStrip dgvLeftContext;
        /// <summary>
        /// Fixed at construction and passed with the node name to each core.GetMethod call.
        /// </summary>
        protected readonly string METHODSET_ID;
        /// <summary>
        /// Set at the end of InitDGV so that later calls return at once and do not add a second
        /// combo column or attach duplicate handlers.
        /// </summary>
        private bool isDGVInit;
        /// <summary>
        /// Holds the filter currently attached to the editing text box, so
        /// Dgv_EditingControlShowing can detach that exact delegate before attaching the next one.
        /// </summary>
        private KeyPressEventHandler keyPressFilter;
        /// <summary>
        /// Row index that Dgv_RowValidating skips. It is -1 except during the few statements in
        /// DgvLeftContext_ItemClicked that insert and focus a blank step.
        /// </summary>
        private int _insertRowIndex = -1;
        /// <summary>
        /// Set while FlashInternal runs, so that rejected keys arriving during a flash start no
        /// overlapping flash.
        /// </summary>
        private bool _isFlashing = false;

        /// <summary>
        /// Names of the columns generated from the bound step items. The Columns[...] lookups below
        /// depend on these names matching the bound item's property names.
        /// </summary>
        protected const string NO = "Number";
        protected const string SLOPE = "Slope";
        protected const string PTEMP = "PlateauTemperature";
        protected const string PTIME = "PlateauTime";
        protected const string OVSLOPE1 = "OverShootSlope1";
        protected const string OVTEMP = "OverShootTemperature";
        protected const string OVTIME = "OverShootTime";
        protected const string OVSLOPE2 = "OverShootSlope2";
        protected const string GOTO = "GoToNumber";
        protected const string LOOP = "LoopNumber";
        protected const string PID = "PIDNumber";
        protected const string LID = "LidTemp";
        /// <summary>
        /// Raised once, at the end of the first InitDGV call, with null event args.
        /// </summary>
        internal event EventHandler InitFinished;

        /// <summary>
        /// Taken with Monitor.TryEnter in FlashInternal, so at most one flash thread changes a text
        /// box colour at a time.
        /// </summary>
        private object _lockBackColor = new object();
        /// <summary>
        /// Lets UpdateTextbox re-invoke itself on the UI thread.
        /// </summary>
        private delegate void UpdateTextboxDelegate(TextBox textBox, Color originalColor);

        /// <summary>
        /// Does not call InitializeComponent, so dgv stays null here and core, the tree and
        /// METHODSET_ID are left unset.
        /// </summary>
        protected ControlEditor()
        {
        }

        public ControlEditor(Core core, TreeView treeMethodSet, string methodSetID)
        {
            // Creates dgv. Everything else in this class reaches the grid through that field.
            InitializeComponent();
            this.core = core;
            this.treeMethodSet = treeMethodSet;
            this.METHODSET_ID = methodSetID;
        }

        /// <summary>
        /// F2, Ctrl+C and Delete skip the base command-key handling, which would offer them to
        /// parent controls and their shortcuts. Returning false lets the focused grid process them
        /// itself, for example to begin editing, copy cells or handle Delete.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2)
                return false;
            if (keyData == (Keys.Control | Keys.C))
                return false;
            if (keyData == Keys.Delete)
                return false;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Requires a selected tree node. Calling it with none throws when the node's Name is read.
        /// </summary>
        public void InitDGV()
        {
            if (isDGVInit) return;

            IMethodMgmt sel = this.core.GetMethod(this.METHODSET_ID, treeMethodSet.SelectedNode.Name);

            // Each row of the grid is one item of the list returned by GetStepBindingList.
            // BsStep_AddingNew supplies the object for the grid's trailing new row.
            bsStep = new BindingSource();
            bsStep.DataSource = sel.GetStepBindingList();
            bsStep.AddingNew += new AddingNewEventHandler(BsStep_AddingNew);
            dgv.DataError += new DataGridViewDataErrorEventHandler(Dgv_DataError);

            dgv.AllowUserToAddRows = true;
            // Assigning the data source generates one column per bound property, so the name
            // lookups that follow only work after this line.
            dgv.DataSource = bsStep;
            // A separate BindingContext gives the grid its own currency managers, so its current
            // row is not shared with other controls bound to the same lists.
            dgv.BindingContext = new BindingContext();
            // The step number is display-only: it is read-only and coloured like a control
            // background.
            dgv.Columns[NO].DisplayIndex = 0;
            dgv.Columns[NO].HeaderText = "Step";
            dgv.Columns[NO].ReadOnly = true;
            dgv.Columns[NO].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[NO].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            dgv.Columns[SLOPE].DisplayIndex = 1;
            dgv.Columns[SLOPE].HeaderText = "Slope in K/s";
            dgv.Columns[SLOPE].Width = 50;
            dgv.Columns[PTEMP].DisplayIndex = 2;
            dgv.Columns[PTEMP].HeaderText = "Plateau temp. in °C";
            dgv.Columns[PTEMP].Width = 50;
            // PTEMP cells are typed as double, so text typed into them is converted to double when
            // the edit is committed.
            dgv.Columns[PTEMP].ValueType = typeof(double);
            dgv.Columns[PTIME].DisplayIndex = 3;
            dgv.Columns[PTIME].HeaderText = "Plateau time in s";
            dgv.Columns[PTIME].Width = 50;
            dgv.Columns[OVSLOPE1].DisplayIndex = 4;
            dgv.Columns[OVSLOPE1].HeaderText = "Overshoot slope 1 in K/s";
            dgv.Columns[OVSLOPE1].Width = 50;
            dgv.Columns[OVTEMP].DisplayIndex = 5;
            dgv.Columns[OVTEMP].HeaderText = "Overshoot temp. in °C";
            dgv.Columns[OVTEMP].Width = 50;
            dgv.Columns[OVTIME].DisplayIndex = 6;
            dgv.Columns[OVTIME].HeaderText = "Overshoot time in s";
            dgv.Columns[OVTIME].Width = 50;
            dgv.Columns[OVSLOPE2].DisplayIndex = 7;
            dgv.Columns[OVSLOPE2].HeaderText = "Overshoot slope 2 in K/s";
            dgv.Columns[OVSLOPE2].Width = 50;
            dgv.Columns[GOTO].DisplayIndex = 8;
            dgv.Columns[GOTO].HeaderText = "Go to Step";
            dgv.Columns[GOTO].Width = 50;
            dgv.Columns[LOOP].DisplayIndex = 9;
            dgv.Columns[LOOP].HeaderText = "Loops";
            dgv.Columns[LOOP].Width = 50;

            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();

            // Binds to the PidBindingList member of the method, so the list is read through that
            // property.
            bsPID = new BindingSource(sel, "PidBindingList");

            // Of these handlers only BsPID_DataSourceChanged does any work. It fires when
            // UpdateDataSource or Dgv_RowLeave replaces bsPID.DataSource.
            bsPID.BindingComplete += BsPID_BindingComplete;
            bsPID.DataSourceChanged += BsPID_DataSourceChanged;
            bsPID.CurrentItemChanged += BsPID_CurrentItemChanged;
            bsPID.CurrentChanged += BsPID_CurrentChanged;
            bsPID.ListChanged += BsPID_ListChanged;
            bsPID.DataMemberChanged += BsPID_DataMemberChanged;

            // This column has no DataPropertyName, so its cell values come only from
            // BsPID_DataSourceChanged, and user choices reach the step only through Dgv_CellLeave.
            // Items show their Text and store their Value.
            column.Name = "Pids";
            column.DataSource = bsPID;
            column.DisplayIndex = 10;
            column.DisplayMember = "Text";
            column.ValueMember = "Value";
            column.HeaderText = "Pid";
            column.Width = 50;
            column.FlatStyle = FlatStyle.Flat;
            dgv.Columns.Add(column);
            // The generated PID column stays hidden in every view. Its numbers are what
            // BsPID_DataSourceChanged reads to choose each row's combo item.
            dgv.Columns[PID].DisplayIndex = 11;
            dgv.Columns[PID].HeaderText = "Pid";
            dgv.Columns[PID].Width = 50;
            dgv.Columns[PID].Visible = false;

            dgv.Columns[LID].DisplayIndex = 12;
            dgv.Columns[LID].HeaderText = "LID";
            dgv.Columns[LID].Width = 50;

            // Turned off after the columns are configured, so later replacements of the data
            // source reuse these columns instead of generating new ones with default headers and
            // widths.
            dgv.AutoGenerateColumns = false;

            dgvLeftContext = new ContextMenuStrip();
            dgvLeftContext.ItemClicked += new ToolStripItemClickedEventHandler(DgvLeftContext_ItemClicked);
            // Both items are found again by their Name, not by their text, in
            // DgvLeftContext_ItemClicked.
            dgvLeftContext.Items.AddRange(new ToolStripMenuItem[] { new ToolStripMenuItem("Insert new Step") { Name = "Insert" },
            new ToolStripMenuItem("Delete Step") { Name = "Delete" }});

            // Only clicks on row headers are routed to Dgv_CellMouseClick, so the menu never opens
            // from a data cell.
            dgv.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(Dgv_CellMouseClick);
            dgv.RowEnter += new DataGridViewCellEventHandler(Dgv_RowEnter);
            dgv.RowLeave += new DataGridViewCellEventHandler(Dgv_RowLeave);
            dgv.CellLeave += new DataGridViewCellEventHandler(Dgv_CellLeave);
            dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(Dgv_EditingControlShowing);
            dgv.CellValidating += new DataGridViewCellValidatingEventHandler(Dgv_CellValidating);
            dgv.RowValidating += new DataGridViewCellCancelEventHandler(Dgv_RowValidating);
            dgv.KeyDown += new KeyEventHandler(Dgv_KeyDown);
            dgv.CellEndEdit += new DataGridViewCellEventHandler(Dgv_CellEndEdit);
            dgv.RowsAdded += new DataGridViewRowsAddedEventHandler(Dgv_RowsAdded);

            isDGVInit = true;

            if (InitFinished != null)
                InitFinished(this, null);
        }

        private void Dgv_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
   
        }

        /// <summary>
        /// Clears any message left on the row by Dgv_DataError or Dgv_RowValidating once the user
        /// finishes editing a cell.
        /// </summary>
        private void Dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv.Rows[e.RowIndex].ErrorText != null)
            {
                dgv.Rows[e.RowIndex].ErrorText = null;
            }
        }

        /// <summary>
        /// Does nothing before InitDGV. Afterwards it empties the current step list and rebinds
        /// bsStep and bsPID to the lists the model returns now. Escape, failed adds, inserts and
        /// deletes use it to show the model's state again.
        /// </summary>
        public void UpdateDataSource()
        {
            if (bsStep == null) return;
            bsStep.Clear();
            IMethodMgmt sel = core.GetMethod(METHODSET_ID, treeMethodSet.SelectedNode.Name);
            bsStep.DataSource = sel.GetStepBindingList();
            bsPID.DataSource = sel.PidBindingList;
        }

        /// <summary>
        /// Detaches only the step list. bsPID keeps its source until the next UpdateDataSource.
        /// </summary>
        public void ClearDataSource()
        {
            if (bsStep == null) return;
            bsStep.DataSource = null;
        }

        public void EnableEdit()
        {
            dgv.Enabled = true;
            dgv.AllowUserToAddRows = true;
        }

        /// <summary>
        /// Removes the trailing new row before the grid is disabled. EnableEdit restores both
        /// settings.
        /// </summary>
        public void DisableEdit()
        {
            dgv.AllowUserToAddRows = false;
            dgv.Enabled = false;
        }

        /// <summary>
        /// The empty-column guard turns every view method into a no-op before InitDGV. The Normal
        /// view hides the overshoot, LID and Pids columns.
        /// </summary>
        public void NormalView()
        {
            if (dgv.Columns.Count == 0)
                return;
            dgv.Columns[OVSLOPE1].Visible = false;
            dgv.Columns[OVSLOPE2].Visible = false;
            dgv.Columns[OVTEMP].Visible = false;
            dgv.Columns[OVTIME].Visible = false;
            dgv.Columns[LID].Visible = false;
            dgv.Columns["Pids"].Visible = false;
        }

        /// <summary>
        /// Shows the four overshoot columns and keeps the LID and Pids columns hidden.
        /// </summary>
        public void AdvancedView()
        {
            if (dgv.Columns.Count == 0)
                return;
            dgv.Columns[OVSLOPE1].Visible = true;
            dgv.Columns[OVSLOPE2].Visible = true;
            dgv.Columns[OVTEMP].Visible = true;
            dgv.Columns[OVTIME].Visible = true;
            dgv.Columns[LID].Visible = false;
            dgv.Columns["Pids"].Visible = false;
        }

        /// <summary>
        /// Shows every optional column, but the hidden PID number column stays hidden in all three
        /// views.
        /// </summary>
        public void ExpertView()
        {
            if (dgv.Columns.Count == 0)
                return;
            dgv.Columns[OVSLOPE1].Visible = true;
            dgv.Columns[OVSLOPE2].Visible = true;
            dgv.Columns[OVTEMP].Visible = true;
            dgv.Columns[OVTIME].Visible = true;
            dgv.Columns[LID].Visible = true;
            dgv.Columns["Pids"].Visible = true;
        }

        /// <summary>
        /// Makes the slope, overshoot, Pids and LID columns read-only and grey. This matches
        /// Dgv_RowLeave, which reads no slope from the row when the method's MaxHeatingCoolingSlope
        /// is true.
        /// </summary>
        public void MaxSlope()
        {
            if (dgv.Columns.Count == 0)
                return;
            dgv.Columns[SLOPE].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVSLOPE1].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVTEMP].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVTIME].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVSLOPE2].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns["Pids"].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[LID].DefaultCellStyle.BackColor = SystemColors.Control;

            dgv.Columns[SLOPE].ReadOnly = true;
            dgv.Columns[OVSLOPE1].ReadOnly = true;
            dgv.Columns[OVTEMP].ReadOnly = true;
            dgv.Columns[OVTIME].ReadOnly = true;
            dgv.Columns[OVSLOPE2].ReadOnly = true;
            dgv.Columns["Pids"].ReadOnly = true;
            dgv.Columns[LID].ReadOnly = true;
        }

        /// <summary>
        /// Only the Slope column becomes editable again. Color.Empty removes the column's own
        /// background colour, so the grid's default cell style applies to it.
        /// </summary>
        public void NormalSlope()
        {
            if (dgv.Columns.Count == 0)
                return;
            dgv.Columns[SLOPE].DefaultCellStyle.BackColor = Color.Empty;
            dgv.Columns[OVSLOPE1].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVTEMP].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVTIME].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[OVSLOPE2].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns["Pids"].DefaultCellStyle.BackColor = SystemColors.Control;
            dgv.Columns[LID].DefaultCellStyle.BackColor = SystemColors.Control;

            dgv.Columns[SLOPE].ReadOnly = false;
            dgv.Columns[OVSLOPE1].ReadOnly = true;
            dgv.Columns[OVTEMP].ReadOnly = true;
            dgv.Columns[OVTIME].ReadOnly = true;
            dgv.Columns[OVSLOPE2].ReadOnly = true;
            dgv.Columns["Pids"].ReadOnly = true;
            dgv.Columns[LID].ReadOnly = true;
        }

        /// <summary>
        /// data binding error handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handles exceptions raised when the grid pushes a cell value into the bound step. The
            // three range exception types get fixed texts, and any other exception shows its own
            // Message on the row header.
            if (e.Exception != null)
            {
                if (e.Exception is SlopeException)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "Slope out of specified range. For slope limits see Limits table.";   
                }
                else if (e.Exception is TemperatureException)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "Temperature out of specified range.";  
                
                }
                else if (e.Exception is LoopException)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "Loop conditions doesn’t match. See manual for further details.";
                }
                else 
                {
                    dgv.Rows[e.RowIndex].ErrorText = e.Exception.Message;
                }
                // Cancelling marks the failure as handled here, instead of letting the grid apply
                // its default error handling.
                e.Cancel = true;
            }
        }

        private void Dgv_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv.Rows[e.RowIndex].IsNewRow)
                return;
        }

        /// <summary>
        /// Writes an edited row back to the model when the user leaves it. Nothing happens unless
        /// the row is dirty and its bound step is not yet committed.
        /// </summary>
        protected virtual void Dgv_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (treeMethodSet.SelectedNode == null)
                return;
            // Steps are committed only while a node deeper than level 1 is selected.
            if (treeMethodSet.SelectedNode.Level == 0 || treeMethodSet.SelectedNode.Level == 1)
                return;

            IMethodMgmt sel = this.core.GetMethod(METHODSET_ID, treeMethodSet.SelectedNode.Name);

            // With MaxHeatingCoolingSlope true the row carries no slope, so only temperature,
            // time, go-to and loop values are parsed.
            if (sel.MaxHeatingCoolingSlope == true)
            {
                #region with slope
                // The last data row sits just above the grid's new row. For example, with three
                // steps plus one being typed, rows 0 to 3 are data and NewRowIndex is 4, so
                // leaving row 3 appends the step.
                if (dgv.IsCurrentRowDirty && !((BindingStep)bsStep.Current).IsCommit() && e.RowIndex == dgv.NewRowIndex - 1)
                {
                    // EndEdit pushes the cell still being edited into the bound item before the
                    // cell values are read below.
                    dgv.EndEdit();
                    double temp, time;
                    byte gotoNo, loopNo;
                    // All four values must parse, using the current culture, or the row is left
                    // uncommitted with nothing shown. The byte parses fail for any value outside 0
                    // to 255.
                    if (double.TryParse(dgv.Rows[e.RowIndex].Cells[PTEMP].Value.ToSafeString(), out temp)
                        && double.TryParse(dgv.Rows[e.RowIndex].Cells[PTIME].Value.ToSafeString(), out time)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[GOTO].Value.ToSafeString(), out gotoNo)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[LOOP].Value.ToSafeString(), out loopNo))
                    {
                        try
                        {
                            // After a successful append, both sources are rebound to the model's
                            // lists, so the grid shows the committed step and the PID list as the
                            // model holds them.
                            sel.AddVStep(temp, time, gotoNo, loopNo);
                            bsStep.DataSource = sel.GetStepBindingList();
                            bsPID.DataSource = sel.PidBindingList;

                        }
                        catch (Exception ex)
                        {
                            if (ex is SlopeException)
                            {
                                MessageBox.Show("Slope out of specified range. For slope limits see Limits table.", "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            else if (ex is TemperatureException)
                            {
                                MessageBox.Show("Temperature out of specified range.", "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

                            }
                            else if (ex is LoopException)
                            {
                                MessageBox.Show("Loop conditions doesn’t match. See manual for further details.", "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
							else
                            {
                                MessageBox.Show(ex.Message, "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            // After the message, the grid is reloaded from the model, which
                            // discards the row that failed.
                            UpdateDataSource();
                        }
                    }
                }
                else if (dgv.IsCurrentRowDirty && !((BindingStep)bsStep.Current).IsCommit())
                {
                    dgv.EndEdit();
                    double temp, time;
                    byte gotoNo, loopNo;
                    if (double.TryParse(dgv.Rows[e.RowIndex].Cells[PTEMP].Value.ToSafeString(), out temp)
                        && double.TryParse(dgv.Rows[e.RowIndex].Cells[PTIME].Value.ToSafeString(), out time)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[GOTO].Value.ToSafeString(), out gotoNo)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[LOOP].Value.ToSafeString(), out loopNo))
                    {
                        // InsertVStep receives the row's grid index as the model position. Whether
                        // it succeeds or fails, the finally block turns AllowNew back on and so
                        // brings back the new row that the insert removed.
                        try
                        {
                            sel.InsertVStep(e.RowIndex, temp, time, gotoNo, loopNo);
                            bsStep.DataSource = sel.GetStepBindingList();
                            bsPID.DataSource = sel.PidBindingList;
                        }
                        catch (Exception ex)
                        {
                            if (ex is SlopeException)
                            {
                                MessageBox.Show("Slope out of specified range. For slope limits see Limits table.", "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            else if (ex is TemperatureException)
                            {
                                MessageBox.Show("Temperature out of specified range.", "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

                            }
                            else if (ex is LoopException)
                            {
                                MessageBox.Show("Loop conditions doesn’t match. See manual for further details.", "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
							else
                            {
                                MessageBox.Show(ex.Message, "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            UpdateDataSource();
                        }
                        finally
                        {
                            // hack
                            bsStep.AllowNew = true;
                        }
                    }
                }
                #endregion
            }
            else
            {
                #region normal
                // Same flow as the max-slope branch, except that the Slope cell must also parse
                // and is passed to the model.
                if (dgv.IsCurrentRowDirty && !((BindingStep)bsStep.Current).IsCommit() && e.RowIndex == dgv.NewRowIndex - 1)
                {
                    dgv.EndEdit();
                    double slope, temp, time;
                    byte gotoNo, loopNo;
                    if (double.TryParse(dgv.Rows[e.RowIndex].Cells[SLOPE].Value.ToSafeString(), out slope)
                        && double.TryParse(dgv.Rows[e.RowIndex].Cells[PTEMP].Value.ToSafeString(), out temp)
                        && double.TryParse(dgv.Rows[e.RowIndex].Cells[PTIME].Value.ToSafeString(), out time)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[GOTO].Value.ToSafeString(), out gotoNo)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[LOOP].Value.ToSafeString(), out loopNo))
                    {
                        try
                        {
                            // The slope is passed after temperature and time, not in the column
                            // order of the grid.
                            sel.AddMStep(temp, time, slope, gotoNo, loopNo);
                            bsStep.DataSource = sel.GetStepBindingList();
                            bsPID.DataSource = sel.PidBindingList;
                        }
                        catch (Exception ex)
                        {
                            if (ex is SlopeException)
                            {
                                MessageBox.Show("Slope out of specified range. For slope limits see Limits table.", "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            else if (ex is TemperatureException)
                            {
                                MessageBox.Show("Temperature out of specified range.", "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

                            }
                            else if (ex is LoopException)
                            {
                                MessageBox.Show("Loop conditions doesn’t match. See manual for further details.", "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
							else
                            {
                                MessageBox.Show(ex.Message, "Add Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            UpdateDataSource();
                        }
                    }
                }
                else if (dgv.IsCurrentRowDirty && !((BindingStep)bsStep.Current).IsCommit())
                {
                    dgv.EndEdit();
                    double slope, temp, time;
                    byte gotoNo, loopNo;
                    if (double.TryParse(dgv.Rows[e.RowIndex].Cells[SLOPE].Value.ToSafeString(), out slope)
                        && double.TryParse(dgv.Rows[e.RowIndex].Cells[PTEMP].Value.ToSafeString(), out temp)
                        && double.TryParse(dgv.Rows[e.RowIndex].Cells[PTIME].Value.ToSafeString(), out time)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[GOTO].Value.ToSafeString(), out gotoNo)
                        && byte.TryParse(dgv.Rows[e.RowIndex].Cells[LOOP].Value.ToSafeString(), out loopNo))
                    {
                        try
                        {
                            // As with InsertVStep, the grid row index is used as the model
                            // position, and the finally block turns AllowNew back on.
                            sel.InsertMStep(e.RowIndex, temp, time, slope, gotoNo, loopNo);
                            bsStep.DataSource = sel.GetStepBindingList();
                            bsPID.DataSource = sel.PidBindingList;
                        }
                        catch (Exception ex)
                        {
                            if (ex is SlopeException)
                            {
                                MessageBox.Show("Slope out of specified range. For slope limits see Limits table.", "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            else if (ex is TemperatureException)
                            {
                                MessageBox.Show("Temperature out of specified range.", "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

                            }
                            else if (ex is LoopException)
                            {
                                MessageBox.Show("Loop conditions doesn’t match. See manual for further details.", "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
							else
                            {
                                MessageBox.Show(ex.Message, "Insert Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            UpdateDataSource();
                        }
                        finally
                        {
                            // hack
                            bsStep.AllowNew = true;
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Opens the step menu for a right-click on the header of a data row, and only while the
        /// step list allows editing.
        /// </summary>
        private void Dgv_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = dgv.HitTest(e.X, e.Y);
            // The row must be strictly above the last displayed row, so the last row on screen
            // gets no menu. When the new row is visible, that last row is the new row.
            if (e.ColumnIndex == -1 && e.RowIndex >= 0 && e.RowIndex < dgv.Rows.GetLastRow(DataGridViewElementStates.Displayed) && e.Button == MouseButtons.Right && bsStep.AllowEdit)
            {   // row header selected
                // Selecting just this row matters because both menu actions read
                // dgv.SelectedRows[0].
                dgv.ClearSelection();
                dgv.Rows[e.RowIndex].Selected = true;
                dgvLeftContext.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// The Pids column is unbound, so a pending combo choice is copied by hand. The edited
        /// formatted value is converted to int and stored as the current step's PIDNumber, then the
        /// edit is ended.
        /// </summary>
        private void Dgv_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv.CurrentCell.IsInEditMode && dgv.CurrentCell is DataGridViewComboBoxCell)
            {
                int val = Convert.ToInt32(((DataGridViewComboBoxCell)dgv.CurrentCell).EditedFormattedValue);
                ((BindingStep)bsStep.Current).PIDNumber = val;
                dgv.EndEdit();
            }
        }

        void Dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses one editing TextBox for its text cells, so the previous column's
            // filter is removed before the current one is attached; keyPressFilter keeps it for that.
            e.Control.KeyPress -= keyPressFilter;
            // Only text box editors get a filter. Combo box editors are not TextBoxes and are
            // skipped.
            TextBox tb = e.Control as TextBox;
            if (tb != null)
            {
                // Each pattern must match the whole text as it would read after the key. Slope
                // columns allow one integer digit and two decimals ("2.55"); temperatures allow
                // two integer digits and two decimals ("95.5" passes, "100" fails); times allow
                // five integer digits and one decimal.
                switch (dgv.Columns[dgv.CurrentCell.ColumnIndex].Name)
                {
                    case SLOPE:
                        // The culture's decimal separator is read at each key press and escaped
                        // with a backslash, so it is matched literally inside the pattern.
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,1}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,2})?$");
                        break;
                    case PTEMP:
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,2}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,2})?$");
                        break;
                    case PTIME:
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,5}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,1})?$");
                        break;
                    case OVSLOPE1:
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,1}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,2})?$");
                        break;
                    case OVTEMP:
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,2}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,2})?$");
                        break;
                    case OVTIME:
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,5}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,1})?$");
                        break;
                    case OVSLOPE2:
                        keyPressFilter = (sender2, e2) => DoubleColumn_KeyPress(sender2, e2, "^\\d{0,1}(?:\\" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "\\d{0,2})?$");
                        break;
                    case GOTO:
                        // Accepts whole numbers from 0 to 100. "10" plus '0' gives "100", which
                        // passes, while "100" plus '0' gives "1000", which fails.
                        keyPressFilter = (sender2, e2) => IntegerColumn_KeyPress(sender2, e2, "^(?:100|[1-9]?[0-9])$");
                        break;
                    case LOOP:
                        keyPressFilter = (sender2, e2) => IntegerColumn_KeyPress(sender2, e2, "^(?:100|[1-9]?[0-9])$");
                        break;
                    case PID:
                        keyPressFilter = (sender2, e2) => IntegerColumn_KeyPress(sender2, e2, " ^[1-9]$");
                        break;
                    case LID:
                        // The LID text may hold one to three digits, so any value from 0 to 999
                        // can be typed.
                        keyPressFilter = (sender2, e2) => IntegerColumn_KeyPress(sender2, e2, "^\\d{1,3}$");
                        break;
                }
                tb.KeyPress += keyPressFilter;
            }
        }

        /// <summary>
        /// Blocks leaving a committed row while a required cell is empty. Setting e.Cancel keeps
        /// focus on the row and puts a message on its header.
        /// </summary>
        protected virtual void Dgv_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The new row, the state without a method node selected, and the blank step being
            // inserted are all exempt from these checks.
            if (e.RowIndex == dgv.NewRowIndex)
                return; 
            if (treeMethodSet.SelectedNode == null)
                return;
            if (treeMethodSet.SelectedNode.Level == 0 || treeMethodSet.SelectedNode.Level == 1)
                return;
            if (e.RowIndex == _insertRowIndex)
                return;

            IMethodMgmt sel = this.core.GetMethod(METHODSET_ID, treeMethodSet.SelectedNode.Name);
            if (sel.MaxHeatingCoolingSlope == true)
            {
                // Cells are read by column index, not by name, so these checks depend on the order
                // in which the columns were generated from the bound type.
                if (dgv[2, e.RowIndex].Value == null)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Plateau Temperature'!";
                    e.Cancel = true;
                    return;
                }
                if (dgv[3, e.RowIndex].Value == null)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Plateau Time'!";
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                if (dgv[1, e.RowIndex].Value == null)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Slope'!";
                    e.Cancel = true;
                    return;
                }
                if (dgv[2, e.RowIndex].Value == null)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Plateau Temperature'!";
                    e.Cancel = true;
                    return;
                }
                if (dgv[3, e.RowIndex].Value == null)
                {
                    dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Plateau Time'!";
                    e.Cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// No check is made per cell here. Typed input is limited by the key filters, and bad
        /// values are reported by Dgv_DataError.
        /// </summary>
        protected virtual void Dgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

        }
     

        private void Dgv_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape reloads the grid from the model, dropping any uncommitted row, including a
            // step inserted from the menu.
            if (e.KeyCode == Keys.Escape)
            {
                UpdateDataSource();
                // Restores the new row that an insert turned off, but only while the list still
                // allows editing.
                if (bsStep.AllowEdit)
                    bsStep.AllowNew = true;
            }
        }

        /// <summary>
        /// Runs the Insert or Delete menu action on the row selected in Dgv_CellMouseClick.
        /// </summary>
        private void DgvLeftContext_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            IMethodMgmt sel = this.core.GetMethod(METHODSET_ID, treeMethodSet.SelectedNode.Name);
            if (e.ClickedItem == dgvLeftContext.Items["Insert"])
            {
                // Only one uncommitted step may exist at a time. The insert is ignored while any
                // step has not been committed.
                foreach (BindingStep step in bsStep)
                {
                    if (!step.IsCommit())
                        return;
                }
                _insertRowIndex = dgv.SelectedRows[0].Index;
                // Puts a blank step at the selected position and pushes the rows below it down.
                // Turning off AllowNew removes the new row, so Dgv_RowLeave later takes its insert
                // path for this row.
                bsStep.Insert(_insertRowIndex, new BindingStep());
                bsStep.AllowNew = false;
                // Moving the current cell to the blank row lets the user start typing there.
                // Dgv_RowValidating skips that row index while _insertRowIndex holds it.
                dgv.CurrentCell = dgv[0, _insertRowIndex];
                dgv.Focus();
                _insertRowIndex = -1;
            }
            else if (e.ClickedItem == dgvLeftContext.Items["Delete"])
            {
                // A committed step is removed from the model. Choosing Delete on an uncommitted
                // row instead reloads the grid, which discards that row.
                if (((BindingStep)bsStep[dgv.SelectedRows[0].Index]).IsCommit())
                {
                    // Finds the first uncommitted step. It is not yet in the model, so rows below
                    // it are one higher in the grid than in the model.
                    int insertedRow = -1;
                    for (int i = 0; i < bsStep.Count; i++)
                    {
                        if (!((BindingStep)bsStep[i]).IsCommit())
                        {
                            insertedRow = i;
                            break;
                        }
                    }
                    try
                    {
                        if (insertedRow != -1)
                        {
                            // For example, with a blank step at row 1, deleting grid row 3 removes
                            // model step 2, while deleting row 0 removes model step 0.
                            if (dgv.SelectedRows[0].Index > insertedRow)
                            {
                                sel.RemoveStep(dgv.SelectedRows[0].Index - 1);
                            }
                            else
                            {
                                sel.RemoveStep(dgv.SelectedRows[0].Index);
                            }
                        }
                        else
                        {
                            sel.RemoveStep(dgv.SelectedRows[0].Index);
                        }
                        // Only bsStep is rebound after a deletion. bsPID keeps its current source.
                        bsStep.Clear();
                        bsStep.DataSource = sel.GetStepBindingList();
                    }
                    catch (Exception ex)
                    {
                        if (ex is SlopeException)
                        {
                            MessageBox.Show("Slope out of specified range. For slope limits see Limits table.", "Delete Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        else if (ex is TemperatureException)
                        {
                            MessageBox.Show("Temperature out of specified range.", "Delete Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);

                        }
                        else if (ex is LoopException)
                        {
                            MessageBox.Show("Loop conditions doesn’t match. See manual for further details.", "Delete Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        else
                        {
                            MessageBox.Show(ex.Message, "Delete Step Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                    }
                }
                else
                {
                    UpdateDataSource();
                    bsStep.AllowNew = true;
                }

            }
        }

        /// <summary>
        /// Gives the grid's new row a blank BindingStep.
        /// </summary>
        void BsStep_AddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new BindingStep();
        }

        void BsPID_DataSourceChanged(object sender, EventArgs e)
        {
            // For every data row, the last row (the new row) excluded, the 1-based number in the
            // hidden PID cell picks the list entry. A PIDNumber of 3 selects bs.List[2]. Each PID
            // cell must hold an int from 1 to the list's count.
            for (int i = 0; i < dgv.RowCount - 1; i++)
            {
                DataGridViewComboBoxCell cell = dgv.Rows[i].Cells["Pids"] as DataGridViewComboBoxCell;
                BindingSource bs = sender as BindingSource;
                cell.Value = ((PID_wrapper)bs.List[(int)dgv.Rows[i].Cells[PID].Value - 1]).Value;
            }

        }

        /// <summary>
        /// Attached in InitDGV but does nothing, like the handlers below it.
        /// </summary>
        void BsPID_BindingComplete(object sender, BindingCompleteEventArgs e)
        {

        }

        void BsPID_DataMemberChanged(object sender, EventArgs e)
        {
            
        }

        void BsPID_ListChanged(object sender, ListChangedEventArgs e)
        {
            
        }

        void BsPID_CurrentChanged(object sender, EventArgs e)
        {
            
        }

        void BsPID_CurrentItemChanged(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Checks one key typed into a decimal column against the column's pattern. Backspace is
        /// always allowed.
        /// </summary>
        private void DoubleColumn_KeyPress(object sender, KeyPressEventArgs e, string regex)
        {
            if (e.KeyChar == (char)Keys.Back)
                return;

            // Letters and other symbols are suppressed here. Convert.ToChar requires the culture's
            // decimal separator to be exactly one character.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
                e.Handled = true;
            }
            TextBox tb = sender as TextBox;
            // Builds the text as it would read after the key. If text is selected, the key
            // replaces the selection: with "12" selected, typing '3' gives "3". With "1.2" and the
            // caret at the end, typing '5' gives "1.25".
            string input = tb.Text.Insert(tb.SelectionStart, e.KeyChar.ToString());
            if (tb.SelectedText.Length > 0)
            {
                input = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.KeyChar.ToString());
            }
            if (!Regex.IsMatch(input, regex))
            {
                // The key is suppressed and the box flashes on a new thread, so the UI thread does
                // not sleep. With a 250 ms interval and 2 flashes, the box shows red, then its own
                // colour, for 125 ms each, about 500 ms in all.
                e.Handled = true;
                var flasher = new Thread(() =>
                        FlashInternal(tb, 250, Color.Red, 2));

                flasher.Start();
            }
        }

        /// <summary>
        /// Same check as DoubleColumn_KeyPress, except that the decimal separator is not accepted
        /// as a key.
        /// </summary>
        private void IntegerColumn_KeyPress(object sender, KeyPressEventArgs e, string regex)
        {
            if (e.KeyChar == (char)Keys.Back)
                return;

            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
            TextBox tb = sender as TextBox;
            string input = tb.Text.Insert(tb.SelectionStart, e.KeyChar.ToString());
            if (tb.SelectedText.Length > 0)
            {
                input = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.KeyChar.ToString());
            }
            if (!Regex.IsMatch(input, regex))
            {
                e.Handled = true;
                var flasher = new Thread(() =>
                        FlashInternal(tb, 250, Color.Red, 2));

                flasher.Start();
            }
        }

        /// <summary>
        /// Called from the flash thread. When the text box needs marshalling, Invoke runs this
        /// method on the UI thread and blocks until it finishes, then the colour is set there.
        /// </summary>
        private void UpdateTextbox(TextBox textBox, Color color)
        {
            if (textBox.InvokeRequired)
            {
                this.Invoke(new UpdateTextboxDelegate(UpdateTextbox), new object[] { textBox, color });
                return;
            }
            textBox.BackColor = color;
        }

        /// <summary>
        /// Runs on the worker thread started by a key filter. A flash already in progress makes
        /// later rejected keys return without flashing.
        /// </summary>
        private void FlashInternal(TextBox textBox, int interval, Color flashColor, int flashes)
        {
            if(_isFlashing)
                return;

            // A second rejected key that arrives before the flag is set finds the lock taken.
            if (!Monitor.TryEnter(_lockBackColor))
                return;
            try
            {
                _isFlashing = true;
                // The colour is captured once, before the loop, so each cycle returns the box to
                // the colour it had when flashing began.
                Color originalColor = textBox.BackColor;
                for (int i = 0; i < flashes; i++)
                {
                    UpdateTextbox(textBox, flashColor);
                    Thread.Sleep(interval / 2);
                    UpdateTextbox(textBox, originalColor);
                    Thread.Sleep(interval / 2);
                }
                _isFlashing = false;
            }
            finally
            {
                // Releases the lock even if an update throws, so later rejected keys can still
                // start a flash.
                Monitor.Exit(_lockBackColor);
            }
        }
    }
}
