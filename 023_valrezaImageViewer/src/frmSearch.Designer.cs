using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.ImageViewer {
    partial class frmSearch {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.chkCaseSensitive = new CheckEdit();
            this.btnGo = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.chkThisPageOnly = new CheckEdit();
            this.chkWholeWords = new CheckEdit();
            this.chkSimilar = new CheckEdit();
            this.label1 = new Label();
            this.radDown = new RadioButton();
            this.radUp = new RadioButton();
            this.cmbSearch = new ComboBox();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.radSingleHits = new RadioButton();
            this.radMultiHits = new RadioButton();
            this.slider = new System.Windows.Forms.TrackBar();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.slider)).BeginInit();
            this.SuspendLayout();
            //
            // chkCaseSensitive
            //
            this.chkCaseSensitive.AutoSize = true;
            this.chkCaseSensitive.Location = new System.Drawing.Point(12, 112);
            this.chkCaseSensitive.Name = "chkCaseSensitive";
            this.chkCaseSensitive.Size = new System.Drawing.Size(175, 17);
            this.chkCaseSensitive.TabIndex = 2;
            this.chkCaseSensitive.Text = "Groß/Kleinschreibung beachten";
            //
            // btnGo
            //
            this.btnGo.Location = new System.Drawing.Point(217, 229);
            this.btnGo.Name = "btnGo";
            this.btnGo.Size = new System.Drawing.Size(110, 27);
            this.btnGo.TabIndex = 8;
            this.btnGo.Text = "Suchen";
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 229);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(110, 27);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // chkThisPageOnly
            //
            this.chkThisPageOnly.AutoSize = true;
            this.chkThisPageOnly.Location = new System.Drawing.Point(12, 135);
            this.chkThisPageOnly.Name = "chkThisPageOnly";
            this.chkThisPageOnly.Size = new System.Drawing.Size(191, 17);
            this.chkThisPageOnly.TabIndex = 3;
            this.chkThisPageOnly.Text = "Nur auf der aktuellen Seite suchen";
            //
            // chkWholeWords
            //
            this.chkWholeWords.AutoSize = true;
            this.chkWholeWords.Location = new System.Drawing.Point(12, 158);
            this.chkWholeWords.Name = "chkWholeWords";
            this.chkWholeWords.Size = new System.Drawing.Size(149, 17);
            this.chkWholeWords.TabIndex = 4;
            this.chkWholeWords.Text = "Nur ganze Wörter suchen";
            //
            // chkSimilar
            //
            this.chkSimilar.AutoSize = true;
            this.chkSimilar.Location = new System.Drawing.Point(12, 191);
            this.chkSimilar.Name = "chkSimilar";
            this.chkSimilar.Size = new System.Drawing.Size(139, 17);
            this.chkSimilar.TabIndex = 5;
            this.chkSimilar.Text = "Ungefähre Suche: 90%";
            this.chkSimilar.CheckedChanged += new System.EventHandler(this.chkSimilar_CheckedChanged);
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Suchen nach:";
            //
            // radDown
            //
            this.radDown.AutoSize = true;
            this.radDown.Checked = true;
            this.radDown.Location = new System.Drawing.Point(1, 3);
            this.radDown.Name = "radDown";
            this.radDown.Size = new System.Drawing.Size(100, 17);
            this.radDown.TabIndex = 0;
            this.radDown.TabStop = true;
            this.radDown.Text = "Richtung runter";
            this.radDown.UseVisualStyleBackColor = true;
            //
            // radUp
            //
            this.radUp.AutoSize = true;
            this.radUp.Location = new System.Drawing.Point(158, 3);
            this.radUp.Name = "radUp";
            this.radUp.Size = new System.Drawing.Size(93, 17);
            this.radUp.TabIndex = 1;
            this.radUp.Text = "Richtung hoch";
            this.radUp.UseVisualStyleBackColor = true;
            //
            // cmbSearch
            //
            this.cmbSearch.FormattingEnabled = true;
            this.cmbSearch.Location = new System.Drawing.Point(12, 30);
            this.cmbSearch.Name = "cmbSearch";
            this.cmbSearch.Size = new System.Drawing.Size(315, 21);
            this.cmbSearch.TabIndex = 1;
            //
            // panel1
            //
            this.panel1.Controls.Add(this.radUp);
            this.panel1.Controls.Add(this.radDown);
            this.panel1.Location = new System.Drawing.Point(12, 83);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(293, 23);
            this.panel1.TabIndex = 14;
            //
            // panel2
            //
            this.panel2.Controls.Add(this.radSingleHits);
            this.panel2.Controls.Add(this.radMultiHits);
            this.panel2.Location = new System.Drawing.Point(12, 57);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(315, 20);
            this.panel2.TabIndex = 15;
            //
            // radSingleHits
            //
            this.radSingleHits.AutoSize = true;
            this.radSingleHits.Checked = true;
            this.radSingleHits.Location = new System.Drawing.Point(157, 2);
            this.radSingleHits.Name = "radSingleHits";
            this.radSingleHits.Size = new System.Drawing.Size(91, 17);
            this.radSingleHits.TabIndex = 1;
            this.radSingleHits.TabStop = true;
            this.radSingleHits.Text = "Nacheinander";
            this.radSingleHits.UseVisualStyleBackColor = true;
            //
            // radMultiHits
            //
            this.radMultiHits.AutoSize = true;
            this.radMultiHits.Location = new System.Drawing.Point(1, 2);
            this.radMultiHits.Name = "radMultiHits";
            this.radMultiHits.Size = new System.Drawing.Size(125, 17);
            this.radMultiHits.TabIndex = 0;
            this.radMultiHits.Text = "Alle Treffer anzeigen";
            this.radMultiHits.UseVisualStyleBackColor = true;
            //
            // slider
            //
            this.slider.Enabled = false;
            this.slider.LargeChange = 10;
            this.slider.Location = new System.Drawing.Point(146, 186);
            this.slider.Maximum = 90;
            this.slider.Minimum = 10;
            this.slider.Name = "slider";
            this.slider.Size = new System.Drawing.Size(154, 45);
            this.slider.SmallChange = 5;
            this.slider.TabIndex = 6;
            this.slider.TickFrequency = 5;
            this.slider.Value = 90;
            this.slider.Scroll += new System.EventHandler(this.slider_Scroll);
            //
            // frmSearch
            //
            this.AcceptButton = this.btnGo;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(339, 268);
            this.Controls.Add(this.btnGo);
            this.Controls.Add(this.chkCaseSensitive);
            this.Controls.Add(this.slider);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.cmbSearch);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkSimilar);
            this.Controls.Add(this.chkWholeWords);
            this.Controls.Add(this.chkThisPageOnly);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmSearch";
            this.Text = "Suche";
            this.Load += new System.EventHandler(this.frmSearch_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.slider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CheckEdit chkCaseSensitive;
        private SimpleButton btnGo;
        private SimpleButton btnCancel;
        private CheckEdit chkThisPageOnly;
        private CheckEdit chkWholeWords;
        private CheckEdit chkSimilar;
        private Label label1;
        private RadioButton radDown;
        private RadioButton radUp;
        private ComboBox cmbSearch;
        private Panel panel1;
        private Panel panel2;
        private RadioButton radSingleHits;
        private RadioButton radMultiHits;
        private System.Windows.Forms.TrackBar slider;
    }
}
