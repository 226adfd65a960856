/*
 * Edits a QALevel through a WinForms panel of radio buttons and text boxes. SetGUI stores the
 * level and copies its values into the controls. After that, each change to one of the four input
 * boxes or to any radio button runs ValidateControls; only when validation passes does FillQALevel
 * write the controls back into the stored level and OnDataChanged raise DataChanged. The stored
 * level is the state all handlers share, so SetGUI or the QaLevel setter must run before the user
 * edits anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.QA;
using valreza.Translation;

namespace valreza.LearningTool.UI.AdminControls
{
	/// <summary>
	/// Summary description for QualityEditingControl.
	/// </summary>
	public class QualityEditingControl2 : ControlBase
	{
		/// <summary>
		/// The QALevel being edited. Every handler below passes this field to FillQALevel, so it
		/// must be non-null before any control changes, or FillQALevel fails on its first member
		/// access.
		/// </summary>
		QALevel level;
		public delegate void DataChangedEventHandler(object sender, EventArgs e );
		/// <summary>
		/// Raised through OnDataChanged only after a change has passed validation and been written
		/// into the level.
		/// </summary>
		public event DataChangedEventHandler DataChanged;

		#region Constructor
		public QualityEditingControl2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must follow InitializeComponent, because it reads the label and radio fields that
			// call creates.
			Translate();
		}

		/// <summary>
		/// Sets strings.
		/// </summary>
		void Translate()
		{
			// Every label and the four captioned radio buttons are passed here; the two mode
			// radios have no caption, and the text boxes keep their values.
			TranslationService.Translate( (Control)label1 );
			TranslationService.Translate( (Control)label10 );
			TranslationService.Translate( (Control)label11 );
			TranslationService.Translate( (Control)label13 );
			TranslationService.Translate( (Control)label2 );
			TranslationService.Translate( (Control)label3 );
			TranslationService.Translate( (Control)label4 );
			TranslationService.Translate( (Control)label5 );
			TranslationService.Translate( (Control)label6 );
			TranslationService.Translate( (Control)label7 );
			TranslationService.Translate( (Control)label8 );
			TranslationService.Translate( (Control)label9 );
			TranslationService.Translate( (Control)radioDarkInCompletion );
			TranslationService.Translate( (Control)radioNotDarkInCompletion );
			TranslationService.Translate( (Control)rbQaDisabled );
			TranslationService.Translate( (Control)rbQaEnabled );
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the qualitylevel to edit.
		/// </summary>
		/// <value>QALevel the qualitylevel to edit.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public QALevel QaLevel
		{
			get 
			{
				return level; 
			}
			set
			{
				// Unlike SetGUI, this leaves the controls showing their current values; the next
				// validated change writes those values into the new level.
				level = value;
			}
		}
		#endregion

		#region methods

		/// <summary>
		/// Initializes the control.
		/// </summary>
		public void Initialize(WorkingObject workingObject)
		{}

		/// <summary>
		/// Shows the qualitylevel properties in the controls
		/// </summary>
		/// <param name="qaLevel">the level to show</param>
		public void SetGUI( QALevel qaLevel )
		{
			// Stored before any control is touched, because each assignment below can raise a
			// handler that calls FillQALevel on this field.
			level = qaLevel;
			// Values are read from the clone rather than from level, since those handlers may
			// overwrite level with text boxes that still hold earlier values before the matching
			// box is updated.
			QALevel temp = (QALevel) qaLevel.Clone();

			// Level 1 means QA off and any other value shows as on. FillQALevel writes 3 back for
			// on, so a level of 2, for example, becomes 3 after the next validated change.
			if(temp.Level == 1)
			{
				rbQaDisabled.Checked = true;
				rbQaEnabled.Checked = false;
			}
			else
			{
				rbQaDisabled.Checked = false;
				rbQaEnabled.Checked = true;
			}

			// A positive QACount selects count mode; zero or less selects percent mode, matching
			// FillQALevel's zeroing of QACount in percent mode.
			if( temp.QACount > 0 )
			{
				rbEnableUnsafeCount.Checked = true;
				rbEnableUnsavePercent.Checked = false;
			}
			else
			{
				rbEnableUnsafeCount.Checked = false;
				rbEnableUnsavePercent.Checked = true;
			}

			// Black maps to the dark radio; every other DarkStatus shows as green, and FillQALevel
			// writes Green back for it.
			if( temp.StatusDark == DarkStatus.Black )
			{
				radioDarkInCompletion.Checked = true;
				radioNotDarkInCompletion.Checked = false;
			}
			else
			{
				radioDarkInCompletion.Checked = false;
				radioNotDarkInCompletion.Checked = true;
			}

			// The three rule panels can be used only while QA is on.
			panelSafeRules.Enabled = rbQaEnabled.Checked;
			panelCompletion.Enabled = rbQaEnabled.Checked;
			panelUnsafeRules.Enabled = rbQaEnabled.Checked;

			// Each Text assignment raises that box's TextChanged handler, which validates and may
			// write into level before the remaining boxes are set.
			txtMinPercent.Text = temp.MinPercent.ToString();
			txtQaCountLvl2.Text = temp.QACountLvl2.ToString();
			txtQaCount.Text = temp.QACount.ToString();
			txtMustBeCorrectCount.Text = temp.QaMustBeCorrectCount.ToString();
		}

		/// <summary>
		/// Retrieves the set level and fills it into the qualitylevel object
		/// </summary>
		/// <param name="level">the level to fill in</param>
		public void FillQALevel(QALevel level)
		{
			// The parameter shadows the field, and the handlers pass the field in. With QA off,
			// only Level is set and every other property keeps its previous value.
			if(rbQaDisabled.Checked)
				level.Level = 1;
			else
			{
				level.Level = 3;
				
				// Same Black/Green mapping that SetGUI reads back.
				level.StatusDark = radioDarkInCompletion.Checked ? DarkStatus.Black : DarkStatus.Green;

				// QACountLvl2 is written in both modes, the counts only in count mode, and MinPercent
				// only in percent mode. int.Parse throws on bad text, so this relies on
				// ValidateControls having returned true first.
				level.QACountLvl2 = int.Parse(txtQaCountLvl2.Text);
				if( rbEnableUnsafeCount.Checked )
				{
					level.QACount = int.Parse(txtQaCount.Text);
					level.QaMustBeCorrectCount = int.Parse( txtMustBeCorrectCount.Text );
				}
				else
				{
					level.MinPercent = int.Parse(txtMinPercent.Text);
					// Zeroing QACount makes SetGUI's QACount > 0 test choose percent mode on the
					// next load. For example, 97 percent stores MinPercent 97 and QACount 0.
					level.QACount = 0;
					level.QaMustBeCorrectCount = 0;
				}
			}
        }

		/// <summary>
		/// Checks the input for the controls
		/// </summary>
		/// <returns>true if correct false otherwise </returns>
		public bool ValidateControls()
		{
			// Each check below sets retValue to false on failure but keeps going, so every bad box
			// gets its own error mark in one pass.
			bool retValue = true;
			int jokerValue = 0;
			// Removes marks left from an earlier run before the checks below decide which boxes
			// get new ones.
			errorProvider1.Clear();

			// Wenn Level 1 ausgewählt ist, spielt es keine Rolle wie die anderen Eingaben aussehen
            if (rbQaEnabled.Checked)
			{
                // Validierung der Anzahl sicherer Dokumente
                if(!int.TryParse(txtQaCountLvl2.Text, out jokerValue))
				{
					errorProvider1.SetError( txtQaCountLvl2, TranslationService.Translate( TranslationKeys.Fehler_Kein_gültiges_Format,"Fehler. Kein gültiges Format") );
					retValue = false;
				}
				else
				{
					// Values below 5 fail; 5 and above pass.
					if ( jokerValue < 5 )
					{
						errorProvider1.SetError( txtQaCountLvl2, TranslationService.Translate( TranslationKeys.Fehler_Zahl_muss_größer_5_sein, "Fehler. Bitte wählen Sie eine Zahl größer als 5" ) );
						retValue = false;
					}
					else
					{
						errorProvider1.SetError( txtQaCountLvl2, "" );
					}
				}

				// Validierung der Prozentzahl
				if( rbEnableUnsavePercent.Checked )
				{
					if( int.TryParse(txtMinPercent.Text, out jokerValue) )
					{
						// Accepts 90 through 100 inclusive: 97 passes, while 89 and 101 fail.
						if( ( jokerValue < 90 ) || ( jokerValue > 100 ) )
						{
							errorProvider1.SetError( txtMinPercent, TranslationService.Translate( TranslationKeys.Fehler_Zahl_muss_zwischen_90_und_100_sein, "Fehler. Bitte wählen Sie eine Zahl zwischen 90 und 100" ) );
							retValue = false;
						}
						else
						{
							errorProvider1.SetError( txtMinPercent, "" );
						}
					}
					else
					{
						errorProvider1.SetError( txtMinPercent, TranslationService.Translate( TranslationKeys.Fehler_Kein_gültiges_Format,"Fehler. Kein gültiges Format") );
						retValue = false;
					}
				}
			}

            // Validierung der Anzahl unsicherer Dokumente
            if( rbEnableUnsafeCount.Checked )
			{
                // This block runs whether QA is on or off, so its marks can appear while QA is
                // off, though the final return ignores them then. When the text is not a number,
                // TryParse leaves jokerValue at 0, and jokerValue carries this count into the
                // comparison below.
                if(int.TryParse(txtQaCount.Text, out jokerValue))
				{
					if( jokerValue < 5 )
					{
						errorProvider1.SetError( txtQaCount, TranslationService.Translate( TranslationKeys.Fehler_Zahl_muss_größer_5_sein, "Fehler. Bitte wählen Sie eine Zahl größer 5" ) );
						retValue = false;
					}
					else
					{
						errorProvider1.SetError( txtQaCount, "" );
					}
				}
				else
				{
					errorProvider1.SetError( txtQaCount, TranslationService.Translate( TranslationKeys.Fehler_Kein_gültiges_Format, "Fehler. Kein gültiges Format" ) );
					retValue = false;
				}

				int correct = 0;
				
				if( int.TryParse( txtMustBeCorrectCount.Text, out correct ) )
				{
					// Compares against the count parsed just above, so the valid range is 1
					// through that count: with a count of 100, 120 fails and 100 passes. If the
					// count box did not parse, jokerValue is 0 and any positive value fails here
					// with a message naming 0.
					if( correct > jokerValue ) // Wenn die richtige Anzahl grösser ist als die Anzahl aller muss eine Fehlermeldung angezeigt werden
					{
						errorProvider1.SetError( txtMustBeCorrectCount, TranslationService.Translate( TranslationKeys.Fehler_Zahl_muss_kleiner_sein, "Fehler. Bitte wählen Sie eine Zahl kleiner als " ) + jokerValue.ToString());
						retValue = false;
					}
					else if( correct <= 0 )	// Wenn die richtige Anzahl <= 0 muss eine Fehlermeldung angezeigt werden
					{
						errorProvider1.SetError( txtMustBeCorrectCount, TranslationService.Translate( TranslationKeys.Fehler_Zahl_muss_größer_0_sein, "Fehler. Bitte wählen Sie eine Zahl größer als 0" ) );
						retValue = false;
					}
				}
				else
				{
					errorProvider1.SetError( txtMustBeCorrectCount, TranslationService.Translate( TranslationKeys.Fehler_Kein_gültiges_Format,"Fehler. Kein gültiges Format") );
					retValue = false;
 				}
			}

			// With QA off the result is true, regardless of any check above that failed.
			if( rbQaDisabled.Checked )
				return true;
			else
				return retValue;
		}
		#endregion

		#region private methods

		/// <summary>
		/// If DataChanged is set fire an event.
		/// </summary>
		void OnDataChanged()
		{
			// Invoking a null delegate would throw, so the event is raised only when something has
			// subscribed.
			if( DataChanged != null )
			{
				EventArgs e = new EventArgs();
				DataChanged( this, e );
			}
		}

		#endregion

		#region event handling
		/// <summary>
		/// Wired to txtQaCountLvl2.TextChanged in InitializeComponent. As in the other handlers, a
		/// failed check returns before level is touched, so level keeps the last valid settings.
		/// </summary>
		private void txtPercentSafe_TextChanged(object sender, System.EventArgs e)
		{
			if( !ValidateControls() ) return;
			errorProvider1.SetError( txtQaCountLvl2, "" );
			FillQALevel( level );
			OnDataChanged();
		}

		private void txtPercentUnsafe_TextChanged(object sender, System.EventArgs e)
		{
			if( !ValidateControls() ) return;
			errorProvider1.SetError( txtMinPercent, "" );
			FillQALevel( level );
			// The disabled box beside the percent shows level.GetDocumentsNeeded(). Only this
			// handler refreshes it, and it does so after FillQALevel has stored the new
			// MinPercent.
			txtUnsafeDocumentsCount.Text = level.GetDocumentsNeeded().ToString();
			OnDataChanged();
		}

		/// <summary>
		/// Wired to txtQaCount. The must-be-correct check compares against this count, so editing
		/// it re-checks both boxes together.
		/// </summary>
		private void txtCorrectCount_TextChanged(object sender, System.EventArgs e)
		{
			if( !ValidateControls() ) return;
			errorProvider1.SetError( txtQaCount, "" );
			FillQALevel( level );
			OnDataChanged();
		}

		private void txtMustBeCorrectCount_TextChanged(object sender, System.EventArgs e)
		{
 			if( !ValidateControls() ) return;
			FillQALevel( level );
			OnDataChanged();
		}

		/// <summary>
		/// Switching modes raises CheckedChanged on both radios, so this handler and the next both
		/// run; each enables only the boxes of the checked mode before validating.
		/// </summary>
		private void rbEnableUnsavePercent_CheckedChanged(object sender, System.EventArgs e)
		{
			txtMinPercent.Enabled = rbEnableUnsavePercent.Checked;
			txtQaCount.Enabled = rbEnableUnsafeCount.Checked;
			txtMustBeCorrectCount.Enabled = rbEnableUnsafeCount.Checked;

			if( !ValidateControls() ) return;

			FillQALevel( level );
			OnDataChanged();
		}

		private void rbEnableUnsafeCount_CheckedChanged(object sender, System.EventArgs e)
		{
			txtMinPercent.Enabled = rbEnableUnsavePercent.Checked;
			txtQaCount.Enabled = rbEnableUnsafeCount.Checked;
			txtMustBeCorrectCount.Enabled = rbEnableUnsafeCount.Checked;

			if( !ValidateControls() ) return;

			FillQALevel( level );
			OnDataChanged();
		}

		private void radioDarkInCompletion_CheckedChanged(object sender, System.EventArgs e)
		{
			if( !ValidateControls() ) return;

			FillQALevel( level );
			OnDataChanged();
		}

		/// <summary>
		/// Refreshes the panel states from rbQaEnabled, as rbQaDisabled's handler does. It runs
		/// whenever the black/green choice switches, because both radios raise CheckedChanged.
		/// </summary>
		private void radioNotDarkInCompletion_CheckedChanged(object sender, System.EventArgs e)
		{
			panelSafeRules.Enabled = rbQaEnabled.Checked;
			panelCompletion.Enabled = rbQaEnabled.Checked;
			panelUnsafeRules.Enabled = rbQaEnabled.Checked;

			if( !ValidateControls() ) return;

			FillQALevel( level );
			OnDataChanged();
		}

		/// <summary>
		/// With QA off, validation returns true here, so FillQALevel then writes Level 1.
		/// </summary>
		private void rbQaEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if( !ValidateControls() ) return;

			FillQALevel( level );
			OnDataChanged();
		}

		/// <summary>
		/// The on and off radios share panel1, so this runs on every switch and refreshes the
		/// panels in both directions.
		/// </summary>
		private void rbQaDisabled_CheckedChanged(object sender, System.EventArgs e)
		{
			panelSafeRules.Enabled = rbQaEnabled.Checked;
			panelCompletion.Enabled = rbQaEnabled.Checked;
			panelUnsafeRules.Enabled = rbQaEnabled.Checked;

			if( !ValidateControls() ) return;

			FillQALevel( level );
			OnDataChanged();
		}		
		#endregion

		#region clean_up / dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container, which owns errorProvider1, is disposed only on an explicit
            // Dispose and not during finalization.
            if ( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    #endregion

		#region Designer
    private System.Windows.Forms.RadioButton rbQaEnabled;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.RadioButton rbQaDisabled;
    private System.Windows.Forms.Panel panelCompletion;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.RadioButton radioNotDarkInCompletion;
    private System.Windows.Forms.RadioButton radioDarkInCompletion;
    private System.Windows.Forms.Panel panelSafeRules;
    private System.Windows.Forms.TextBox txtDocumentsCount;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox txtQaCountLvl2;
    private System.Windows.Forms.Panel panelUnsafeRules;
    private System.Windows.Forms.TextBox txtMinPercent;
    private System.Windows.Forms.TextBox txtUnsafeDocumentsCount;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.TextBox txtMustBeCorrectCount;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.TextBox txtQaCount;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.RadioButton rbEnableUnsafeCount;
    private System.Windows.Forms.RadioButton rbEnableUnsavePercent;
    private System.Windows.Forms.ErrorProvider errorProvider1;

    /// <summary>
    /// Designer-variable
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Each default Text or Checked value is set before its handler is attached, so no handler runs
    /// here while level is still null. Both mode radios start unchecked, so until SetGUI picks one,
    /// validation skips the percent and count checks.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.rbQaEnabled = new System.Windows.Forms.RadioButton();
      this.panel1 = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this.rbQaDisabled = new System.Windows.Forms.RadioButton();
      this.panelCompletion = new System.Windows.Forms.Panel();
      this.label2 = new System.Windows.Forms.Label();
      this.radioNotDarkInCompletion = new System.Windows.Forms.RadioButton();
      this.radioDarkInCompletion = new System.Windows.Forms.RadioButton();
      this.panelSafeRules = new System.Windows.Forms.Panel();
      this.txtQaCountLvl2 = new System.Windows.Forms.TextBox();
      this.txtDocumentsCount = new System.Windows.Forms.TextBox();
      this.label6 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.panelUnsafeRules = new System.Windows.Forms.Panel();
      this.rbEnableUnsafeCount = new System.Windows.Forms.RadioButton();
      this.rbEnableUnsavePercent = new System.Windows.Forms.RadioButton();
      this.txtMustBeCorrectCount = new System.Windows.Forms.TextBox();
      this.label13 = new System.Windows.Forms.Label();
      this.txtQaCount = new System.Windows.Forms.TextBox();
      this.label11 = new System.Windows.Forms.Label();
      this.txtMinPercent = new System.Windows.Forms.TextBox();
      this.txtUnsafeDocumentsCount = new System.Windows.Forms.TextBox();
      this.label7 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.label9 = new System.Windows.Forms.Label();
      this.label10 = new System.Windows.Forms.Label();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
      this.panel1.SuspendLayout();
      this.panelCompletion.SuspendLayout();
      this.panelSafeRules.SuspendLayout();
      this.panelUnsafeRules.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.SuspendLayout();
      // 
      // rbQaEnabled
      // 
      this.rbQaEnabled.AutoSize = true;
      this.rbQaEnabled.Checked = true;
      this.rbQaEnabled.Location = new System.Drawing.Point(126, 32);
      this.rbQaEnabled.Name = "rbQaEnabled";
      this.rbQaEnabled.Size = new System.Drawing.Size(43, 17);
      this.rbQaEnabled.TabIndex = 0;
      this.rbQaEnabled.TabStop = true;
      this.rbQaEnabled.Text = "EIN";
      this.rbQaEnabled.UseVisualStyleBackColor = true;
      this.rbQaEnabled.CheckedChanged += new System.EventHandler(this.rbQaEnabled_CheckedChanged);
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.label1);
      this.panel1.Controls.Add(this.rbQaDisabled);
      this.panel1.Controls.Add(this.rbQaEnabled);
      this.panel1.Location = new System.Drawing.Point(4, 4);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(345, 60);
      this.panel1.TabIndex = 1;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(107, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(131, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "QUALITÄTSSICHERUNG";
      // 
      // rbQaDisabled
      // 
      this.rbQaDisabled.AutoSize = true;
      this.rbQaDisabled.Location = new System.Drawing.Point(175, 32);
      this.rbQaDisabled.Name = "rbQaDisabled";
      this.rbQaDisabled.Size = new System.Drawing.Size(47, 17);
      this.rbQaDisabled.TabIndex = 1;
      this.rbQaDisabled.Text = "AUS";
      this.rbQaDisabled.UseVisualStyleBackColor = true;
      this.rbQaDisabled.CheckedChanged += new System.EventHandler(this.rbQaDisabled_CheckedChanged);
      // 
      // panelCompletion
      // 
      this.panelCompletion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelCompletion.Controls.Add(this.label2);
      this.panelCompletion.Controls.Add(this.radioNotDarkInCompletion);
      this.panelCompletion.Controls.Add(this.radioDarkInCompletion);
      this.panelCompletion.Location = new System.Drawing.Point(4, 68);
      this.panelCompletion.Name = "panelCompletion";
      this.panelCompletion.Size = new System.Drawing.Size(345, 59);
      this.panelCompletion.TabIndex = 3;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(68, 9);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(207, 13);
      this.label2.TabIndex = 2;
      this.label2.Text = "ANZEIGE FÜR DUNKEL GESCHALTETE";
      // 
      // radioNotDarkInCompletion
      // 
      this.radioNotDarkInCompletion.AutoSize = true;
      this.radioNotDarkInCompletion.Location = new System.Drawing.Point(195, 30);
      this.radioNotDarkInCompletion.Name = "radioNotDarkInCompletion";
      this.radioNotDarkInCompletion.Size = new System.Drawing.Size(57, 17);
      this.radioNotDarkInCompletion.TabIndex = 1;
      this.radioNotDarkInCompletion.Text = "GRÜN";
      this.radioNotDarkInCompletion.UseVisualStyleBackColor = true;
      this.radioNotDarkInCompletion.CheckedChanged += new System.EventHandler(this.radioNotDarkInCompletion_CheckedChanged);
      // 
      // radioDarkInCompletion
      // 
      this.radioDarkInCompletion.AutoSize = true;
      this.radioDarkInCompletion.Checked = true;
      this.radioDarkInCompletion.Location = new System.Drawing.Point(97, 30);
      this.radioDarkInCompletion.Name = "radioDarkInCompletion";
      this.radioDarkInCompletion.Size = new System.Drawing.Size(80, 17);
      this.radioDarkInCompletion.TabIndex = 0;
      this.radioDarkInCompletion.TabStop = true;
      this.radioDarkInCompletion.Text = "SCHWARZ";
      this.radioDarkInCompletion.UseVisualStyleBackColor = true;
      this.radioDarkInCompletion.CheckedChanged += new System.EventHandler(this.radioDarkInCompletion_CheckedChanged);
      // 
      // panelSafeRules
      // 
      this.panelSafeRules.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelSafeRules.Controls.Add(this.txtQaCountLvl2);
      this.panelSafeRules.Controls.Add(this.txtDocumentsCount);
      this.panelSafeRules.Controls.Add(this.label6);
      this.panelSafeRules.Controls.Add(this.label5);
      this.panelSafeRules.Controls.Add(this.label4);
      this.panelSafeRules.Controls.Add(this.label3);
      this.panelSafeRules.Location = new System.Drawing.Point(4, 131);
      this.panelSafeRules.Name = "panelSafeRules";
      this.panelSafeRules.Size = new System.Drawing.Size(345, 49);
      this.panelSafeRules.TabIndex = 4;
      // 
      // txtQaCountLvl2
      // 
      this.txtQaCountLvl2.Location = new System.Drawing.Point(65, 20);
      this.txtQaCountLvl2.Name = "txtQaCountLvl2";
      this.txtQaCountLvl2.Size = new System.Drawing.Size(77, 20);
      this.txtQaCountLvl2.TabIndex = 8;
      this.txtQaCountLvl2.Text = "30";
      this.txtQaCountLvl2.TextChanged += new System.EventHandler(this.txtPercentSafe_TextChanged);
      // 
      // txtDocumentsCount
      // 
      this.txtDocumentsCount.BackColor = System.Drawing.SystemColors.ControlLight;
      this.txtDocumentsCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtDocumentsCount.Enabled = false;
      this.txtDocumentsCount.Location = new System.Drawing.Point(209, 52);
      this.txtDocumentsCount.Name = "txtDocumentsCount";
      this.txtDocumentsCount.Size = new System.Drawing.Size(105, 20);
      this.txtDocumentsCount.TabIndex = 7;
      this.txtDocumentsCount.Text = "80";
      this.txtDocumentsCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.txtDocumentsCount.Visible = false;
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(233, 36);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(57, 13);
      this.label6.TabIndex = 6;
      this.label6.Text = "an Feldern";
      this.label6.Visible = false;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(206, 20);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(114, 13);
      this.label5.TabIndex = 5;
      this.label5.Text = "Entsprechende Anzahl";
      this.label5.Visible = false;
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(13, 24);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(42, 13);
      this.label4.TabIndex = 3;
      this.label4.Text = "Anzahl:";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(3, 3);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(147, 13);
      this.label3.TabIndex = 2;
      this.label3.Text = "Einstellung für sichere Regeln";
      // 
      // panelUnsafeRules
      // 
      this.panelUnsafeRules.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panelUnsafeRules.Controls.Add(this.rbEnableUnsafeCount);
      this.panelUnsafeRules.Controls.Add(this.rbEnableUnsavePercent);
      this.panelUnsafeRules.Controls.Add(this.txtMustBeCorrectCount);
      this.panelUnsafeRules.Controls.Add(this.label13);
      this.panelUnsafeRules.Controls.Add(this.txtQaCount);
      this.panelUnsafeRules.Controls.Add(this.label11);
      this.panelUnsafeRules.Controls.Add(this.txtMinPercent);
      this.panelUnsafeRules.Controls.Add(this.txtUnsafeDocumentsCount);
      this.panelUnsafeRules.Controls.Add(this.label7);
      this.panelUnsafeRules.Controls.Add(this.label8);
      this.panelUnsafeRules.Controls.Add(this.label9);
      this.panelUnsafeRules.Controls.Add(this.label10);
      this.panelUnsafeRules.Location = new System.Drawing.Point(4, 185);
      this.panelUnsafeRules.Name = "panelUnsafeRules";
      this.panelUnsafeRules.Size = new System.Drawing.Size(345, 138);
      this.panelUnsafeRules.TabIndex = 9;
      // 
      // rbEnableUnsafeCount
      // 
      this.rbEnableUnsafeCount.AutoSize = true;
      this.rbEnableUnsafeCount.Location = new System.Drawing.Point(16, 107);
      this.rbEnableUnsafeCount.Name = "rbEnableUnsafeCount";
      this.rbEnableUnsafeCount.Size = new System.Drawing.Size(14, 13);
      this.rbEnableUnsafeCount.TabIndex = 17;
      this.rbEnableUnsafeCount.TabStop = true;
      this.rbEnableUnsafeCount.UseVisualStyleBackColor = true;
      this.rbEnableUnsafeCount.CheckedChanged += new System.EventHandler(this.rbEnableUnsafeCount_CheckedChanged);
      // 
      // rbEnableUnsavePercent
      // 
      this.rbEnableUnsavePercent.AutoSize = true;
      this.rbEnableUnsavePercent.Location = new System.Drawing.Point(16, 63);
      this.rbEnableUnsavePercent.Name = "rbEnableUnsavePercent";
      this.rbEnableUnsavePercent.Size = new System.Drawing.Size(14, 13);
      this.rbEnableUnsavePercent.TabIndex = 14;
      this.rbEnableUnsavePercent.TabStop = true;
      this.rbEnableUnsavePercent.UseVisualStyleBackColor = true;
      this.rbEnableUnsavePercent.CheckedChanged += new System.EventHandler(this.rbEnableUnsavePercent_CheckedChanged);
      // 
      // txtMustBeCorrectCount
      // 
      this.txtMustBeCorrectCount.Location = new System.Drawing.Point(215, 103);
      this.txtMustBeCorrectCount.Name = "txtMustBeCorrectCount";
      this.txtMustBeCorrectCount.Size = new System.Drawing.Size(105, 20);
      this.txtMustBeCorrectCount.TabIndex = 19;
      this.txtMustBeCorrectCount.Text = "100";
      this.txtMustBeCorrectCount.TextChanged += new System.EventHandler(this.txtMustBeCorrectCount_TextChanged);
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Location = new System.Drawing.Point(212, 87);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(70, 13);
      this.label13.TabIndex = 12;
      this.label13.Text = "Davon richtig";
      // 
      // txtQaCount
      // 
      this.txtQaCount.Location = new System.Drawing.Point(118, 103);
      this.txtQaCount.Name = "txtQaCount";
      this.txtQaCount.Size = new System.Drawing.Size(77, 20);
      this.txtQaCount.TabIndex = 18;
      this.txtQaCount.Text = "100";
      this.txtQaCount.TextChanged += new System.EventHandler(this.txtCorrectCount_TextChanged);
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(66, 107);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(42, 13);
      this.label11.TabIndex = 9;
      this.label11.Text = "Anzahl:";
      // 
      // txtMinPercent
      // 
      this.txtMinPercent.Location = new System.Drawing.Point(120, 60);
      this.txtMinPercent.Name = "txtMinPercent";
      this.txtMinPercent.Size = new System.Drawing.Size(77, 20);
      this.txtMinPercent.TabIndex = 15;
      this.txtMinPercent.Text = "97";
      this.txtMinPercent.TextChanged += new System.EventHandler(this.txtPercentUnsafe_TextChanged);
      // 
      // txtUnsafeDocumentsCount
      // 
      this.txtUnsafeDocumentsCount.BackColor = System.Drawing.SystemColors.ControlLight;
      this.txtUnsafeDocumentsCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtUnsafeDocumentsCount.Enabled = false;
      this.txtUnsafeDocumentsCount.Location = new System.Drawing.Point(215, 60);
      this.txtUnsafeDocumentsCount.Name = "txtUnsafeDocumentsCount";
      this.txtUnsafeDocumentsCount.Size = new System.Drawing.Size(105, 20);
      this.txtUnsafeDocumentsCount.TabIndex = 16;
      this.txtUnsafeDocumentsCount.Text = "80";
      this.txtUnsafeDocumentsCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(233, 45);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(57, 13);
      this.label7.TabIndex = 6;
      this.label7.Text = "an Feldern";
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(206, 29);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(114, 13);
      this.label8.TabIndex = 5;
      this.label8.Text = "Entsprechende Anzahl";
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(62, 63);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(46, 13);
      this.label9.TabIndex = 3;
      this.label9.Text = "Prozent:";
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(3, 3);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(159, 13);
      this.label10.TabIndex = 2;
      this.label10.Text = "Einstellung für unsichere Regeln";
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // QualityEditingControl2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelUnsafeRules);
      this.Controls.Add(this.panelSafeRules);
      this.Controls.Add(this.panelCompletion);
      this.Controls.Add(this.panel1);
      this.Name = "QualityEditingControl2";
      this.Size = new System.Drawing.Size(352, 330);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panelCompletion.ResumeLayout(false);
      this.panelCompletion.PerformLayout();
      this.panelSafeRules.ResumeLayout(false);
      this.panelSafeRules.PerformLayout();
      this.panelUnsafeRules.ResumeLayout(false);
      this.panelUnsafeRules.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.ResumeLayout(false);

    }
		#endregion
	}
}
