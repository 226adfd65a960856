/*
 * Describes one keyboard shortcut: a key with Ctrl, Shift and Alt flags, display texts, a group, a
 * context object and a delegate to run. ShortCutList calls Match to compare a pressed key with the
 * stored combination, then Execute to run the delegate. The delegate's bool result reports whether
 * the key was consumed. KeyList and ToString build the readable form used in listings such as the
 * HTML printer. Exceptions from the delegate go to an IExceptionHandler taken from the Ninject
 * kernel instead of propagating.
 */
using System;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using Ninject;

namespace valreza.AF.Presentation.ShortCuts
{
    /// <summary>
    /// Keys, modifier flags, texts, group, Guid and the focus flag survive serialization. Context,
    /// action and availability are marked NonSerialized, so a deserialized instance has a null
    /// Action and Context, and Available is false until it is set again.
    /// </summary>
    [Serializable]
    public class ShortCut
    {
        [NonSerialized] private object _context;
        [NonSerialized] private TaskOnExecution _action;
        [NonSerialized] private bool _available;
        private bool _processIfNotFocused;
        private string _groupDisplayText;
        private string _displayText;

        public bool Available
        {
            get { return _available; }
            set { _available = value; }
        }

        public Guid Guid { get; set; }

        /// <summary>
        /// denotes weather strg (Ctrl) is combined to the key
        /// </summary>
        public bool Control { get; set; }
        /// <summary>
        /// denotes weather shift is combined to the key
        /// </summary>
        public bool Shift { get; set; }
        /// <summary>
        /// denotes weather alt is combined to the key
        /// </summary>
        public bool Alt { get; set; }

        /// <summary>
        /// The Actual Key
        /// </summary>
        public Keys Keys { get; set; }


        /// <summary>
        /// Description of the Shortcut... will be shown on the shortcut panel
        /// </summary>
        public string Description { get; set; }

        public string DisplayText
        {
            // Empty or whitespace display text falls back to Description, so the constructor's
            // default of "" still shows the description.
            get { return string.IsNullOrWhiteSpace(_displayText) ? Description : _displayText; }
            set { _displayText = value; }
        }

        /// <summary>
        /// Use to group shortcuts
        /// </summary>
        public string Group { get; set; }

        public string GroupDisplayText
        {
            get { return string.IsNullOrWhiteSpace(_groupDisplayText) ? Group : _groupDisplayText; }
            set { _groupDisplayText = value; }
        }

        /// <summary>
        /// An optional context in which this shortcut shuld be valid, e.g. a control.
        /// </summary>
        public object Context
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// flag weather the shortcut should be processed without depending to keyboard focus on the context control or not
        /// </summary>
        public bool ProcessIfNotFocused
        {
            get { return _processIfNotFocused; }
            set { _processIfNotFocused = value; }
        }

        /// <summary>
        /// Action to be executed.
        /// </summary>
        public TaskOnExecution Action
        {
            get { return _action; }
            internal set { _action = value; }
        }

        /// <summary>
        /// The Concated "Keylist" of Shift,Alt and Key
        /// </summary>
        public string KeyList
        {
            // Modifiers are written in the fixed order Ctrl, Shift, Alt, each followed by " + ".
            // For example, Control and Shift set with Keys.S gives "Strg + Shift + S".
            get
            {
                StringBuilder sb = new StringBuilder();
                if (Control)
                {
                    sb.Append("Strg + ");
                }
                if (Shift)
                {
                    sb.Append("Shift + ");
                }
                if (Alt)
                {
                    sb.Append("Alt + ");
                }
                var translatedKey = GetTranslatedKey();
                // Bare modifier keys translate to an empty string, and then the trailing " + " is
                // trimmed. Control set with Keys.ControlKey therefore yields "Strg" rather than
                // "Strg + ".
                if (string.IsNullOrEmpty(translatedKey))
                {
                    return sb.ToString().TrimEnd(' ', '+');
                }
                sb.Append(translatedKey);
                return sb.ToString();
            }
        }

        public ShortCut(IShortCutKey shortCutKey, string description, object context, 
            TaskOnExecution action, string group, Guid guid, bool processIfNotFocused = false) 
            : this(shortCutKey.Keys, description, shortCutKey.Control, shortCutKey.Shift, shortCutKey.Alt, context, action, group, guid, processIfNotFocused)
        {

        }
        /// <summary>
        /// Context is required and Guid must not be Guid.Empty; either violation throws
        /// ArgumentNullException before any property is set. Available starts as true.
        /// </summary>
        public ShortCut(Keys keys, string description, bool control, bool shift, bool alt, object context, 
            TaskOnExecution action, string group, Guid guid, bool processIfNotFocused = false, string displayText = "", string groupDisplayText = "")
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (guid == Guid.Empty)
            {
                throw new ArgumentNullException("guid");
            }
            Guid = guid;
            Available = true;
            Group = group;
            Description = description;
            DisplayText = displayText ?? Description;
            GroupDisplayText = groupDisplayText ?? group;
            Keys = keys;
            Shift = shift;
            Alt = alt;
            Control = control;
            Context = context;
            Action = action;
            _processIfNotFocused = processIfNotFocused;
        }

        /// <summary>
        /// Gives readable labels to keys whose enum names read poorly. It turns the bare modifier
        /// keys into an empty string because KeyList already writes the modifier flags. Every other
        /// key falls back to its enum name, so Keys.F5 gives "F5".
        /// </summary>
        private string GetTranslatedKey()
        {
            if (Keys == Keys.Add)
            {
                return "+ (NUM)";
            }
            if (Keys == Keys.Oemplus)
            {
                return "+";

            }

            if (Keys == Keys.OemMinus)
            {
                return "-";

            }

            if (Keys == Keys.Subtract)
            {
                return "- (NUM)";

            }
            if (Keys == Keys.Return)
            {
                return "Enter";

            }

            if (Keys == Keys.Space)
            {
                return "Space";

            }

            if (Keys == Keys.LControlKey)
            {
                return "Links";

            }

            if (Keys == Keys.RControlKey)
            {
                return "Rechts";

            }

            if (Keys == Keys.ControlKey)
            {
                return "";

            }

            if (Keys == Keys.Alt)
            {
                return "";

            }
            if (Keys == Keys.Menu)
            {
                return "";

            }

            if (Keys == Keys.ShiftKey)
            {
                return "";

            }


            return Keys.ToString();
        }


        /// <summary>
        /// Returns the delegate's result, so false means the key was not consumed and
        /// ShortCutList.Handle tries later matches. A missing action or a thrown exception also
        /// yields false, and the exception is routed to HandleException.
        /// </summary>
        public bool Execute()
        {
            try
            {
                if (_action != null)
                {
                    return _action();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return false;
        }

        private void HandleException(Exception ex)
        {
            // The handler is resolved from the kernel on every call, so the kernel needs an
            // IExceptionHandler binding whenever an action throws.
            IoC_Kernel.Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
        }

        public bool Match(Keys keyCode, bool control, bool shift, bool alt, object context)
        {
            // Compares the three modifier flags before the key code. keyCode has to come without
            // modifier bits, as a value such as Control|S never equals Keys.S; ShortCutList.Handle
            // ensures this by masking with Keys.KeyCode.
            var result = Control == control && Shift == shift && Alt == alt;
            if (result)
            {
                result = Keys == keyCode;
            }
            return result;
        }

        public override string ToString()
        {
            return string.Format("{0} -> {1}", KeyList, Description);
        }

        public delegate bool TaskOnExecution();
    }
}
