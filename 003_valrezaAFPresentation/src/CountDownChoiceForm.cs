/*
 * A two-button dialog that closes itself with a preset result once its countdown runs out. Each
 * button stores its DialogResult in Tag, and both click handlers read the result back from there.
 * The timer ticks once per second, and OnLoad shows the starting time before starting the timer.
 * For a countdown of 3, the label shows 3, then 2, 1 and the elapsed text, and the fourth tick
 * closes the form with the default result.
 */
using System;
using System.Windows.Forms;


namespace valreza.AF.Presentation
{
    public sealed partial class CountDownChoiceForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The default of 10 seconds applies only to the parameterless constructor. That
        /// constructor also leaves _defaultResult at DialogResult.None.
        /// </summary>
        private int _timeLeftInSeconds = 10;

        /// <summary>
        /// This constructor sets the Ok and Cancel captions and button tags, and loads the
        /// countdown texts.
        /// </summary>
        public CountDownChoiceForm()
        {
            InitializeComponent();
            leftButton.Text = Resource.Ok;
            leftButton.Tag = DialogResult.OK;
            rightButton.Text = Resource.Cancel;
            rightButton.Tag = DialogResult.Cancel;
            TimeLeftCaption.Text = Resource.TimeLeftCaption;
            Translate();
        }

        /// <summary>
        /// Both constructors call this, because ShowTimeLeft needs these strings.
        /// _timeLeftInSecondsText is used as a format string whose {0} receives the remaining
        /// seconds.
        /// </summary>
        private void Translate()
        {
            _timeLeftInSecondsText = Resource.TimeLeftInSecondsText;
            _timeIsElapsed = Resource.TimeIsElapsed;
        }

        private readonly DialogResult _defaultResult;
        private string _timeLeftInSecondsText;
        private string _timeIsElapsed;

        public CountDownChoiceForm(string caption, string text, ButtonBehavior leftButtonBehavior, ButtonBehavior rightButtonBehavior, DialogResult defaultResult, int countdownInSeconds)
        {
            InitializeComponent();

            leftButton.Text = leftButtonBehavior.Text;
            leftButton.Tag = leftButtonBehavior.DialogResult;
            rightButton.Text = rightButtonBehavior.Text;
            rightButton.Tag = rightButtonBehavior.DialogResult;

            Text = caption;
            headlineTextBox.Text = text;
            _defaultResult = defaultResult;
            // If this is zero or negative, OnLoad shows the elapsed text at once and the first
            // tick closes the form.
            _timeLeftInSeconds = countdownInSeconds;

            Translate();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowTimeLeft();
            countDownTimer.Start();
        }

        /// <summary>
        /// When the count reaches 0, one more tick passes before the form closes, so the elapsed
        /// text stays visible for about a second.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_timeLeftInSeconds > 0)
            {
                _timeLeftInSeconds--;
                ShowTimeLeft();
            }
            else
            {
                countDownTimer.Stop();
                ShowTimeLeft();
                CloseForm(_defaultResult);
            }
        }

        private void ShowTimeLeft()
        {
            if (_timeLeftInSeconds > 0)
            {

                timeLeftLabel.Text = string.Format(_timeLeftInSecondsText, _timeLeftInSeconds);
            }
            else
            {
                timeLeftLabel.Text = _timeIsElapsed;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;
            CloseForm((DialogResult)button.Tag);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;
            CloseForm((DialogResult)button.Tag);
        }

        /// <summary>
        /// Sets the result that ShowDialog returns, then closes the form.
        /// </summary>
        private void CloseForm(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
            Close();
        }

        /// <summary>
        /// Pairs a button caption with the DialogResult stored in that button's Tag.
        /// </summary>
        public class ButtonBehavior
        {
            public ButtonBehavior(string text, DialogResult dialogResult)
            {
                Text = text;
                DialogResult = dialogResult;
            }

            public DialogResult DialogResult { get; set; }
            public string Text { get; set; }
        }
    }
}
