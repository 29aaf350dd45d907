using System;
using System.Windows.Forms;

namespace MethodEditor
{
    /// <summary>
    /// The step editor's grid. Under Mono it makes typing a new row behave as on .NET, where
    /// ControlEditor's RowLeave logic expects it; on .NET it is a plain DataGridView.
    /// Mono's grid never reports a row as dirty, adds the new row's item twice as soon as the row
    /// is entered, picks the target cell before RowLeave rebinds the grid, leaves an extra row
    /// after a rebind, hit-tests a click before the row is left, and raises no mouse-click event
    /// for row headers.
    /// </summary>
    internal class StepGridView : DataGridView
    {
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        private bool rowDirty;
        private bool moving;

        /// <summary>
        /// Under Mono: true from a cell value changed in edit mode until the row is left.
        /// </summary>
        public new bool IsCurrentRowDirty
        {
            get { return IsMono ? rowDirty : base.IsCurrentRowDirty; }
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (IsMono && IsCurrentCellInEditMode)
                rowDirty = true;
            base.OnCellValueChanged(e);
        }

        protected override void OnRowLeave(DataGridViewCellEventArgs e)
        {
            base.OnRowLeave(e);
            rowDirty = false;
        }

        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            // Under Mono the new row's item is added in BeginEdit, once editing starts in it.
            if (!IsMono)
                base.OnUserAddedRow(e);
        }

        /// <summary>
        /// Under Mono, editing that starts in the new row first adds its item, as .NET does: the
        /// item's row takes the new row's place and a new row comes below it.
        /// </summary>
        public override bool BeginEdit(bool selectAll)
        {
            if (IsMono && CurrentCell != null && CurrentCell.RowIndex == NewRowIndex && NewRowIndex >= 0)
            {
                int column = CurrentCell.ColumnIndex, row = CurrentCell.RowIndex;
                if (!LeaveCurrentCell())
                    return false;
                AllowUserToAddRows = false;
                BindingContext[DataSource, DataMember].AddNew();
                AllowUserToAddRows = true;
                CurrentCell = this[column, row];
            }
            return base.BeginEdit(selectAll);
        }

        /// <summary>
        /// Under Mono the current cell is left first, since RowLeave may rebind the grid, and the
        /// target is entered only if it still exists.
        /// </summary>
        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            if (!IsMono)
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            // Moves that a rebind, or the binding position of the new row, asks for while a move
            // runs are dropped.
            if (moving)
                return false;
            if (CurrentCell != null && (CurrentCell.RowIndex != rowIndex || CurrentCell.ColumnIndex != columnIndex))
            {
                if (!LeaveCurrentCell())
                    return false;
                // Mono's Rows.Clear keeps the last row when the new row comes back after an
                // insert, so that rebind leaves a row without an item. Not while rows are removed
                // (a move to no cell).
                if (rowIndex >= 0)
                {
                    var manager = BindingContext[DataSource, DataMember];
                    while (RowCount > manager.Count + (NewRowIndex >= 0 ? 1 : 0))
                        Rows.RemoveAt(manager.Count);
                }
            }
            if (rowIndex >= RowCount || columnIndex >= ColumnCount)
                return false;
            return Move(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
        }

        private bool Move(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            moving = true;
            try
            {
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            }
            finally
            {
                moving = false;
            }
        }

        private bool LeaveCurrentCell()
        {
            return Move(-1, -1, true, false, false);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // As on .NET, Escape outside edit mode reaches KeyDown, where the editor drops a
            // row it has not taken.
            return IsMono && (keyData & Keys.KeyCode) == Keys.Escape || base.IsInputKey(keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool editing = IsCurrentCellInEditMode;
            bool processed = base.ProcessDialogKey(keyData);
            // Mono's CancelEdit leaves the focus with the hidden editing control.
            if (IsMono && editing && keyData == Keys.Escape)
                Focus();
            return processed;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Leaving the row may remove rows, so it comes before Mono's hit test.
            if (IsMono && CurrentCell != null && HitTest(e.X, e.Y).RowIndex != CurrentCell.RowIndex)
                LeaveCurrentCell();
            base.OnMouseDown(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!IsMono)
                return;
            var hit = HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.RowHeader)
                OnRowHeaderMouseClick(new DataGridViewCellMouseEventArgs(-1, hit.RowIndex, e.X, e.Y, e));
        }
    }
}
