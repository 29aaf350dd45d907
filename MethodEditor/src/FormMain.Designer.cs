namespace MethodEditor
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNew = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddPreMethod = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddMaxSlope = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddOwnSlope = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAddPcr = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemNormalView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAdvancedView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemExpertView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLid = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemMount = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTarget = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemReal = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLegend = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemAddPreMethod = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemAddMaxSlope = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemAddOwnSlope = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemAddPcr = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.contextItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusLabelDuration = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.treeMethodSet = new System.Windows.Forms.TreeView();
            this.contextMenuTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.splitContainerRight = new System.Windows.Forms.SplitContainer();
            this.panelEditor = new System.Windows.Forms.Panel();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            this.contextMenuTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerRight)).BeginInit();
            this.splitContainerRight.Panel1.SuspendLayout();
            this.splitContainerRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile, this.menuItemEdit, this.menuItemView});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1184, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemNew, this.menuItemOpen, this.menuItemSave, this.menuItemExport, this.menuItemExit});
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Text = "&File";
            // 
            // menuItemNew
            // 
            this.menuItemNew.Name = "menuItemNew";
            this.menuItemNew.Text = "&New method set";
            this.menuItemNew.Click += new System.EventHandler(this.MenuItemNew_Click);
            this.menuItemNew.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N;
            // 
            // menuItemOpen
            // 
            this.menuItemOpen.Name = "menuItemOpen";
            this.menuItemOpen.Text = "&Open...";
            this.menuItemOpen.Click += new System.EventHandler(this.MenuItemOpen_Click);
            this.menuItemOpen.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O;
            // 
            // menuItemSave
            // 
            this.menuItemSave.Name = "menuItemSave";
            this.menuItemSave.Text = "&Save...";
            this.menuItemSave.Click += new System.EventHandler(this.MenuItemSave_Click);
            this.menuItemSave.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            // 
            // menuItemExport
            // 
            this.menuItemExport.Name = "menuItemExport";
            this.menuItemExport.Text = "&Export...";
            this.menuItemExport.Click += new System.EventHandler(this.MenuItemExport_Click);
            // 
            // menuItemExit
            // 
            this.menuItemExit.Name = "menuItemExit";
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.Click += new System.EventHandler(this.MenuItemExit_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAddPreMethod, this.menuItemAddMaxSlope, this.menuItemAddOwnSlope, this.menuItemAddPcr, this.menuItemCopy, this.menuItemDelete});
            this.menuItemEdit.Name = "menuItemEdit";
            this.menuItemEdit.Text = "&Edit";
            // 
            // menuItemAddPreMethod
            // 
            this.menuItemAddPreMethod.Name = "menuItemAddPreMethod";
            this.menuItemAddPreMethod.Text = "Add &pre-method";
            this.menuItemAddPreMethod.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // menuItemAddMaxSlope
            // 
            this.menuItemAddMaxSlope.Name = "menuItemAddMaxSlope";
            this.menuItemAddMaxSlope.Text = "Add method with &max slopes";
            this.menuItemAddMaxSlope.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // menuItemAddOwnSlope
            // 
            this.menuItemAddOwnSlope.Name = "menuItemAddOwnSlope";
            this.menuItemAddOwnSlope.Text = "Add method with &own slopes";
            this.menuItemAddOwnSlope.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // menuItemAddPcr
            // 
            this.menuItemAddPcr.Name = "menuItemAddPcr";
            this.menuItemAddPcr.Text = "Add P&CR";
            this.menuItemAddPcr.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.Name = "menuItemCopy";
            this.menuItemCopy.Text = "&Copy method";
            this.menuItemCopy.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Name = "menuItemDelete";
            this.menuItemDelete.Text = "&Delete";
            this.menuItemDelete.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // menuItemView
            // 
            this.menuItemView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemNormalView, this.menuItemAdvancedView, this.menuItemExpertView, this.menuItemLid, this.menuItemMount, this.menuItemTarget, this.menuItemReal, this.menuItemLegend});
            this.menuItemView.Name = "menuItemView";
            this.menuItemView.Text = "&View";
            // 
            // menuItemNormalView
            // 
            this.menuItemNormalView.Name = "menuItemNormalView";
            this.menuItemNormalView.Text = "&Normal columns";
            this.menuItemNormalView.Click += new System.EventHandler(this.MenuItemColumns_Click);
            // 
            // menuItemAdvancedView
            // 
            this.menuItemAdvancedView.Name = "menuItemAdvancedView";
            this.menuItemAdvancedView.Text = "&Advanced columns";
            this.menuItemAdvancedView.Click += new System.EventHandler(this.MenuItemColumns_Click);
            // 
            // menuItemExpertView
            // 
            this.menuItemExpertView.Name = "menuItemExpertView";
            this.menuItemExpertView.Text = "&Expert columns";
            this.menuItemExpertView.Click += new System.EventHandler(this.MenuItemColumns_Click);
            // 
            // menuItemLid
            // 
            this.menuItemLid.Name = "menuItemLid";
            this.menuItemLid.Text = "&Lid curve";
            this.menuItemLid.Click += new System.EventHandler(this.MenuItemSeries_Click);
            // 
            // menuItemMount
            // 
            this.menuItemMount.Name = "menuItemMount";
            this.menuItemMount.Text = "&Mount curve";
            this.menuItemMount.Click += new System.EventHandler(this.MenuItemSeries_Click);
            // 
            // menuItemTarget
            // 
            this.menuItemTarget.Name = "menuItemTarget";
            this.menuItemTarget.Text = "&Target curve";
            this.menuItemTarget.Click += new System.EventHandler(this.MenuItemSeries_Click);
            // 
            // menuItemReal
            // 
            this.menuItemReal.Name = "menuItemReal";
            this.menuItemReal.Text = "&Real curve";
            this.menuItemReal.Click += new System.EventHandler(this.MenuItemSeries_Click);
            // 
            // menuItemLegend
            // 
            this.menuItemLegend.Checked = true;
            this.menuItemLegend.Name = "menuItemLegend";
            this.menuItemLegend.Text = "Le&gend";
            this.menuItemLegend.Click += new System.EventHandler(this.MenuItemLegend_Click);
            // 
            // contextItemAddPreMethod
            // 
            this.contextItemAddPreMethod.Name = "contextItemAddPreMethod";
            this.contextItemAddPreMethod.Text = "Add pre-method";
            this.contextItemAddPreMethod.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // contextItemAddMaxSlope
            // 
            this.contextItemAddMaxSlope.Name = "contextItemAddMaxSlope";
            this.contextItemAddMaxSlope.Text = "Add method with max slopes";
            this.contextItemAddMaxSlope.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // contextItemAddOwnSlope
            // 
            this.contextItemAddOwnSlope.Name = "contextItemAddOwnSlope";
            this.contextItemAddOwnSlope.Text = "Add method with own slopes";
            this.contextItemAddOwnSlope.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // contextItemAddPcr
            // 
            this.contextItemAddPcr.Name = "contextItemAddPcr";
            this.contextItemAddPcr.Text = "Add PCR";
            this.contextItemAddPcr.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // contextItemCopy
            // 
            this.contextItemCopy.Name = "contextItemCopy";
            this.contextItemCopy.Text = "Copy method";
            this.contextItemCopy.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // contextItemDelete
            // 
            this.contextItemDelete.Name = "contextItemDelete";
            this.contextItemDelete.Text = "Delete";
            this.contextItemDelete.Click += new System.EventHandler(this.MenuItemEdit_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabelDuration});
            this.statusStrip.Location = new System.Drawing.Point(0, 739);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1184, 22);
            this.statusStrip.TabIndex = 2;
            // 
            // statusLabelDuration
            // 
            this.statusLabelDuration.Name = "statusLabelDuration";
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 24);
            this.splitContainerMain.Name = "splitContainerMain";
            this.splitContainerMain.Panel1.Controls.Add(this.treeMethodSet);
            this.splitContainerMain.Panel1.Controls.Add(this.propertyGrid);
            this.splitContainerMain.Panel2.Controls.Add(this.splitContainerRight);
            this.splitContainerMain.Size = new System.Drawing.Size(1184, 715);
            this.splitContainerMain.SplitterDistance = 280;
            this.splitContainerMain.TabIndex = 1;
            // 
            // treeMethodSet
            // 
            this.treeMethodSet.ContextMenuStrip = this.contextMenuTree;
            this.treeMethodSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeMethodSet.HideSelection = false;
            this.treeMethodSet.Name = "treeMethodSet";
            this.treeMethodSet.TabIndex = 0;
            this.treeMethodSet.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeMethodSet_AfterSelect);
            this.treeMethodSet.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeMethodSet_NodeMouseClick);
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextItemAddPreMethod, this.contextItemAddMaxSlope, this.contextItemAddOwnSlope, this.contextItemAddPcr, this.contextItemCopy, this.contextItemDelete});
            this.contextMenuTree.Name = "contextMenuTree";
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(280, 300);
            this.propertyGrid.TabIndex = 1;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
            // 
            // splitContainerRight
            // 
            this.splitContainerRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerRight.Name = "splitContainerRight";
            this.splitContainerRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerRight.Panel1.Controls.Add(this.panelEditor);
            this.splitContainerRight.Size = new System.Drawing.Size(900, 715);
            this.splitContainerRight.SplitterDistance = 330;
            this.splitContainerRight.TabIndex = 0;
            // 
            // panelEditor
            // 
            this.panelEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEditor.Name = "panelEditor";
            this.panelEditor.TabIndex = 0;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 761);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "FormMain";
            this.Text = "Method Editor";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            this.contextMenuTree.ResumeLayout(false);
            this.splitContainerRight.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerRight)).EndInit();
            this.splitContainerRight.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem menuItemFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemNew;
        private System.Windows.Forms.ToolStripMenuItem menuItemOpen;
        private System.Windows.Forms.ToolStripMenuItem menuItemSave;
        private System.Windows.Forms.ToolStripMenuItem menuItemExport;
        private System.Windows.Forms.ToolStripMenuItem menuItemExit;
        private System.Windows.Forms.ToolStripMenuItem menuItemEdit;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddPreMethod;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddMaxSlope;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddOwnSlope;
        private System.Windows.Forms.ToolStripMenuItem menuItemAddPcr;
        private System.Windows.Forms.ToolStripMenuItem menuItemCopy;
        private System.Windows.Forms.ToolStripMenuItem menuItemDelete;
        private System.Windows.Forms.ToolStripMenuItem menuItemView;
        private System.Windows.Forms.ToolStripMenuItem menuItemNormalView;
        private System.Windows.Forms.ToolStripMenuItem menuItemAdvancedView;
        private System.Windows.Forms.ToolStripMenuItem menuItemExpertView;
        private System.Windows.Forms.ToolStripMenuItem menuItemLid;
        private System.Windows.Forms.ToolStripMenuItem menuItemMount;
        private System.Windows.Forms.ToolStripMenuItem menuItemTarget;
        private System.Windows.Forms.ToolStripMenuItem menuItemReal;
        private System.Windows.Forms.ToolStripMenuItem menuItemLegend;
        private System.Windows.Forms.ToolStripMenuItem contextItemAddPreMethod;
        private System.Windows.Forms.ToolStripMenuItem contextItemAddMaxSlope;
        private System.Windows.Forms.ToolStripMenuItem contextItemAddOwnSlope;
        private System.Windows.Forms.ToolStripMenuItem contextItemAddPcr;
        private System.Windows.Forms.ToolStripMenuItem contextItemCopy;
        private System.Windows.Forms.ToolStripMenuItem contextItemDelete;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelDuration;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.TreeView treeMethodSet;
        private System.Windows.Forms.ContextMenuStrip contextMenuTree;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.SplitContainer splitContainerRight;
        private System.Windows.Forms.Panel panelEditor;
    }
}
