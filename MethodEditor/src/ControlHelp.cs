/*
 * Shows a read-only, formatted help panel of temperature-slope and plateau limits for a Fluid
 * value chosen by the caller. The constructor builds a CustomRichTextBox, docks it to fill the
 * control and stores it in a static field. The static Clear and SetFluidQuantity methods then
 * write RTF into that shared box, so at least one ControlHelp must be constructed before either is
 * called. SetFluidQuantity swaps in one complete hard-coded RTF document for each recognised Fluid
 * value. CustomRichTextBox filters a block of window messages so that only some of them reach the
 * underlying rich edit control.
 */
using MECore;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace MethodEditor
{
    internal partial class ControlHelp : UserControl
    {
		/// <summary>
		/// A RichTextBox subclass whose only change is the message filter below; the constructor
		/// creates this type instead of a plain RichTextBox so the filter applies to the help text.
		/// </summary>
		private class CustomRichTextBox : System.Windows.Forms.RichTextBox
		{
			/// <summary>
			/// Returning from a case means the message never reaches base.WndProc, so the
			/// RichTextBox does none of its default handling for it; any message number not listed
			/// falls out of the switch and is processed normally.
			/// </summary>
			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				// Cases 513 through 521 form one contiguous range, and every one of them is
				// dropped without condition; only 522 depends on keyboard state.
				switch (m.Msg)
				{
					case 513:
						return;
					case 514:
						return;
					case 515:
						return;
					case 516:
						return;
					case 517:
						return;
					case 518:
						return;
					case 519:
						return;
					case 520:
						return;
					case 521:
						return;
					case 522:
						// The test is exact equality, so 522 is dropped only when Control is the
						// sole modifier held; Control together with Shift or Alt, or no modifier
						// at all, takes the break and reaches base.WndProc. Control.ModifierKeys
						// reads the keyboard state at the moment the message is handled, not a
						// value carried inside the message.
						if (Control.ModifierKeys == Keys.Control)
							return;
						else
							break;  // Allow mouse scroll.
				}
				// Reached by every message outside 513 to 522, and by 522 when the modifier check
				// lets it through; leaving this call out would stop the control's normal
				// processing of all of them.
				base.WndProc(ref m);
			}
		}

		/// <summary>
		/// Static, so one box is shared by every ControlHelp instance: each constructor call
		/// replaces it, and the static methods then write only into the box of the most recently
		/// constructed control, while earlier instances keep whatever text they last showed. It is
		/// null until the first constructor runs, so neither static method may be called before
		/// then.
		/// </summary>
		private static RichTextBox richTextBox;
        public ControlHelp()
        {
            // Runs first so the designer's scaling and its 225 by 447 size are applied before the
            // box is created and docked.
            InitializeComponent();

			// Assigned here rather than in a field initializer, so every new instance takes over
			// the shared field; the box of an earlier instance stays in that instance's own
			// Controls collection.
			richTextBox = new CustomRichTextBox();
			// Fill docking makes the box track the user control's size.
			richTextBox.Dock = DockStyle.Fill;
			richTextBox.ReadOnly = true;
			richTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;    // ReadOnly:  system style
			richTextBox.BorderStyle = BorderStyle.None;
			// No scroll bars are drawn, so reaching text below the visible area is left to the
			// wheel message that CustomRichTextBox passes on.
			richTextBox.ScrollBars = RichTextBoxScrollBars.None;
			// Adding the box to Controls makes it a child of this user control, so disposing the
			// user control also disposes the box.
			Controls.Add(richTextBox);
        }

		/// <summary>
		/// Works on the shared static box, so it blanks whichever ControlHelp was constructed last,
		/// not a chosen instance.
		/// </summary>
		public static void Clear()
		{
			richTextBox.Rtf = "";
		}

		/// <summary>
		/// Picks one of four fixed RTF documents by fluid and assigns it to the shared box's Rtf
		/// property, which replaces all earlier content at once. Every document has the same
		/// layout: a bold heading, a bulleted cooling table with four temperature bands running
		/// from 99°C down to 4°C, a one-row heating table covering 4°C to 99°C, and two plateau
		/// bullets of 99°C and 4°C. Only the heading text and the slope figures differ between
		/// them.
		/// </summary>
		public static void SetFluidQuantity(Fluid fluid)
        {
			// The default section is written first, but that does not change matching: C# still
			// tests every case label and uses default only when none of them matches.
			switch (fluid)
			{
				// Any value with no case below leaves whatever text was shown before. Call Clear
				// first if the panel should go blank.
				default:
					break;
				// The only document whose heading names no volume range; its heating limit of 5.0
				// K/s is higher than the 4.4 K/s used by all three volume ranges, while its
				// cooling figures of 2.2, 1.4, 0.8 and 0.25 K/s equal those of ul10_29.
				case Fluid.unspecified:
					{
						// A verbatim string, so backslashes stay literal and a double quote would
						// have to be written twice. The line breaks inside the literal are part of
						// the RTF text. The cooling table places its cell edges at 1370 and 2795
						// and the heating table at 1385 and 2795, and all four documents use these
						// positions.
						richTextBox.Rtf = @"{\rtf1\ansi\ansicpg1252\deff0\nouicompat\deflang1031{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}{\f1\fnil\fcharset2 Symbol;}}
{\colortbl ;\red0\green0\blue0;}
{\*\generator Riched20 10.0.14393}\viewkind4\uc1 
\pard\sa200\sl276\slmult1\cf1\b\f0\fs18\lang7 Limits\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\b0\fs16 Maximum cooling slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. cooling\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 99\'b0C - 60\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 2.2 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh270\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 60\'b0C - 40\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 1.4 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1 40\'b0C - 20\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.8 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh285\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 20\'b0C - 4\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.25 K/s\cell\row 
\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793\cf0 Maximum heating slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. heating\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 4\'b0C - 99\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 5.0 K/s\cell\row 
\pard\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793 Maximum plateau temp.: 99\'b0C\par
{\pntext\f1\'B7\tab}Minimum plateau temp.: 4\'b0C\par

\pard\sa200\sl276\slmult1\tx1490\tqc\tx65793\par
\par

\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par
}";
						// Each case section ends in break because C# does not allow control to
						// fall from one case section into the next.
						break;
					}
				// For 10 to 29 µl the cooling limits match the unspecified document band for band,
				// and only the heading and the heating figure of 4.4 K/s differ.
				case Fluid.ul10_29:
					{
						// To change a limit, edit the number in front of K/s in the matching cell
						// text; the heading, the bands and the plateau lines are repeated in each
						// of the four literals, so a change meant for all of them must be made
						// four times.
						richTextBox.Rtf = @"{\rtf1\ansi\ansicpg1252\deff0\nouicompat\deflang1031{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}{\f1\fnil\fcharset2 Symbol;}}
{\colortbl ;\red0\green0\blue0;}
{\*\generator Riched20 10.0.14393}\viewkind4\uc1 
\pard\sa200\sl276\slmult1\cf1\b\f0\fs18\lang7 Limits (10 - 29 µl)\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\b0\fs16 Maximum cooling slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. cooling\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 99\'b0C - 60\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 2.2 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh270\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 60\'b0C - 40\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 1.4 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1 40\'b0C - 20\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.8 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh285\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 20\'b0C - 4\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.25 K/s\cell\row 
\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793\cf0 Maximum heating slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. heating\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 4\'b0C - 99\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 4.4 K/s\cell\row 
\pard\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793 Maximum plateau temp.: 99\'b0C\par
{\pntext\f1\'B7\tab}Minimum plateau temp.: 4\'b0C\par

\pard\sa200\sl276\slmult1\tx1490\tqc\tx65793\par
\par

\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par
}";
						// Leaves the switch so the assignment above is the only change this call
						// makes.
						break;
					}
				// For 30 to 74 µl every cooling band is lower than for 10 to 29 µl: 2.0, 1.3, 0.75
				// and 0.23 K/s against 2.2, 1.4, 0.8 and 0.25 K/s, while heating stays at 4.4 K/s.
				case Fluid.ul30_74:
					{
						// Same layout and cell positions as the other documents; only the heading
						// and the four cooling figures differ from the ul10_29 literal.
						richTextBox.Rtf = @"{\rtf1\ansi\ansicpg1252\deff0\nouicompat\deflang1031{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}{\f1\fnil\fcharset2 Symbol;}}
{\colortbl ;\red0\green0\blue0;}
{\*\generator Riched20 10.0.14393}\viewkind4\uc1 
\pard\sa200\sl276\slmult1\cf1\b\f0\fs18\lang7 Limits (30 - 74 µl)\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\b0\fs16 Maximum cooling slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. cooling\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 99\'b0C - 60\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 2.0 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh270\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 60\'b0C - 40\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 1.3 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1 40\'b0C - 20\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.75 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh285\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 20\'b0C - 4\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.23 K/s\cell\row 
\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793\cf0 Maximum heating slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. heating\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 4\'b0C - 99\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 4.4 K/s\cell\row 
\pard\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793 Maximum plateau temp.: 99\'b0C\par
{\pntext\f1\'B7\tab}Minimum plateau temp.: 4\'b0C\par

\pard\sa200\sl276\slmult1\tx1490\tqc\tx65793\par
\par

\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par
}";
						// Leaves the switch once this document has been assigned.
						break;
					}
				// For 75 to 100 µl the cooling limits are the lowest of the four documents in
				// every band, at 1.8, 1.2, 0.65 and 0.18 K/s, so across the three volume ranges
				// each cooling band falls as the volume rises while heating stays at 4.4 K/s.
				case Fluid.ul75_100:
					{
						// Same layout as the other documents; the plateau bullets keep the same
						// 99°C maximum and 4°C minimum that every document shows.
						richTextBox.Rtf = @"{\rtf1\ansi\ansicpg1252\deff0\nouicompat\deflang1031{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}{\f1\fnil\fcharset2 Symbol;}}
{\colortbl ;\red0\green0\blue0;}
{\*\generator Riched20 10.0.14393}\viewkind4\uc1 
\pard\sa200\sl276\slmult1\cf1\b\f0\fs18\lang7 Limits (75 - 100 µl)\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\b0\fs16 Maximum cooling slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. cooling\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 99\'b0C - 60\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 1.8 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh270\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 60\'b0C - 40\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 1.2 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1 40\'b0C - 20\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.65 K/s\cell\row\trowd\trgaph72\trleft-45\trqc\trrh285\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1370\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl240\slmult1 20\'b0C - 4\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 0.18 K/s\cell\row 
\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793\cf0 Maximum heating slopes\par
\trowd\trgaph72\trleft-45\trqc\trrh225\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl276\slmult1\b\fs18 Temp. range\cell 
\pard\intbl\ri-74\sl276\slmult1 Max. heating\cell\row\trowd\trgaph72\trleft-45\trqc\trpaddl72\trpaddr72\trpaddfl3\trpaddfr3
\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx1385\clbrdrl\brdrw1\brdrs\clbrdrt\brdrw1\brdrs\clbrdrr\brdrw1\brdrs\clbrdrb\brdrw1\brdrs \cellx2795 
\pard\intbl\sl360\slmult1\b0\fs16 4\'b0C - 99\'b0C\cell 
\pard\intbl\ri-74\sl360\slmult1 4.4 K/s\cell\row 
\pard\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par

\pard{\pntext\f1\'B7\tab}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-284\li568\sa200\sl276\slmult1\tx1490\tqc\tx65793 Maximum plateau temp.: 99\'b0C\par
{\pntext\f1\'B7\tab}Minimum plateau temp.: 4\'b0C\par

\pard\sa200\sl276\slmult1\tx1490\tqc\tx65793\par
\par

\pard\fi-72\li72\sa200\sl276\slmult1\qc\tx1490\tqc\tx65793\par
}";
						// Nothing is cached between calls: each call assigns its whole literal to
						// the Rtf property again, even when the same fluid is passed twice in a
						// row.
						break;
					}
			}
        }
    }
}
