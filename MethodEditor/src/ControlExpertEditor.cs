/*
 * Edits the step rows of the method selected in the tree through a grid. When a changed row loses
 * focus, its eight cell values are parsed and the step is either appended to or inserted into that
 * method. The step and PID binding sources are then rebound to the method's refreshed lists. Row
 * validation blocks leaving a row until every one of those eight cells has a value. Both handlers
 * do nothing when the selected tree node is at level 0 or 1.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using MECore;
using MECore.Utility;

namespace MethodEditor
{
    class ControlExpertEditor : ControlEditor
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Runs only the base constructor, so the core, the tree and the components container stay
        /// unset.
        /// </summary>
        private ControlExpertEditor()
            : base()
        {
        }

        public ControlExpertEditor(MECore.Core core, TreeView treeMethodSet, string methodSetID)
            : base(core, treeMethodSet, methodSetID)
        {
            // Creates the components container that Dispose releases.
            InitializeComponent();
        }

        #region override methods for edit logic

        protected override void Dgv_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Do nothing if changing Method Node or step node
            if (treeMethodSet.SelectedNode.Level == 0 || treeMethodSet.SelectedNode.Level == 1)
                return;
            // The selected tree node's Name is used as the method ID within the set.
            IMethodMgmt m = core.GetMethod(METHODSET_ID, treeMethodSet.SelectedNode.Name);
            // Rows that were not edited are skipped, so moving through the grid does not add steps
            // again.
            if (!dgv.IsCurrentRowDirty)
                return;
            // Commits the pending cell edit so that the parse below reads the new value, not the
            // old one.
            dgv.EndEdit();
            double slope;
            double ptemp;
            double ptime;
            double ovslope1;
            double ovtemp;
            double ovtime;
            double ovslope2;
            byte lid;
            // Every cell must parse, with LID as a byte (0–255); if any parse fails, the row is
            // left unsaved with no message.
            if (Double.TryParse(dgv.Rows[e.RowIndex].Cells[SLOPE].Value.ToSafeString(), out slope)
                && Double.TryParse(dgv.Rows[e.RowIndex].Cells[PTEMP].Value.ToSafeString(), out ptemp)
                && Double.TryParse(dgv.Rows[e.RowIndex].Cells[PTIME].Value.ToSafeString(), out ptime)
                && Double.TryParse(dgv.Rows[e.RowIndex].Cells[OVSLOPE1].Value.ToSafeString(), out ovslope1)
                && Double.TryParse(dgv.Rows[e.RowIndex].Cells[OVTEMP].Value.ToSafeString(), out ovtemp)
                && Double.TryParse(dgv.Rows[e.RowIndex].Cells[OVTIME].Value.ToSafeString(), out ovtime)
                && Double.TryParse(dgv.Rows[e.RowIndex].Cells[OVSLOPE2].Value.ToSafeString(), out ovslope2)
                && Byte.TryParse(dgv.Rows[e.RowIndex].Cells[LID].Value.ToSafeString(), out lid)
                )
            {
                // An uncommitted row just above the new-row placeholder is appended. For example,
                // with three data rows NewRowIndex is 3, so leaving row 2 appends.
                if (!((MECore.BindingStep)bsStep.Current).IsCommit() && e.RowIndex == dgv.NewRowIndex - 1)
                {
                    try
                    {
                        // The literal 1 is passed through to the method unchanged.
                        m.AddEStep(ptemp, ptime, slope, ovslope1, ovtemp, ovtime, ovslope2, 1, lid);
                        // Rebinding replaces the grid contents with the method's lists, so the
                        // rows reflect what the method actually stored.
                        bsStep.DataSource = m.GetStepBindingList();
                        bsPID.DataSource = m.PidBindingList;
                    }
                    catch (Exception ex)
                    {
                        // On failure the row keeps its values, but nothing is stored in the
                        // method.
                        MessageBox.Show(ex.Message);
                    }
                }
                else if (!((MECore.BindingStep)bsStep.Current).IsCommit())
                {
                    // Edit existing datarow
                    try
                    {
                        // Any other uncommitted row is inserted at its own grid index.
                        m.InsertEStep(e.RowIndex, ptemp, ptime, slope, ovslope1, ovtemp, ovtime, ovslope2, 1, lid);
                        bsStep.DataSource = m.GetStepBindingList();
                        bsPID.DataSource = m.PidBindingList;
                        // Turns on adding new rows again once the insert has succeeded.
                        bsStep.AllowNew = true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Validate edit values are correct after user enters values and moves to next row
        /// </summary>
        protected override void Dgv_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Do nothing if adding row or changing Method Node or step node
            if (e.RowIndex == dgv.NewRowIndex)
                return;
            if (treeMethodSet.SelectedNode.Level == 0 || treeMethodSet.SelectedNode.Level == 1)
                return;
            // Unlike the later checks, this branch also marks the cell and does not return. If
            // Plateau Temperature is also empty, the row shows that message while the Slope cell
            // keeps its own error.
            if (dgv[SLOPE, e.RowIndex].Value == null)
            {
                dgv[SLOPE, e.RowIndex].ErrorText = "You must enter a value for 'Slope'!";
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Slope'!";
                e.Cancel = true;
            }
            if (dgv[PTEMP, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Plateau Temperature'!";
                e.Cancel = true;
                return;
            }
            if (dgv[PTIME, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'Plateau Time'!";
                e.Cancel = true;
                return;
            }
            if (dgv[OVSLOPE1, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'OverShoot slope 1'!";
                e.Cancel = true;
                return;
            }
            if (dgv[OVTEMP, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'OverShoot temperature'!";
                e.Cancel = true;
                return;
            }
            if (dgv[OVTIME, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'OverShoot time'!";
                e.Cancel = true;
                return;
            }
            if (dgv[OVSLOPE2, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'OverShoot slope 2'!";
                e.Cancel = true;
                return;
            }
            // LID is checked last and, like Slope, does not return; setting e.Cancel keeps focus
            // on the row.
            if (dgv[LID, e.RowIndex].Value == null)
            {
                dgv.Rows[e.RowIndex].ErrorText = "You must enter a value for 'LID'!";
                e.Cancel = true;
            }
        }

        /// <summary>
        /// An empty override, so the grid runs no per-cell checks and only the row checks apply.
        /// </summary>
        protected override void Dgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
           
        }
        #endregion

        #region disposed generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose, not from the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion
    }
}
