/*
 * Lets the user pick which PreMethod elements, plain methods and PCR methods of a method set go
 * into an export, then writes the reduced XML to a file or turns it into a SiLA parameter set on
 * the clipboard. The constructor asks Core for two XML exports: the first is parsed only to fill
 * the name lists, and the one from ExportMethodSetXMLLegacy is kept in xml and reparsed by every
 * button handler. The Load handler fills the checked list boxes and ticks everything through the
 * master check boxes, and the skip flag keeps those bulk changes from turning a master
 * Indeterminate. Preview, Save As and Copy each rebuild the document from xml using the radio
 * buttons and the checked names, so nothing carries over between clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;
using MECore;

namespace MethodEditor
{
    /// <summary>
    /// Callers read DialogResult: OK after a successful save with both properties set, Abort after
    /// a failed file write, and Cancel from the Cancel button or Esc.
    /// </summary>
    class FormExportMethodSet: Form
    {
        /// <summary>
        /// Supplies both XML exports and the conversion to a SiLA parameter set.
        /// </summary>
        private readonly Core core;
        /// <summary>
        /// Set only after the file write succeeds; it stays null if the form closes any other way.
        /// </summary>
        public string PathToMethodSetXML { get; private set; }
        /// <summary>
        /// Built from the saved document's root element, just before DialogResult becomes OK.
        /// </summary>
        public string ExportedParameterSetXML { get; private set; }

        /// <summary>
        /// Names read from the first export: PreMethod names, Method names without Ext/PCR, Method
        /// names with it, and Method names with no Step child; zero-step names stay in methods and
        /// pcr here and are filtered out in the Load handler.
        /// </summary>
        private readonly String[] preMethods;
        private readonly String[] methods;
        private readonly String[] pcr;
        private readonly String[] notExportable;

        /// <summary>
        /// Holds the ExportMethodSetXMLLegacy result once the constructor finishes; the first
        /// export stored here is used only to read names.
        /// </summary>
        private readonly String xml;
        /// <summary>
        /// Base of the default file name in the save dialog, which appends .xml.
        /// </summary>
        private readonly String fileName;

        /// <summary>
        /// If either Core call throws, the message is shown and the constructor returns early, so
        /// the Load handler is never attached and the list boxes stay empty.
        /// </summary>
        public FormExportMethodSet(Core core, String fileName, String methodSet)
        {
            this.InitializeComponent();
            this.core = core;
            this.fileName = fileName;

            try
            {
                this.xml = this.core.ExportMethodSetXML(methodSet);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message,"Export MethodSet Error",MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Every PreMethod and Method is expected to carry a methodName attribute, and every
            // Method an Ext child.
            var doc = XDocument.Parse(this.xml);

            var premethodsXml = doc.Root.Elements("PreMethod");
            var methodsXml = doc.Root.Elements("Method");

            this.preMethods = premethodsXml.Select(x => x.Attribute("methodName").Value).ToArray();

            // Ext/PCR decides the list: Methods A (no PCR) and B (with PCR) give methods = [A] and
            // pcr = [B].
            this.methods = methodsXml.Where(x => x.Element("Ext").Element("PCR") == null)
                .Select(x => x.Attribute("methodName").Value).ToArray();

            this.pcr = methodsXml.Where(x => x.Element("Ext").Element("PCR") != null)
                .Select(x => x.Attribute("methodName").Value).ToArray();

            // Methods with no Step child are listed here. They are removed from the Methods and
            // PCR lists on load and trigger the zero-step warning.
            this.notExportable = methodsXml.Where(x => x.Element("Step") == null).Select(x => x.Attribute("methodName").Value).ToArray();

            // The names above select elements from this second export by methodName, so a name
            // absent here simply produces no element.
            try
            {
                this.xml = this.core.ExportMethodSetXMLLegacy(methodSet);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Export MethodSet Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Subscribed only when both exports succeeded.
            this.Load += this.FormExportMethodSet_Load;

            if (this.notExportable.Count() > 0)
            {
                this.btWarningZero.Visible = true;
            }

        }

        /// <summary>
        /// Each master starts Unchecked, so setting it to Checked changes its Checked value, raises
        /// CheckedChanged and ticks every item in that list.
        /// </summary>
        private void FormExportMethodSet_Load(object sender, EventArgs e)
        {
            this.checkedListBoxPreMethods.Items.AddRange(preMethods);
            // Except works as a set operation, so it also drops repeated names: a method name that
            // appears twice is listed once.
            this.checkedListBoxMethods.Items.AddRange(this.methods.Except(this.notExportable).ToArray());
            this.checkedListBoxPCR.Items.AddRange(this.pcr.Except(this.notExportable).ToArray());

            this.checkBoxPreMethods.CheckState = CheckState.Checked;
            this.checkBoxMethods.CheckState = CheckState.Checked;
            this.checkBoxPCR.CheckState = CheckState.Checked;

            //Fix Text
            this.label1.Text = "If Off is selected new content will be uploaded without deleting existing content. Methods with same name will be overwritten.\nIf On is selected, every existing Temperature Initialization Step, Method or PCR on ODTC will be deleted before new content is loaded onto the ODTC.";
            
        }

        /// <summary>
        /// skip stays true while the loop runs, so each SetItemChecked, which raises ItemCheck, is
        /// not taken as a user click that would flip this master to Indeterminate; the
        /// Indeterminate case leaves the items as they are.
        /// </summary>
        private void checkBoxPreMethods_CheckedChanged(object sender, EventArgs e)
        {
            skip = true;
            switch (checkBoxPreMethods.CheckState)
            {
                case CheckState.Unchecked:
                    for (int i = 0; i < checkedListBoxPreMethods.Items.Count; i++)
                    {
                        checkedListBoxPreMethods.SetItemChecked(i, false);
                    }
                    break;
                case CheckState.Checked:
                    for (int i = 0; i < checkedListBoxPreMethods.Items.Count; i++)
                    {
                        checkedListBoxPreMethods.SetItemChecked(i, true);
                    }
                    break;
                case CheckState.Indeterminate:
                    break;
            }
            skip = false;
        }

        /// <summary>
        /// Same pattern as the PreMethod master, applied to the method list.
        /// </summary>
        private void checkBoxMethods_CheckedChanged(object sender, EventArgs e)
        {
            skip = true;
            switch (checkBoxMethods.CheckState)
            {
                case CheckState.Unchecked:
                    for (int i = 0; i < checkedListBoxMethods.Items.Count; i++)
                    {
                        checkedListBoxMethods.SetItemChecked(i, false);
                    }
                    break;
                case CheckState.Checked:
                    for (int i = 0; i < checkedListBoxMethods.Items.Count; i++)
                    {
                        checkedListBoxMethods.SetItemChecked(i, true);
                    }
                    break;
                case CheckState.Indeterminate:
                    break;
            }
            skip = false;
        }

        /// <summary>
        /// Same pattern as the PreMethod master, applied to the PCR list.
        /// </summary>
        private void checkBoxPCR_CheckedChanged(object sender, EventArgs e)
        {
            skip = true;
            switch (checkBoxPCR.CheckState)
            {
                case CheckState.Unchecked:
                    for (int i = 0; i < checkedListBoxPCR.Items.Count; i++)
                    {
                        checkedListBoxPCR.SetItemChecked(i, false);
                    }
                    break;
                case CheckState.Checked:
                    for (int i = 0; i < checkedListBoxPCR.Items.Count; i++)
                    {
                        checkedListBoxPCR.SetItemChecked(i, true);
                    }
                    break;
                case CheckState.Indeterminate:
                    break;
            }
            skip = false;
        }

        /// <summary>
        /// Builds the same filtered document as Save As and Copy and shows it in FormPreview; the
        /// button is hidden in the designer.
        /// </summary>
        private void btPreview_Click(object sender, EventArgs e)
        {
            var doc = XDocument.Parse(this.xml);

            var preMethodsXml = doc.Root.Elements("PreMethod");
            var methodsXml = doc.Root.Elements("Method");

            // Any state other than Off checked writes true and asks for confirmation; answering No
            // ends the handler with no output.
            if (this.radioButtonOff.Checked)
            {
                doc.Root.Element("DeleteAllMethods").Value = "false";
            }
            else
            {
                doc.Root.Element("DeleteAllMethods").Value = "true";
                if (MessageBox.Show("Delete all existing content from device.\nAre you sure?", @"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return;
                }
            }

            // Method and PCR names share one list because both kinds are Method elements in the
            // XML.
            List<string> selectedPreMethods = this.checkedListBoxPreMethods.CheckedItems.Cast<string>().ToList();
            List<string> selectedMethodsAndPCR = this.checkedListBoxMethods.CheckedItems.Cast<string>().ToList();
            selectedMethodsAndPCR.AddRange(this.checkedListBoxPCR.CheckedItems.Cast<string>().ToList());

            // The ToList calls must run before the Remove calls below, because a lazy query over
            // the root would find nothing once the elements are detached; every element whose
            // methodName is checked is kept, repeats included.
            List<XElement> exportPreMethods = preMethodsXml.Where(x => selectedPreMethods.Contains(x.Attribute("methodName").Value)).ToList();
            List<XElement> exportMethodsAndPCR = methodsXml.Where(x => selectedMethodsAndPCR.Contains(x.Attribute("methodName").Value)).ToList();

            // Removed elements are detached, so Add reattaches the same objects: the selected
            // PreMethods, then the selected Methods, end up after the root's other children in
            // their original relative order.
            doc.Root.Elements("PreMethod").Remove();
            doc.Root.Elements("Method").Remove();

            doc.Root.Add(exportPreMethods);
            doc.Root.Add(exportMethodsAndPCR);

            // FormPreview takes an XmlDocument, so the root is carried over through its string
            // form.
            var document = new XmlDocument();
            document.LoadXml(doc.Root.ToString());

            var preview = new FormPreview(document);
            preview.Show();
        }

        /// <summary>
        /// Cancelling the save dialog leaves this form open for another try; only a finished or
        /// failed write closes it.
        /// </summary>
        private void btExport_Click(object sender, EventArgs e)
        {
            var doc = XDocument.Parse(this.xml);

            var preMethodsXml = doc.Root.Elements("PreMethod");
            var methodsXml = doc.Root.Elements("Method");

            if (this.radioButtonOff.Checked)
            {
                doc.Root.Element("DeleteAllMethods").Value = "false";
            }
            else
            {
                doc.Root.Element("DeleteAllMethods").Value = "true";
                if (MessageBox.Show("Delete all existing content from device.\nAre you sure?", @"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return;
                }
            }

            List<string> selectedPreMethods = this.checkedListBoxPreMethods.CheckedItems.Cast<string>().ToList();
            List<string> selectedMethodsAndPCR = this.checkedListBoxMethods.CheckedItems.Cast<string>().ToList();
            selectedMethodsAndPCR.AddRange(this.checkedListBoxPCR.CheckedItems.Cast<string>().ToList());

            List<XElement> exportPreMethods = preMethodsXml.Where(x => selectedPreMethods.Contains(x.Attribute("methodName").Value)).ToList();
            List<XElement> exportMethodsAndPCR = methodsXml.Where(x => selectedMethodsAndPCR.Contains(x.Attribute("methodName").Value)).ToList();

            doc.Root.Elements("PreMethod").Remove();
            doc.Root.Elements("Method").Remove();

            doc.Root.Add(exportPreMethods);
            doc.Root.Add(exportMethodsAndPCR);

            // This serialization is used only for the size check; the file itself is written later
            // by doc.Save.
            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = false;

            TextWriter tw = new Utf8StringWriter();
            XmlWriter writer = XmlWriter.Create(tw, settings);
            doc.Save(writer);
            writer.Flush();
            writer.Close();

            var xml = tw.ToString();
            tw.Dispose();

            // 512000 is 500 × 1024 and is compared with the string's character count, not its byte
            // size; 512,001 characters triggers the warning, and Cancel, the default button, stops
            // the export.
            if (xml.Length > 512000)
            {
                if (MessageBox.Show("Exported MethodSet XML size is greater than 500 KiB.\n\n" +
                    "Transfering large MethodSet XML to ODTC by SiLA protocol is not recommended!\n" +
                    "You should reduce the number of exported items and transfer smaller Sub-Sets behind each other. Be sure to disable 'Delete All Existing Content From Device' for following Sets", "Export Size Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                {
                    return;
                }
            }

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = @"Method Set (*.xml)|*.xml";
            saveFileDialog.FileName = this.fileName + @".xml";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Writes the filtered XDocument directly, not the string measured above.
                    doc.Save(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error saving file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Abort tells the caller the write failed; neither property has been set at
                    // this point.
                    this.DialogResult = DialogResult.Abort;
                    this.Close();
                    return;
                }
                
                this.PathToMethodSetXML = saveFileDialog.FileName;

                // Only the root element is saved, indented because of SaveOptions.None, and this
                // string rather than the measured one is converted.
                var sw = new StringWriter();
                doc.Root.Save(sw, SaveOptions.None);

                this.ExportedParameterSetXML = this.core.ConvertToSiLAParameterSet(sw.ToString());
                sw.Dispose();

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default, and an XmlWriter over a TextWriter takes its
        /// declared encoding from the writer rather than from XmlWriterSettings, so this override
        /// makes the declaration say UTF-8.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        /// <summary>
        /// Builds the same filtered document and runs the same size check, then converts the whole
        /// serialized document and puts the result on the clipboard; the form stays open and no
        /// property is set.
        /// </summary>
        private void btParamsXML_Click(object sender, EventArgs e)
        {
            var doc = XDocument.Parse(this.xml);

            var preMethodsXml = doc.Root.Elements("PreMethod");
            var methodsXml = doc.Root.Elements("Method");

            if (this.radioButtonOff.Checked)
            {
                doc.Root.Element("DeleteAllMethods").Value = "false";
            }
            else
            {
                doc.Root.Element("DeleteAllMethods").Value = "true";
                if (MessageBox.Show("Delete all existing content from device.\nAre you sure?", @"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return;
                }
            }

            List<string> selectedPreMethods = this.checkedListBoxPreMethods.CheckedItems.Cast<string>().ToList();
            List<string> selectedMethodsAndPCR = this.checkedListBoxMethods.CheckedItems.Cast<string>().ToList();
            selectedMethodsAndPCR.AddRange(this.checkedListBoxPCR.CheckedItems.Cast<string>().ToList());

            List<XElement> exportPreMethods = preMethodsXml.Where(x => selectedPreMethods.Contains(x.Attribute("methodName").Value)).ToList();
            List<XElement> exportMethodsAndPCR = methodsXml.Where(x => selectedMethodsAndPCR.Contains(x.Attribute("methodName").Value)).ToList();

            doc.Root.Elements("PreMethod").Remove();
            doc.Root.Elements("Method").Remove();

            doc.Root.Add(exportPreMethods);
            doc.Root.Add(exportMethodsAndPCR);

            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = false;

            TextWriter tw = new Utf8StringWriter();
            XmlWriter writer = XmlWriter.Create(tw, settings);
            doc.Save(writer);
            writer.Flush();
            writer.Close();

            var xml = tw.ToString();
            tw.Dispose();

            if (xml.Length > 512000)
            {
                if (MessageBox.Show("Exported MethodSet XML size is greater than 500 KiB.\n\n" +
                    "Transfering large MethodSet XML to ODTC by SiLA protocol is not recommended!\n" +
                    "You should reduce the number of exported items and transfer smaller Sub-Sets behind each other. Be sure to disable 'Delete All Existing Content From Device' for following Sets", "Export Size Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                {
                    return;
                }
            }

            // A failure in the conversion or in the clipboard call is reported in the same error
            // box.
            try
            {
                Clipboard.SetText(this.core.ConvertToSiLAParameterSet(xml));
                MessageBox.Show(@"Copied ParameterSet XML to Clipboard");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Copy ParameterSet Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes; outside a master-driven loop, any item
        /// toggle marks the master Indeterminate.
        /// </summary>
        private void checkedListBoxPreMethods_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if(!skip)
                checkBoxPreMethods.CheckState = CheckState.Indeterminate;
        }

        /// <summary>
        /// Same guard as the PreMethod list, for the method master.
        /// </summary>
        private void checkedListBoxMethods_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!skip)
                checkBoxMethods.CheckState = CheckState.Indeterminate;
        }

        /// <summary>
        /// Same guard as the PreMethod list, for the PCR master.
        /// </summary>
        private void checkedListBoxPCR_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!skip)
                checkBoxPCR.CheckState = CheckState.Indeterminate;
        }

        #region Windows Form Designer generated Code

        protected override void Dispose(bool disposing)
        {
            if (disposing&&components!=null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Besides layout, this wires the master CheckedChanged, list ItemCheck and button Click
        /// handlers; btCancel is both the CancelButton and DialogResult.Cancel, so Esc or a click
        /// closes the form with Cancel, while btWarningZero and btPreview start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonOn = new System.Windows.Forms.RadioButton();
            this.radioButtonOff = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxPreMethods = new System.Windows.Forms.CheckBox();
            this.checkedListBoxPreMethods = new System.Windows.Forms.CheckedListBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btWarningZero = new System.Windows.Forms.Button();
            this.checkBoxMethods = new System.Windows.Forms.CheckBox();
            this.checkedListBoxMethods = new System.Windows.Forms.CheckedListBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.checkBoxPCR = new System.Windows.Forms.CheckBox();
            this.checkedListBoxPCR = new System.Windows.Forms.CheckedListBox();
            this.btExport = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btPreview = new System.Windows.Forms.Button();
            this.btParamsXML = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.radioButtonOn);
            this.groupBox1.Controls.Add(this.radioButtonOff);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(701, 104);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Delete All Existing Content From Device";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(689, 45);
            this.label1.TabIndex = 2;
            this.label1.Text = "replaceMe";
            // 
            // radioButtonOn
            // 
            this.radioButtonOn.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonOn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonOn.Location = new System.Drawing.Point(417, 23);
            this.radioButtonOn.Name = "radioButtonOn";
            this.radioButtonOn.Size = new System.Drawing.Size(85, 23);
            this.radioButtonOn.TabIndex = 3;
            this.radioButtonOn.TabStop = true;
            this.radioButtonOn.Text = "On";
            this.radioButtonOn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonOn.UseVisualStyleBackColor = true;
            // 
            // radioButtonOff
            // 
            this.radioButtonOff.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioButtonOff.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.ActiveCaption;
            this.radioButtonOff.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonOff.Location = new System.Drawing.Point(158, 23);
            this.radioButtonOff.Name = "radioButtonOff";
            this.radioButtonOff.Size = new System.Drawing.Size(85, 23);
            this.radioButtonOff.TabIndex = 2;
            this.radioButtonOff.TabStop = true;
            this.radioButtonOff.Text = "Off (Default)";
            this.radioButtonOff.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButtonOff.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.checkBoxPreMethods);
            this.groupBox2.Controls.Add(this.checkedListBoxPreMethods);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(12, 122);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(701, 159);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Export Temperature Initialization Steps";
            // 
            // checkBoxPreMethods
            // 
            this.checkBoxPreMethods.AutoSize = true;
            this.checkBoxPreMethods.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxPreMethods.Location = new System.Drawing.Point(9, 26);
            this.checkBoxPreMethods.Name = "checkBoxPreMethods";
            this.checkBoxPreMethods.Size = new System.Drawing.Size(107, 17);
            this.checkBoxPreMethods.TabIndex = 11;
            this.checkBoxPreMethods.Text = "Select All / None";
            this.checkBoxPreMethods.UseVisualStyleBackColor = true;
            this.checkBoxPreMethods.CheckedChanged += new System.EventHandler(this.checkBoxPreMethods_CheckedChanged);
            // 
            // checkedListBoxPreMethods
            // 
            this.checkedListBoxPreMethods.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxPreMethods.CheckOnClick = true;
            this.checkedListBoxPreMethods.ColumnWidth = 200;
            this.checkedListBoxPreMethods.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkedListBoxPreMethods.FormattingEnabled = true;
            this.checkedListBoxPreMethods.Location = new System.Drawing.Point(6, 49);
            this.checkedListBoxPreMethods.MultiColumn = true;
            this.checkedListBoxPreMethods.Name = "checkedListBoxPreMethods";
            this.checkedListBoxPreMethods.Size = new System.Drawing.Size(689, 94);
            this.checkedListBoxPreMethods.TabIndex = 12;
            this.checkedListBoxPreMethods.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxPreMethods_ItemCheck);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.btWarningZero);
            this.groupBox3.Controls.Add(this.checkBoxMethods);
            this.groupBox3.Controls.Add(this.checkedListBoxMethods);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(12, 287);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(701, 159);
            this.groupBox3.TabIndex = 13;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Export Methods";
            // 
            // btWarningZero
            // 
            this.btWarningZero.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btWarningZero.FlatAppearance.BorderSize = 0;
            this.btWarningZero.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btWarningZero.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btWarningZero.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btWarningZero.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btWarningZero.Image = global::MethodEditor.Properties.Resources.warning;
            this.btWarningZero.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btWarningZero.Location = new System.Drawing.Point(431, 18);
            this.btWarningZero.Name = "btWarningZero";
            this.btWarningZero.Size = new System.Drawing.Size(264, 31);
            this.btWarningZero.TabIndex = 2;
            this.btWarningZero.TabStop = false;
            this.btWarningZero.Text = " Methods with zero Step count can\'t be exported!";
            this.btWarningZero.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btWarningZero.UseVisualStyleBackColor = true;
            this.btWarningZero.Visible = false;
            // 
            // checkBoxMethods
            // 
            this.checkBoxMethods.AutoSize = true;
            this.checkBoxMethods.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxMethods.Location = new System.Drawing.Point(9, 26);
            this.checkBoxMethods.Name = "checkBoxMethods";
            this.checkBoxMethods.Size = new System.Drawing.Size(107, 17);
            this.checkBoxMethods.TabIndex = 14;
            this.checkBoxMethods.Text = "Select All / None";
            this.checkBoxMethods.UseVisualStyleBackColor = true;
            this.checkBoxMethods.CheckedChanged += new System.EventHandler(this.checkBoxMethods_CheckedChanged);
            // 
            // checkedListBoxMethods
            // 
            this.checkedListBoxMethods.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxMethods.CheckOnClick = true;
            this.checkedListBoxMethods.ColumnWidth = 200;
            this.checkedListBoxMethods.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkedListBoxMethods.FormattingEnabled = true;
            this.checkedListBoxMethods.Location = new System.Drawing.Point(6, 55);
            this.checkedListBoxMethods.MultiColumn = true;
            this.checkedListBoxMethods.Name = "checkedListBoxMethods";
            this.checkedListBoxMethods.Size = new System.Drawing.Size(689, 94);
            this.checkedListBoxMethods.TabIndex = 15;
            this.checkedListBoxMethods.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxMethods_ItemCheck);
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.Controls.Add(this.checkBoxPCR);
            this.groupBox4.Controls.Add(this.checkedListBoxPCR);
            this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox4.Location = new System.Drawing.Point(12, 452);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(701, 159);
            this.groupBox4.TabIndex = 20;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Export PCRs";
            // 
            // checkBoxPCR
            // 
            this.checkBoxPCR.AutoSize = true;
            this.checkBoxPCR.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxPCR.Location = new System.Drawing.Point(9, 26);
            this.checkBoxPCR.Name = "checkBoxPCR";
            this.checkBoxPCR.Size = new System.Drawing.Size(107, 17);
            this.checkBoxPCR.TabIndex = 21;
            this.checkBoxPCR.Text = "Select All / None";
            this.checkBoxPCR.UseVisualStyleBackColor = true;
            this.checkBoxPCR.CheckedChanged += new System.EventHandler(this.checkBoxPCR_CheckedChanged);
            // 
            // checkedListBoxPCR
            // 
            this.checkedListBoxPCR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxPCR.CheckOnClick = true;
            this.checkedListBoxPCR.ColumnWidth = 200;
            this.checkedListBoxPCR.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkedListBoxPCR.FormattingEnabled = true;
            this.checkedListBoxPCR.Location = new System.Drawing.Point(6, 49);
            this.checkedListBoxPCR.MultiColumn = true;
            this.checkedListBoxPCR.Name = "checkedListBoxPCR";
            this.checkedListBoxPCR.Size = new System.Drawing.Size(689, 94);
            this.checkedListBoxPCR.TabIndex = 22;
            this.checkedListBoxPCR.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxPCR_ItemCheck);
            // 
            // btExport
            // 
            this.btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btExport.Location = new System.Drawing.Point(557, 624);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(75, 23);
            this.btExport.TabIndex = 32;
            this.btExport.Text = "Save As...";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(638, 624);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 33;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btPreview
            // 
            this.btPreview.Location = new System.Drawing.Point(151, 624);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(75, 23);
            this.btPreview.TabIndex = 31;
            this.btPreview.Text = "Preview";
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Visible = false;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // btParamsXML
            // 
            this.btParamsXML.Location = new System.Drawing.Point(12, 624);
            this.btParamsXML.Name = "btParamsXML";
            this.btParamsXML.Size = new System.Drawing.Size(133, 23);
            this.btParamsXML.TabIndex = 30;
            this.btParamsXML.Text = "Copy SiLA ParamsXML";
            this.btParamsXML.UseVisualStyleBackColor = true;
            this.btParamsXML.Click += new System.EventHandler(this.btParamsXML_Click);
            // 
            // FormExportMethodSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(725, 659);
            this.Controls.Add(this.btParamsXML);
            this.Controls.Add(this.btPreview);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExportMethodSet";
            this.ShowInTaskbar = false;
            this.Text = "Export MethodSet";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox groupBox1;
        private RadioButton radioButtonOn;
        /// <summary>
        /// This is the only radio button whose Checked value the handlers read; it alone decides
        /// whether DeleteAllMethods is written as false.
        /// </summary>
        private RadioButton radioButtonOff;
        private GroupBox groupBox2;
        private CheckedListBox checkedListBoxPreMethods;
        private CheckBox checkBoxPreMethods;
        private GroupBox groupBox3;
        private CheckBox checkBoxMethods;
        private CheckedListBox checkedListBoxMethods;
        private GroupBox groupBox4;
        private CheckBox checkBoxPCR;
        private CheckedListBox checkedListBoxPCR;
        private Button btExport;
        private Button btCancel;
        private Button btPreview;
        private Button btParamsXML;
        private Label label1;
        /// <summary>
        /// Made visible by the constructor when any Method in the first export has no Step child.
        /// </summary>
        private Button btWarningZero;
        /// <summary>
        /// True only while a master handler is changing item checks, so the ItemCheck handlers
        /// leave the master's state alone.
        /// </summary>
        private bool skip;
    }
}
