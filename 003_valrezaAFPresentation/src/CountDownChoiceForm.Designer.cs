using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    public sealed partial class CountDownChoiceForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            TimeLeftCaption = new Label();
            timeLeftLabel = new Label();
            headlineTextBox = new TextBox();
            leftButton = new Button();
            rightButton = new Button();
            countDownTimer = new Timer();
            SuspendLayout();
            //
            // TimeLeftCaption
            //
            TimeLeftCaption.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TimeLeftCaption.Location = new System.Drawing.Point(2, 189);
            TimeLeftCaption.Name = "TimeLeftCaption";
            TimeLeftCaption.Size = new System.Drawing.Size(237, 22);
            TimeLeftCaption.TabIndex = 18;
            TimeLeftCaption.Text = "Countdown bis zur automatischen Auswahl:";
            TimeLeftCaption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // timeLeftLabel
            //
            timeLeftLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            timeLeftLabel.Location = new System.Drawing.Point(5, 211);
            timeLeftLabel.Name = "timeLeftLabel";
            timeLeftLabel.Size = new System.Drawing.Size(234, 35);
            timeLeftLabel.TabIndex = 17;
            timeLeftLabel.Text = "<Text>";
            timeLeftLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // headlineTextBox
            //
            headlineTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            headlineTextBox.Location = new System.Drawing.Point(12, 12);
            headlineTextBox.Multiline = true;
            headlineTextBox.Name = "headlineTextBox";
            headlineTextBox.ReadOnly = true;
            headlineTextBox.Size = new System.Drawing.Size(220, 127);
            headlineTextBox.TabIndex = 16;
            //
            // leftButton
            //
            leftButton.Anchor = AnchorStyles.Bottom;
            leftButton.Location = new System.Drawing.Point(17, 145);
            leftButton.Name = "leftButton";
            leftButton.Size = new System.Drawing.Size(89, 41);
            leftButton.TabIndex = 15;
            leftButton.Text = "Ok";
            leftButton.UseVisualStyleBackColor = true;
            leftButton.Click += okButton_Click;
            //
            // rightButton
            //
            rightButton.Anchor = AnchorStyles.Bottom;
            rightButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            rightButton.DialogResult = DialogResult.Cancel;
            rightButton.Location = new System.Drawing.Point(138, 145);
            rightButton.Name = "rightButton";
            rightButton.Size = new System.Drawing.Size(89, 41);
            rightButton.TabIndex = 14;
            rightButton.Text = "Abbrechen";
            rightButton.UseVisualStyleBackColor = true;
            rightButton.Click += cancelButton_Click;
            //
            // countDownTimer
            //
            countDownTimer.Enabled = true;
            countDownTimer.Interval = 1000;
            countDownTimer.Tick += timer1_Tick;
            //
            // CountDownChoiceForm
            //
            AcceptButton = leftButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = rightButton;
            ClientSize = new System.Drawing.Size(244, 255);
            ControlBox = false;
            Controls.Add(TimeLeftCaption);
            Controls.Add(timeLeftLabel);
            Controls.Add(headlineTextBox);
            Controls.Add(leftButton);
            Controls.Add(rightButton);
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(569, 445);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(260, 293);
            Name = "CountDownChoiceForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TimerForm";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label TimeLeftCaption;
        private Label timeLeftLabel;
        private TextBox headlineTextBox;
        private Button leftButton;
        private Button rightButton;
        private Timer countDownTimer;
    }
}
