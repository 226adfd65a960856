using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using valreza.Translation.Domain;
using valreza.Translation.Service;

namespace valreza.Translation.UI
{
    /// <summary>
    /// Text box for a display name in several languages: it shows and edits the text of the
    /// session language of a <see cref="DisplayNameTranslationContainer"/>, the other languages'
    /// texts stay as they are.
    /// </summary>
    public class TranslationTextBox : UserControl
    {
        private readonly TextBox _textBox = new TextBox();
        private readonly Label _languageLabel = new Label();
        private DisplayNameTranslationContainer _container = new DisplayNameTranslationContainer();

        public TranslationTextBox()
        {
            _languageLabel.Dock = DockStyle.Right;
            _languageLabel.AutoSize = true;
            var culture = TranslationSession.Instance != null ? TranslationSession.Instance.CultureInfo : CultureInfo.CurrentUICulture;
            _languageLabel.Text = culture.TwoLetterISOLanguageName.ToUpperInvariant();
            _textBox.Dock = DockStyle.Fill;
            _textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(_textBox);
            Controls.Add(_languageLabel);
        }

        /// <summary>
        /// Hides the label with the two-letter code of the session language.
        /// </summary>
        [DefaultValue(false)]
        public bool HideTwoLetterLanguageLabel
        {
            get { return !_languageLabel.Visible; }
            set { _languageLabel.Visible = !value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        /// <summary>
        /// The container with the box's text as the session language's text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get
            {
                _container.TextForCurrentCulture = _textBox.Text;
                return _container;
            }
            set
            {
                _container = value ?? new DisplayNameTranslationContainer();
                _textBox.Text = _container.IsEmpty() ? string.Empty : _container.TextForCurrentCulture;
            }
        }
    }
}
