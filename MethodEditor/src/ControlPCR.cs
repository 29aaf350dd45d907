/*
 * A WinForms user control edits the steps of a PCR run: optional initial denaturation,
 * denaturation, annealing (hidden in two-step mode), elongation, optional final extension and
 * optional cooling. Each step has a temperature and a duration, and the run has a cycle count.
 * SetPcr loads a Pcr struct into the spin boxes, check boxes and radio buttons, and GetPcr reads
 * them back, leaving unticked or hidden steps null. After SetPcr has run once, each user edit
 * raises ValuesChanged, whose bool result lets a listener reject the edit; the spin box then goes
 * back to the value stored in its Tag. ChangeTemperature pushes a temperature into one step
 * through the same path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using MECore;
using MECore.Utility;

namespace MethodEditor
{
    /// <summary>
    /// User control which lets the user set up the steps of a PCR.
    /// </summary>
    internal class ControlPCR : UserControl
    {
        /// <summary>
        /// Listeners return false to reject a spin box edit. Because the delegate returns a value,
        /// a multicast invocation yields only the last subscriber's result. The check box, radio
        /// button and post-rejection notifications ignore the result.
        /// </summary>
        internal event Func<object, EventArgs, bool> ValuesChanged;
        /// <summary>
        /// Default cycle count used by GetDefaultPcr; in that object initializer the left-hand
        /// cycles is the Pcr field and the right-hand one is this constant.
        /// </summary>
        private const byte cycles = 1;

        /// <summary>
        /// Defaults returned by GetDefaultPcr. SetPcr also uses the nullable-step values as
        /// fallbacks when the incoming Pcr leaves a step null, so a disabled or hidden spin box
        /// still holds a valid value if the step is re-enabled later.
        /// </summary>
        private static readonly decimal initialDenaturation = 95;
        private static readonly decimal initialDenaturationDuration = 300;
        private static readonly decimal denaturation = 95;
        private static readonly decimal denaturationDuration = 15;
        private static readonly decimal annealing = 50;
        private static readonly decimal annealingDuration = 15;
        private static readonly decimal elongation = 72;
        private static readonly decimal elongationDuration = 15;
        private static readonly decimal finalExtension = 72;
        private static readonly decimal finalExtensionDuration = 180;
        private static readonly decimal cooling = 10;
        private static readonly decimal coolingDuration = 20;

        /// <summary>
        /// Starts true, so values and check states set during construction raise no ValuesChanged.
        /// Only SetPcr clears it, so the control reports no edits and rejects nothing until SetPcr
        /// has been called once.
        /// </summary>
        private bool _skipValuesChanged = true;

        private IContainer components;
        private GroupBox groupBox2;
        private RadioButton radioButtonTwoStep;
        private RadioButton radioButtonThreeStep;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label6;
        private Label label5;
        private NumericUpDown numericUpDownC;
        private Label label4;
        private Label label3;
        private NumericUpDown numericUpDownFE;
        private Label label2;
        private Label label1;
        private NumericUpDown numericUpDownE;
        private NumericUpDown numericUpDownD;
        private NumericUpDown numericUpDownA;
        private CheckBox checkBoxInitialDenaturation;
        private CheckBox checkBoxCooling;
        private CheckBox checkBoxFinalExtension;
        private NumericUpDown numericUpDownIDD;
        private NumericUpDown numericUpDownDD;
        private NumericUpDown numericUpDownAD;
        private NumericUpDown numericUpDownED;
        private NumericUpDown numericUpDownFED;
        private NumericUpDown numericUpDownCD;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private NumericUpDown numericUpDownCycles;
        private Label label16;
        private Label label15;
        private Label label14;
        private Label label13;
        private Label label17;
        private Label label18;
        private Label label19;
        private NumericUpDown numericUpDownID;
        private Label label7;
        private Label label8;
        private Chart chart1;

        /// <summary>
        /// Creates a new ControlPCR.
        /// </summary>
        public ControlPCR()
        {
            // Must run before anything touches the child controls, which are null until it creates
            // them. Because _skipValuesChanged is already true, the designer's Value and Checked
            // assignments raise no ValuesChanged.
            InitializeComponent();

            // setup some formatting
            tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;

            using (SolidBrush brush = new SolidBrush(Color.Red))
            using (Graphics graphics = this.CreateGraphics())
                graphics.FillRectangle(brush, new Rectangle(0, 0, 200, 300));
        }

        /// <summary>
        /// Builds a Pcr with every optional step present, so loading it through SetPcr gives a
        /// three-step run with all check boxes ticked and one cycle.
        /// </summary>
        public Pcr GetDefaultPcr()
        {
            return new Pcr
            {
                initialDenaturation = initialDenaturation,
                initialDenaturationDuration = initialDenaturationDuration,
                denaturation = denaturation,
                denaturationDuration = denaturationDuration,
                annealing = annealing,
                annealingDuration = annealingDuration,
                elongation = elongation,
                elongationDuration = elongationDuration,
                finalExtension = finalExtension,
                finalExtensionDuration = finalExtensionDuration,
                cooling = cooling,
                coolingDuration = coolingDuration,
                cycles = cycles
            };
        }
        /// <summary>
        /// Retrieve a Pcr object for this control.
        /// </summary>
        /// <returns>A PCR object with all parameters that the control can give.</returns>
        public Pcr GetPcr()
        {
            // All nullable fields start null. Each optional block below fills both its step's
            // temperature and duration or neither, so a pair from GetPcr is always both set or
            // both null.
            Pcr pcr = new Pcr();

            if (checkBoxInitialDenaturation.Checked)
            {
                pcr.initialDenaturation = numericUpDownID.Value.Round2();
                pcr.initialDenaturationDuration = numericUpDownIDD.Value.Round1();
            }

            // Denaturation and elongation are mandatory steps, so they are read whatever the check
            // boxes say.
            pcr.denaturation = numericUpDownD.Value.Round2();
            pcr.denaturationDuration = numericUpDownDD.Value.Round1();

            // In two-step mode annealing and its duration stay null, even though the hidden spin
            // boxes still hold values.
            if (radioButtonThreeStep.Checked)
            {
                pcr.annealing = numericUpDownA.Value.Round2();
                pcr.annealingDuration = numericUpDownAD.Value.Round1();
            }

            pcr.elongation = numericUpDownE.Value.Round2();
            pcr.elongationDuration = numericUpDownED.Value.Round1();

            if (checkBoxFinalExtension.Checked)
            {
                pcr.finalExtension = numericUpDownFE.Value.Round2();
                pcr.finalExtensionDuration = numericUpDownFED.Value.Round1();
            }

            if (checkBoxCooling.Checked)
            {
                pcr.cooling = numericUpDownC.Value.Round2();
                pcr.coolingDuration = numericUpDownCD.Value.Round1();
            }

            // InitializeComponent sets no Minimum or Maximum for the cycles spin box, so it keeps
            // the NumericUpDown default range of 0 to 100 and the cast to byte cannot overflow.
            pcr.cycles = (byte)numericUpDownCycles.Value;

            return pcr;
        }

        /// <summary>
        /// Set the parameters of this control with a pcr object.
        /// </summary>
        /// <param name="pcr"></param>
        public void SetPcr(Pcr pcr)
        {
            // Suppresses rejections and notifications while fields are loaded one by one, so
            // listeners never see the mix of old and new values in between.
            _skipValuesChanged = true;

            this.numericUpDownID.Value = pcr.initialDenaturation ?? initialDenaturation;
            // Each handler is called explicitly because ValueChanged fires only when the value
            // actually differs. The call stores the value in the spin box's Tag, which the
            // handlers later use as the value to go back to, so every Tag is filled before any
            // rejection can happen.
            numericUpDownID_ValueChanged(this.numericUpDownID, null);

            this.numericUpDownIDD.Value = pcr.initialDenaturationDuration ?? initialDenaturationDuration;
            numericUpDownIDD_ValueChanged(this.numericUpDownIDD, null);

            // Non-nullable fields must already lie within the spin box range (4 to 99 for
            // temperatures), or the Value setter throws ArgumentOutOfRangeException. That happens,
            // for example, with a default Pcr, whose denaturation is 0.
            this.numericUpDownD.Value = pcr.denaturation;
            numericUpDownD_ValueChanged(this.numericUpDownD, null);

            this.numericUpDownDD.Value = pcr.denaturationDuration;
            numericUpDownDD_ValueChanged(this.numericUpDownDD, null);

            this.numericUpDownA.Value = pcr.annealing ?? annealing;
            numericUpDownA_ValueChanged(this.numericUpDownA, null);

            this.numericUpDownAD.Value = pcr.annealingDuration ?? annealingDuration;
            numericUpDownAD_ValueChanged(this.numericUpDownAD, null);

            this.numericUpDownE.Value = pcr.elongation;
            numericUpDownE_ValueChanged(this.numericUpDownE, null);

            this.numericUpDownED.Value = pcr.elongationDuration;
            numericUpDownED_ValueChanged(this.numericUpDownED, null);

            this.numericUpDownFE.Value = pcr.finalExtension ?? finalExtension;
            numericUpDownFE_ValueChanged(this.numericUpDownFE, null);

            this.numericUpDownFED.Value = pcr.finalExtensionDuration ?? finalExtensionDuration;
            numericUpDownFED_ValueChanged(this.numericUpDownFED, null);

            this.numericUpDownC.Value = pcr.cooling ?? cooling;
            numericUpDownC_ValueChanged(this.numericUpDownC, null);

            this.numericUpDownCD.Value = pcr.coolingDuration ?? coolingDuration;
            numericUpDownCD_ValueChanged(this.numericUpDownCD, null);

            // A cycle count above 100 exceeds the spin box's default maximum and throws here.
            this.numericUpDownCycles.Value = pcr.cycles;
            numericUpDownCycles_ValueChanged(this.numericUpDownCycles, null);

            // Check state comes only from the temperature field of each pair. Setting it raises
            // CheckedChanged only on a real change, which enables or disables the row while
            // _skipValuesChanged keeps the notification quiet.
            checkBoxInitialDenaturation.Checked = pcr.initialDenaturation != null;
            checkBoxFinalExtension.Checked = pcr.finalExtension != null;
            checkBoxCooling.Checked = pcr.cooling != null;

            // Only radioButtonThreeStep has a CheckedChanged handler, so its state decides whether
            // the annealing row is shown.
            if (pcr.annealing == null)
            {
                radioButtonThreeStep.Checked = false;
                radioButtonTwoStep.Checked = true;
            }
            else
            {
                radioButtonThreeStep.Checked = true;
                radioButtonTwoStep.Checked = false;
            }

            // From here on every value, check or mode change is reported through ValuesChanged.
            _skipValuesChanged = false;
        }

        /// <summary>
        /// Change temperature of a certain part manually.
        /// </summary>
        /// <param name="property">What part of the PCR should be changed.</param>
        /// <param name="temperature">The new temperature.</param>
        public void ChangeTemperature(string property, double temperature)
        {
            // Assigning the converted value to a spin box raises that box's ValueChanged handler,
            // so listeners can reject it like a user edit. A value outside 4 to 99, such as 120,
            // makes the Value setter throw instead, which the catch below handles.
            decimal temp = Convert.ToDecimal(temperature).Round0();

            try
            {
                // Matching ignores case, so "fe" and "FE" both select final extension. Durations
                // and cycles cannot be set here, and an unknown key changes nothing. A null
                // property throws NullReferenceException, which the catch does not handle.
                switch (property.ToUpper())
                {
                    case "ID":
                        this.numericUpDownID.Value = temp;
                        break;
                    case "D":
                        this.numericUpDownD.Value = temp;
                        break;
                    case "A":
                        this.numericUpDownA.Value = temp;
                        break;
                    case "E":
                        this.numericUpDownE.Value = temp;
                        break;
                    case "FE":
                        this.numericUpDownFE.Value = temp;
                        break;
                    case "C":
                        this.numericUpDownC.Value = temp;
                        break;
                    default:
                        // we can't do anything
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // whatever the operation is, it resulted in an invalid value which is not possible
                // we need to falsify the operation all together
                // and we can do it with the same methode as the check boxes
                ValuesChanged?.Invoke(this, null);
            }
        }

        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {

        }

        /// <summary>
        /// Toggle the enabled state of all controls related to this check box.
        /// </summary>
        private void checkBoxInitialDenaturation_CheckedChanged(object sender, EventArgs e)
        {
            // Enabled only affects display and input. GetPcr reads the check box itself, not the
            // Enabled state, to decide whether the step is included.
            if (checkBoxInitialDenaturation.Checked)
            {
                label1.Enabled = true;
                this.numericUpDownID.Enabled = true;
                label7.Enabled = true;

                this.numericUpDownIDD.Enabled = true;
                label13.Enabled = true;
            }
            else
            {
                label1.Enabled = false;
                this.numericUpDownID.Enabled = false;
                label7.Enabled = false;

                this.numericUpDownIDD.Enabled = false;
                label13.Enabled = false;
            }

            // Unlike the spin box handlers, this ignores the listeners' bool result, so ticking or
            // unticking a step cannot be rejected.
            if (!_skipValuesChanged)
            {
                ValuesChanged?.Invoke(this, null);
            }
        }
        /// <summary>
        /// Toggle the enabled state of all controls related to this check box.
        /// </summary>
        private void checkBoxFinalExtension_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern as the initial denaturation row, applied to the final extension
            // temperature, duration and their unit labels.
            if (checkBoxFinalExtension.Checked)
            {
                label5.Enabled = true;
                this.numericUpDownFE.Enabled = true;
                label11.Enabled = true;

                this.numericUpDownFED.Enabled = true;
                label17.Enabled = true;
            }
            else
            {
                label5.Enabled = false;
                this.numericUpDownFE.Enabled = false;
                label11.Enabled = false;

                this.numericUpDownFED.Enabled = false;
                label17.Enabled = false;
            }

            if (!_skipValuesChanged)
            {
                ValuesChanged?.Invoke(this, null);
            }
        }
        /// <summary>
        /// Toggle the enabled state of all controls related to this check box.
        /// </summary>
        private void checkBoxCooling_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern again for the cooling temperature, duration and unit labels.
            if (checkBoxCooling.Checked)
            {
                label6.Enabled = true;
                this.numericUpDownC.Enabled = true;
                label12.Enabled = true;

                this.numericUpDownCD.Enabled = true;
                label18.Enabled = true;
            }
            else
            {
                label6.Enabled = false;
                this.numericUpDownC.Enabled = false;
                label12.Enabled = false;

                this.numericUpDownCD.Enabled = false;
                label18.Enabled = false;
            }

            if (!_skipValuesChanged)
            {
                ValuesChanged?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Toggle the visibility of all controls related to this radio button.
        /// </summary>
        private void radioButtonThreeStep_CheckedChanged(object sender, EventArgs e)
        {
            // Row 2 of tableLayoutPanel1 holds the annealing name, temperature, °C, duration and s
            // controls, so the loop hides or shows that whole row. label4 is renamed because in
            // two-step mode the elongation row covers both steps. Only this button has a handler:
            // checking the two-step button unchecks this one because both sit in groupBox2.
            if (radioButtonThreeStep.Checked)
            {
                // enable 3 step stuff
                for (int i = 0; i < tableLayoutPanel1.ColumnCount; i++)
                {
                    Control c = tableLayoutPanel1.GetControlFromPosition(i, 2);

                    if (c != null)
                    {
                        c.Visible = true;
                    }
                }

                label4.Text = "Elongation";
            }
            else
            {
                // disable 3 step stuff
                for (int i = 0; i < tableLayoutPanel1.ColumnCount; i++)
                {
                    Control c = tableLayoutPanel1.GetControlFromPosition(i, 2);

                    if (c != null)
                    {
                        c.Visible = false;
                    }
                }

                label4.Text = "Annealing & Elongation";
            }

            if (!_skipValuesChanged)
            {
                ValuesChanged?.Invoke(this, null);
            }
        }

        // as I dislike to repeat myself too much, here all NumericUpDown Events

        private void numericUpDownID_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            // Tag holds this spin box's last accepted value. It is read as the value to restore,
            // then replaced with the new value before listeners are asked. A null Tag reads as 0,
            // which can only happen before SetPcr has filled it.
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    // The assignment above re-enters this handler because the value differs.
                    // Example: Tag is 95 and the user enters 99, and a listener rejects it.
                    // Assigning 95 records 95 and asks listeners again, this line sets Tag to 95
                    // again, and the final Invoke lets listeners re-read the restored value.
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same Tag-based rejection pattern as numericUpDownID_ValueChanged, for the initial
        /// denaturation duration.
        /// </summary>
        private void numericUpDownIDD_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }
    
        /// <summary>
        /// Same pattern for the denaturation temperature in row 1.
        /// </summary>
        private void numericUpDownD_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the denaturation duration.
        /// </summary>
        private void numericUpDownDD_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the annealing temperature in row 2, which is hidden in two-step mode
        /// but still reports edits.
        /// </summary>
        private void numericUpDownA_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the annealing duration.
        /// </summary>
        private void numericUpDownAD_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the elongation temperature in row 3.
        /// </summary>
        private void numericUpDownE_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the elongation duration.
        /// </summary>
        private void numericUpDownED_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the final extension temperature in row 4.
        /// </summary>
        private void numericUpDownFE_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the final extension duration.
        /// </summary>
        private void numericUpDownFED_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the cooling temperature in row 5.
        /// </summary>
        private void numericUpDownC_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the cooling duration.
        /// </summary>
        private void numericUpDownCD_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Same pattern for the cycle count. The restore path writes back a decimal that GetPcr
        /// later casts to byte.
        /// </summary>
        private void numericUpDownCycles_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            decimal newValue = nud.Value,
                    originalValue = nud.Tag == null ? 0 : (decimal)nud.Tag;
            nud.Tag = newValue;

            // obivously only do when ready
            if (!_skipValuesChanged)
            {
                // ask event listeners if thcan change
                if (!ValuesChanged(this, null))
                {
                    // event returned false, which means the new temperature is not attainable, so we reset to original value
                    nud.Value = originalValue;
                    nud.Tag = originalValue;

                    ValuesChanged?.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Disposes the designer's component container, then the base control, which also disposes
        /// the child controls in its Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. groupBox2 holds the mode radio buttons. groupBox3 holds a hidden
        /// chart and a 10-column table with one step per row: 0 initial denaturation, 1
        /// denaturation, 2 annealing, 3 elongation plus cycles, 4 final extension, 5 cooling. The
        /// columns hold the check box, name, temperature, °C, duration and s. Temperature boxes
        /// allow 4 to 99 with two decimals, and duration boxes allow up to 57600 with one decimal.
        /// The chart starts with two points at the origin, and this class never makes it visible.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea chartArea1 = new ChartArea();
            Series series1 = new Series();
            DataPoint dataPoint1 = new DataPoint(0D, 0D);
            DataPoint dataPoint2 = new DataPoint(0D, 0D);
            this.groupBox2 = new GroupBox();
            this.radioButtonTwoStep = new RadioButton();
            this.radioButtonThreeStep = new RadioButton();
            this.groupBox3 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label5 = new Label();
            this.label9 = new Label();
            this.label13 = new Label();
            this.numericUpDownIDD = new NumericUpDown();
            this.numericUpDownC = new NumericUpDown();
            this.label4 = new Label();
            this.label3 = new Label();
            this.numericUpDownFE = new NumericUpDown();
            this.label2 = new Label();
            this.numericUpDownE = new NumericUpDown();
            this.checkBoxCooling = new CheckBox();
            this.checkBoxFinalExtension = new CheckBox();
            this.numericUpDownAD = new NumericUpDown();
            this.numericUpDownED = new NumericUpDown();
            this.numericUpDownFED = new NumericUpDown();
            this.numericUpDownCD = new NumericUpDown();
            this.label10 = new Label();
            this.label11 = new Label();
            this.label12 = new Label();
            this.label16 = new Label();
            this.label15 = new Label();
            this.label17 = new Label();
            this.label18 = new Label();
            this.label19 = new Label();
            this.label1 = new Label();
            this.checkBoxInitialDenaturation = new CheckBox();
            this.numericUpDownDD = new NumericUpDown();
            this.label14 = new Label();
            this.numericUpDownA = new NumericUpDown();
            this.numericUpDownD = new NumericUpDown();
            this.numericUpDownID = new NumericUpDown();
            this.label8 = new Label();
            this.numericUpDownCycles = new NumericUpDown();
            this.chart1 = new Chart();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.numericUpDownIDD)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownC)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownFE)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownE)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownAD)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownED)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownFED)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownCD)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownDD)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownA)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownD)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownID)).BeginInit();
            ((ISupportInitialize)(this.numericUpDownCycles)).BeginInit();
            ((ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.radioButtonTwoStep);
            this.groupBox2.Controls.Add(this.radioButtonThreeStep);
            this.groupBox2.Location = new Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(868, 73);
            this.groupBox2.TabIndex = 38;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "PCR Type Setup";
            // 
            // radioButtonTwoStep
            // 
            this.radioButtonTwoStep.AutoSize = true;
            this.radioButtonTwoStep.Location = new Point(195, 33);
            this.radioButtonTwoStep.Name = "radioButtonTwoStep";
            this.radioButtonTwoStep.Size = new Size(81, 17);
            this.radioButtonTwoStep.TabIndex = 1;
            this.radioButtonTwoStep.Text = "2-Step PCR";
            this.radioButtonTwoStep.UseVisualStyleBackColor = true;
            // 
            // radioButtonThreeStep
            // 
            this.radioButtonThreeStep.AutoSize = true;
            this.radioButtonThreeStep.Checked = true;
            this.radioButtonThreeStep.Location = new Point(25, 33);
            this.radioButtonThreeStep.Name = "radioButtonThreeStep";
            this.radioButtonThreeStep.Size = new Size(81, 17);
            this.radioButtonThreeStep.TabIndex = 0;
            this.radioButtonThreeStep.TabStop = true;
            this.radioButtonThreeStep.Text = "3-Step PCR";
            this.radioButtonThreeStep.UseVisualStyleBackColor = true;
            this.radioButtonThreeStep.CheckedChanged += new EventHandler(this.radioButtonThreeStep_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.tableLayoutPanel1);
            this.groupBox3.Controls.Add(this.chart1);
            this.groupBox3.Location = new Point(0, 79);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(868, 288);
            this.groupBox3.TabIndex = 39;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "PCR ";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.tableLayoutPanel1.ColumnCount = 10;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 58F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 67F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 55F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label6, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.label7, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.label5, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label9, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.label13, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownIDD, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownC, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.label4, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.label3, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownFE, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownE, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxCooling, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxFinalExtension, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownAD, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownED, 5, 3);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownFED, 5, 4);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownCD, 5, 5);
            this.tableLayoutPanel1.Controls.Add(this.label10, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.label11, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.label12, 3, 5);
            this.tableLayoutPanel1.Controls.Add(this.label16, 6, 3);
            this.tableLayoutPanel1.Controls.Add(this.label15, 6, 2);
            this.tableLayoutPanel1.Controls.Add(this.label17, 6, 4);
            this.tableLayoutPanel1.Controls.Add(this.label18, 6, 5);
            this.tableLayoutPanel1.Controls.Add(this.label19, 9, 3);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkBoxInitialDenaturation, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownDD, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.label14, 6, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownA, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownD, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownID, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label8, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.numericUpDownCycles, 8, 3);
            this.tableLayoutPanel1.Location = new Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tableLayoutPanel1.Size = new Size(537, 269);
            this.tableLayoutPanel1.TabIndex = 36;
            this.tableLayoutPanel1.CellPaint += new TableLayoutCellPaintEventHandler(this.tableLayoutPanel1_CellPaint);
            // 
            // label6
            // 
            this.label6.Anchor = AnchorStyles.Left;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(43, 213);
            this.label6.Name = "label6";
            this.label6.Size = new Size(42, 13);
            this.label6.TabIndex = 33;
            this.label6.Text = "Cooling";
            // 
            // label7
            // 
            this.label7.Anchor = AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Location = new Point(198, 13);
            this.label7.Margin = new Padding(0, 0, 3, 0);
            this.label7.Name = "label7";
            this.label7.Size = new Size(18, 13);
            this.label7.TabIndex = 39;
            this.label7.Text = "°C";
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(43, 173);
            this.label5.Name = "label5";
            this.label5.Size = new Size(78, 13);
            this.label5.TabIndex = 30;
            this.label5.Text = "Final Extension";
            // 
            // label9
            // 
            this.label9.Anchor = AnchorStyles.Left;
            this.label9.AutoSize = true;
            this.label9.Location = new Point(198, 53);
            this.label9.Margin = new Padding(0, 0, 3, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(18, 13);
            this.label9.TabIndex = 41;
            this.label9.Text = "°C";
            // 
            // label13
            // 
            this.label13.Anchor = AnchorStyles.Left;
            this.label13.AutoSize = true;
            this.label13.Location = new Point(340, 13);
            this.label13.Margin = new Padding(0, 0, 3, 0);
            this.label13.Name = "label13";
            this.label13.Size = new Size(12, 13);
            this.label13.TabIndex = 46;
            this.label13.Text = "s";
            // 
            // numericUpDownIDD
            // 
            this.numericUpDownIDD.Anchor = AnchorStyles.Left;
            this.numericUpDownIDD.DecimalPlaces = 1;
            this.numericUpDownIDD.Location = new Point(276, 10);
            this.numericUpDownIDD.Maximum = new decimal(new int[] { 57600, 0, 0, 0 });
            this.numericUpDownIDD.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownIDD.Name = "numericUpDownIDD";
            this.numericUpDownIDD.Size = new Size(61, 20);
            this.numericUpDownIDD.TabIndex = 20;
            this.numericUpDownIDD.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownIDD.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownIDD.ValueChanged += new EventHandler(this.numericUpDownIDD_ValueChanged);
            // 
            // numericUpDownC
            // 
            this.numericUpDownC.Anchor = AnchorStyles.Left;
            this.numericUpDownC.DecimalPlaces = 2;
            this.numericUpDownC.Location = new Point(143, 210);
            this.numericUpDownC.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.numericUpDownC.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownC.Name = "numericUpDownC";
            this.numericUpDownC.Size = new Size(52, 20);
            this.numericUpDownC.TabIndex = 34;
            this.numericUpDownC.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownC.Value = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownC.ValueChanged += new EventHandler(this.numericUpDownC_ValueChanged);
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(43, 133);
            this.label4.Name = "label4";
            this.label4.Size = new Size(57, 13);
            this.label4.TabIndex = 27;
            this.label4.Text = "Elongation";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(43, 93);
            this.label3.Name = "label3";
            this.label3.Size = new Size(54, 13);
            this.label3.TabIndex = 24;
            this.label3.Text = "Annealing";
            // 
            // numericUpDownFE
            // 
            this.numericUpDownFE.Anchor = AnchorStyles.Left;
            this.numericUpDownFE.DecimalPlaces = 2;
            this.numericUpDownFE.Location = new Point(143, 170);
            this.numericUpDownFE.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.numericUpDownFE.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownFE.Name = "numericUpDownFE";
            this.numericUpDownFE.Size = new Size(52, 20);
            this.numericUpDownFE.TabIndex = 31;
            this.numericUpDownFE.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownFE.Value = new decimal(new int[] { 72, 0, 0, 0 });
            this.numericUpDownFE.ValueChanged += new EventHandler(this.numericUpDownFE_ValueChanged);
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(43, 53);
            this.label2.Name = "label2";
            this.label2.Size = new Size(68, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Denaturation";
            // 
            // numericUpDownE
            // 
            this.numericUpDownE.Anchor = AnchorStyles.Left;
            this.numericUpDownE.DecimalPlaces = 2;
            this.numericUpDownE.Location = new Point(143, 130);
            this.numericUpDownE.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.numericUpDownE.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownE.Name = "numericUpDownE";
            this.numericUpDownE.Size = new Size(52, 20);
            this.numericUpDownE.TabIndex = 28;
            this.numericUpDownE.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownE.Value = new decimal(new int[] { 72, 0, 0, 0 });
            this.numericUpDownE.ValueChanged += new EventHandler(this.numericUpDownE_ValueChanged);
            // 
            // checkBoxCooling
            // 
            this.checkBoxCooling.Anchor = AnchorStyles.Right;
            this.checkBoxCooling.AutoSize = true;
            this.checkBoxCooling.Checked = true;
            this.checkBoxCooling.CheckState = CheckState.Checked;
            this.checkBoxCooling.Location = new Point(22, 211);
            this.checkBoxCooling.Name = "checkBoxCooling";
            this.checkBoxCooling.Padding = new Padding(0, 3, 0, 0);
            this.checkBoxCooling.Size = new Size(15, 17);
            this.checkBoxCooling.TabIndex = 37;
            this.checkBoxCooling.UseVisualStyleBackColor = true;
            this.checkBoxCooling.CheckedChanged += new EventHandler(this.checkBoxCooling_CheckedChanged);
            // 
            // checkBoxFinalExtension
            // 
            this.checkBoxFinalExtension.Anchor = AnchorStyles.Right;
            this.checkBoxFinalExtension.AutoSize = true;
            this.checkBoxFinalExtension.Checked = true;
            this.checkBoxFinalExtension.CheckState = CheckState.Checked;
            this.checkBoxFinalExtension.Location = new Point(22, 171);
            this.checkBoxFinalExtension.Name = "checkBoxFinalExtension";
            this.checkBoxFinalExtension.Padding = new Padding(0, 3, 0, 0);
            this.checkBoxFinalExtension.Size = new Size(15, 17);
            this.checkBoxFinalExtension.TabIndex = 38;
            this.checkBoxFinalExtension.UseVisualStyleBackColor = true;
            this.checkBoxFinalExtension.CheckedChanged += new EventHandler(this.checkBoxFinalExtension_CheckedChanged);
            // 
            // numericUpDownAD
            // 
            this.numericUpDownAD.Anchor = AnchorStyles.Left;
            this.numericUpDownAD.DecimalPlaces = 1;
            this.numericUpDownAD.Location = new Point(276, 90);
            this.numericUpDownAD.Maximum = new decimal(new int[] { 57600, 0, 0, 0 });
            this.numericUpDownAD.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownAD.Name = "numericUpDownAD";
            this.numericUpDownAD.Size = new Size(61, 20);
            this.numericUpDownAD.TabIndex = 26;
            this.numericUpDownAD.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownAD.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownAD.ValueChanged += new EventHandler(this.numericUpDownAD_ValueChanged);
            // 
            // numericUpDownED
            // 
            this.numericUpDownED.Anchor = AnchorStyles.Left;
            this.numericUpDownED.DecimalPlaces = 1;
            this.numericUpDownED.Location = new Point(276, 130);
            this.numericUpDownED.Maximum = new decimal(new int[] { 57600, 0, 0, 0 });
            this.numericUpDownED.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownED.Name = "numericUpDownED";
            this.numericUpDownED.Size = new Size(61, 20);
            this.numericUpDownED.TabIndex = 29;
            this.numericUpDownED.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownED.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownED.ValueChanged += new EventHandler(this.numericUpDownED_ValueChanged);
            // 
            // numericUpDownFED
            // 
            this.numericUpDownFED.Anchor = AnchorStyles.Left;
            this.numericUpDownFED.DecimalPlaces = 1;
            this.numericUpDownFED.Location = new Point(276, 170);
            this.numericUpDownFED.Maximum = new decimal(new int[] { 57600, 0, 0, 0 });
            this.numericUpDownFED.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownFED.Name = "numericUpDownFED";
            this.numericUpDownFED.Size = new Size(61, 20);
            this.numericUpDownFED.TabIndex = 32;
            this.numericUpDownFED.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownFED.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownFED.ValueChanged += new EventHandler(this.numericUpDownFED_ValueChanged);
            // 
            // numericUpDownCD
            // 
            this.numericUpDownCD.Anchor = AnchorStyles.Left;
            this.numericUpDownCD.DecimalPlaces = 1;
            this.numericUpDownCD.Location = new Point(276, 210);
            this.numericUpDownCD.Maximum = new decimal(new int[] { 57600, 0, 0, 0 });
            this.numericUpDownCD.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownCD.Name = "numericUpDownCD";
            this.numericUpDownCD.Size = new Size(61, 20);
            this.numericUpDownCD.TabIndex = 35;
            this.numericUpDownCD.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownCD.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownCD.ValueChanged += new EventHandler(this.numericUpDownCD_ValueChanged);
            // 
            // label10
            // 
            this.label10.Anchor = AnchorStyles.Left;
            this.label10.AutoSize = true;
            this.label10.Location = new Point(198, 133);
            this.label10.Margin = new Padding(0, 0, 3, 0);
            this.label10.Name = "label10";
            this.label10.Size = new Size(18, 13);
            this.label10.TabIndex = 42;
            this.label10.Text = "°C";
            // 
            // label11
            // 
            this.label11.Anchor = AnchorStyles.Left;
            this.label11.AutoSize = true;
            this.label11.Location = new Point(198, 173);
            this.label11.Margin = new Padding(0, 0, 3, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(18, 13);
            this.label11.TabIndex = 43;
            this.label11.Text = "°C";
            // 
            // label12
            // 
            this.label12.Anchor = AnchorStyles.Left;
            this.label12.AutoSize = true;
            this.label12.Location = new Point(198, 213);
            this.label12.Margin = new Padding(0, 0, 3, 0);
            this.label12.Name = "label12";
            this.label12.Size = new Size(18, 13);
            this.label12.TabIndex = 44;
            this.label12.Text = "°C";
            // 
            // label16
            // 
            this.label16.Anchor = AnchorStyles.Left;
            this.label16.AutoSize = true;
            this.label16.Location = new Point(340, 133);
            this.label16.Margin = new Padding(0, 0, 3, 0);
            this.label16.Name = "label16";
            this.label16.Size = new Size(12, 13);
            this.label16.TabIndex = 49;
            this.label16.Text = "s";
            // 
            // label15
            // 
            this.label15.Anchor = AnchorStyles.Left;
            this.label15.AutoSize = true;
            this.label15.Location = new Point(340, 93);
            this.label15.Margin = new Padding(0, 0, 3, 0);
            this.label15.Name = "label15";
            this.label15.Size = new Size(12, 13);
            this.label15.TabIndex = 48;
            this.label15.Text = "s";
            // 
            // label17
            // 
            this.label17.Anchor = AnchorStyles.Left;
            this.label17.AutoSize = true;
            this.label17.Location = new Point(340, 173);
            this.label17.Margin = new Padding(0, 0, 3, 0);
            this.label17.Name = "label17";
            this.label17.Size = new Size(12, 13);
            this.label17.TabIndex = 50;
            this.label17.Text = "s";
            // 
            // label18
            // 
            this.label18.Anchor = AnchorStyles.Left;
            this.label18.AutoSize = true;
            this.label18.Location = new Point(340, 213);
            this.label18.Margin = new Padding(0, 0, 3, 0);
            this.label18.Name = "label18";
            this.label18.Size = new Size(12, 13);
            this.label18.TabIndex = 51;
            this.label18.Text = "s";
            // 
            // label19
            // 
            this.label19.Anchor = AnchorStyles.Left;
            this.label19.AutoSize = true;
            this.label19.Location = new Point(470, 133);
            this.label19.Margin = new Padding(0, 0, 3, 0);
            this.label19.Name = "label19";
            this.label19.Size = new Size(38, 13);
            this.label19.TabIndex = 53;
            this.label19.Text = "Cycles";
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(43, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(68, 26);
            this.label1.TabIndex = 18;
            this.label1.Text = "Initial Denaturation";
            // 
            // checkBoxInitialDenaturation
            // 
            this.checkBoxInitialDenaturation.Anchor = AnchorStyles.Right;
            this.checkBoxInitialDenaturation.AutoSize = true;
            this.checkBoxInitialDenaturation.Checked = true;
            this.checkBoxInitialDenaturation.CheckState = CheckState.Checked;
            this.checkBoxInitialDenaturation.Location = new Point(22, 11);
            this.checkBoxInitialDenaturation.Name = "checkBoxInitialDenaturation";
            this.checkBoxInitialDenaturation.Padding = new Padding(0, 3, 0, 0);
            this.checkBoxInitialDenaturation.Size = new Size(15, 17);
            this.checkBoxInitialDenaturation.TabIndex = 36;
            this.checkBoxInitialDenaturation.UseVisualStyleBackColor = true;
            this.checkBoxInitialDenaturation.CheckedChanged += new EventHandler(this.checkBoxInitialDenaturation_CheckedChanged);
            // 
            // numericUpDownDD
            // 
            this.numericUpDownDD.Anchor = AnchorStyles.Left;
            this.numericUpDownDD.DecimalPlaces = 1;
            this.numericUpDownDD.Location = new Point(276, 50);
            this.numericUpDownDD.Maximum = new decimal(new int[] { 57600, 0, 0, 0 });
            this.numericUpDownDD.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownDD.Name = "numericUpDownDD";
            this.numericUpDownDD.Size = new Size(61, 20);
            this.numericUpDownDD.TabIndex = 23;
            this.numericUpDownDD.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownDD.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownDD.ValueChanged += new EventHandler(this.numericUpDownDD_ValueChanged);
            // 
            // label14
            // 
            this.label14.Anchor = AnchorStyles.Left;
            this.label14.AutoSize = true;
            this.label14.Location = new Point(340, 53);
            this.label14.Margin = new Padding(0, 0, 3, 0);
            this.label14.Name = "label14";
            this.label14.Size = new Size(12, 13);
            this.label14.TabIndex = 47;
            this.label14.Text = "s";
            // 
            // numericUpDownA
            // 
            this.numericUpDownA.Anchor = AnchorStyles.Left;
            this.numericUpDownA.DecimalPlaces = 2;
            this.numericUpDownA.Location = new Point(143, 90);
            this.numericUpDownA.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.numericUpDownA.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownA.Name = "numericUpDownA";
            this.numericUpDownA.Size = new Size(52, 20);
            this.numericUpDownA.TabIndex = 25;
            this.numericUpDownA.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownA.Value = new decimal(new int[] { 45, 0, 0, 0 });
            this.numericUpDownA.ValueChanged += new EventHandler(this.numericUpDownA_ValueChanged);
            // 
            // numericUpDownD
            // 
            this.numericUpDownD.Anchor = AnchorStyles.Left;
            this.numericUpDownD.DecimalPlaces = 2;
            this.numericUpDownD.Location = new Point(143, 50);
            this.numericUpDownD.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.numericUpDownD.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownD.Name = "numericUpDownD";
            this.numericUpDownD.Size = new Size(52, 20);
            this.numericUpDownD.TabIndex = 22;
            this.numericUpDownD.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownD.Value = new decimal(new int[] { 98, 0, 0, 0 });
            this.numericUpDownD.ValueChanged += new EventHandler(this.numericUpDownD_ValueChanged);
            // 
            // numericUpDownID
            // 
            this.numericUpDownID.Anchor = AnchorStyles.Left;
            this.numericUpDownID.DecimalPlaces = 2;
            this.numericUpDownID.Location = new Point(143, 10);
            this.numericUpDownID.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.numericUpDownID.Minimum = new decimal(new int[] { 4, 0, 0, 0 });
            this.numericUpDownID.Name = "numericUpDownID";
            this.numericUpDownID.Size = new Size(52, 20);
            this.numericUpDownID.TabIndex = 19;
            this.numericUpDownID.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownID.Value = new decimal(new int[] { 98, 0, 0, 0 });
            this.numericUpDownID.ValueChanged += new EventHandler(this.numericUpDownID_ValueChanged);
            // 
            // label8
            // 
            this.label8.Anchor = AnchorStyles.Left;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(198, 93);
            this.label8.Margin = new Padding(0, 0, 3, 0);
            this.label8.Name = "label8";
            this.label8.Size = new Size(18, 13);
            this.label8.TabIndex = 62;
            this.label8.Text = "°C";
            // 
            // numericUpDownCycles
            // 
            this.numericUpDownCycles.Anchor = AnchorStyles.Left;
            this.numericUpDownCycles.Location = new Point(418, 130);
            this.numericUpDownCycles.Name = "numericUpDownCycles";
            this.numericUpDownCycles.Size = new Size(49, 20);
            this.numericUpDownCycles.TabIndex = 52;
            this.numericUpDownCycles.TextAlign = HorizontalAlignment.Right;
            this.numericUpDownCycles.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownCycles.ValueChanged += new EventHandler(this.numericUpDownCycles_ValueChanged);
            // 
            // chart1
            // 
            this.chart1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            chartArea1.AxisX.LineColor = Color.Transparent;
            chartArea1.AxisY.Maximum = 99D;
            chartArea1.AxisY.Minimum = 4D;
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Location = new Point(546, 16);
            this.chart1.Name = "chart1";
            series1.BorderWidth = 6;
            series1.ChartArea = "ChartArea1";
            series1.ChartType = SeriesChartType.Line;
            series1.Name = "Series1";
            series1.Points.Add(dataPoint1);
            series1.Points.Add(dataPoint2);
            this.chart1.Series.Add(series1);
            this.chart1.Size = new Size(319, 269);
            this.chart1.TabIndex = 63;
            this.chart1.Text = "chart1";
            this.chart1.Visible = false;
            // 
            // ControlPCR
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Name = "ControlPCR";
            this.Size = new Size(868, 367);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this.numericUpDownIDD)).EndInit();
            ((ISupportInitialize)(this.numericUpDownC)).EndInit();
            ((ISupportInitialize)(this.numericUpDownFE)).EndInit();
            ((ISupportInitialize)(this.numericUpDownE)).EndInit();
            ((ISupportInitialize)(this.numericUpDownAD)).EndInit();
            ((ISupportInitialize)(this.numericUpDownED)).EndInit();
            ((ISupportInitialize)(this.numericUpDownFED)).EndInit();
            ((ISupportInitialize)(this.numericUpDownCD)).EndInit();
            ((ISupportInitialize)(this.numericUpDownDD)).EndInit();
            ((ISupportInitialize)(this.numericUpDownA)).EndInit();
            ((ISupportInitialize)(this.numericUpDownD)).EndInit();
            ((ISupportInitialize)(this.numericUpDownID)).EndInit();
            ((ISupportInitialize)(this.numericUpDownCycles)).EndInit();
            ((ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// All parameters of a PCR; optional steps are null when not used.
        /// </summary>
        internal struct Pcr
        {
            /// <summary>
            /// GetPcr sets each nullable pair together, while SetPcr ticks a step's check box from
            /// the temperature field alone and loads the default duration when only the duration is
            /// null. The non-nullable fields must fit the spin box ranges when passed to SetPcr.
            /// </summary>
            public decimal? initialDenaturation;
            public decimal? initialDenaturationDuration;
            public decimal denaturation;
            public decimal denaturationDuration;
            public decimal? annealing;
            public decimal? annealingDuration;
            public decimal elongation;
            public decimal elongationDuration;
            public decimal? finalExtension;
            public decimal? finalExtensionDuration;
            public decimal? cooling;
            public decimal? coolingDuration;
            /// <summary>
            /// Loaded into a spin box limited to 0 to 100, so SetPcr throws for larger byte values.
            /// </summary>
            public byte cycles;
        }
    }
}
