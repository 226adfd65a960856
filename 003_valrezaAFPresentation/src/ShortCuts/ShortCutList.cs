/*
 * Keeps the registered shortcuts and dispatches key presses to them. Every Handle overload reduces
 * its input to a key code, modifier flags and a KeyEventArgs, and feeds the general Handle. The
 * general Handle tries matching shortcuts in list order until one action returns true. Add
 * validates a shortcut and takes over key bindings from an optional saved list. It then refreshes
 * an existing entry or appends, and removes duplicates once per list instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common.Logging;

namespace valreza.AF.Presentation.ShortCuts
{
    [Serializable]
    public class ShortCutList : List<ShortCut>, IShortCutList
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ShortCutList));
        /// <summary>
        /// Previously stored shortcuts whose key bindings override those of newly added shortcuts;
        /// when null, that lookup is skipped.
        /// </summary>
        [NonSerialized]
        public ShortCutList _savedList;
        /// <summary>
        /// Not serialized, so duplicates are removed on the first Add to a new or deserialized
        /// list, and afterwards only when RemoveDuplicates is called directly.
        /// </summary>
        [NonSerialized] private bool _duplicatesRemoved;

        public ShortCutList()
        {

        }

        public ShortCutList(ShortCutList savedList)
        {
            _savedList = savedList;
        }

        void IShortCutList.AddRange(IEnumerable<ShortCut> items)
        {
            // Goes to List.AddRange, which does not run the validating Add below.
            AddRange(items);
        }

        public bool Handle(KeyEventArgs e, object context)
        {
            return Handle(e.KeyCode, e.Control, e.Alt, e.Shift, context, e);
        }

        public string GetShortCutText()
        {
            StringBuilder sbShortCuts = new StringBuilder();
            foreach (ShortCut item in this)
            {
                sbShortCuts.AppendLine(item.ToString());
            }

            return sbShortCuts.ToString();
        }

        public bool Handle(PreviewKeyDownEventArgs e, object context)
        {
            // Builds a KeyEventArgs from KeyData so that IShortCutControl.CanHandleKey receives
            // the same kind of argument as for KeyDown.
            KeyEventArgs ea = new KeyEventArgs(e.KeyData);
            return Handle(e.KeyCode, e.Control, e.Alt, e.Shift, context, ea);
        }

        public bool Handle(Keys keys, object context)
        {
            // Reads the modifier flags from the combined value. For example, Keys.Control | Keys.S
            // sets ctrl and leaves alt and shift false, and the general Handle then strips the
            // modifiers to keep Keys.S.
            var ctrl = (keys & Keys.Control) == Keys.Control;
            var alt1 = (keys & Keys.Alt) == Keys.Alt;
            var shift = (keys & Keys.Shift) == Keys.Shift;

            KeyEventArgs e = new KeyEventArgs(keys);
            return Handle(keys, ctrl, alt1, shift, context, e);
        }

        /// <summary>
        /// General Handling method of the shortcut list
        /// </summary>
        /// <param name="keyCode">The key, neccessary is keycode! keydata cannot be used for handling correctlay</param>
        /// <param name="control">control </param>
        /// <param name="alt">Alt</param>
        /// <param name="shift">Shift</param>
        /// <param name="e">The Evenargs of the keypress, used for raising the processing event</param>
        public bool Handle(Keys keyCode, bool control, bool alt, bool shift, object context, KeyEventArgs e)
        {
            //Ensure KeyCode is passed.
            keyCode = keyCode & Keys.KeyCode;

            try
            {

                // Iterates over a copy so that an action which adds or removes shortcuts does not
                // break the enumeration with an InvalidOperationException.
                foreach (var item in this.ToList())
                {
                    if (item.Action == null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.DebugFormat("Für den ShortCut {0} ist keine Action gesetzt!", item);
                        }
                        continue;
                    }
                    if (!item.ProcessIfNotFocused && item.Context == null)
                    {
                        _log.ErrorFormat("Für den ShortCut {0} ist kein Control gesetzt obwohl ProcessIfNotFocused auf false steht!", item);
                        continue;
                    }

                    var control1 = item.Context as Control;
                    var controlWithShortcutHandling = item.Context as IShortCutControl;
                    var controlIsFocused = control1 != null && control1.ContainsFocus;
                    var controlCanHandleKey = controlWithShortcutHandling != null && controlWithShortcutHandling.CanHandleKey(e);
                    // A not-focused shortcut fires unless its context implements IShortCutControl
                    // and refuses the key; a focused-only shortcut needs focus, and a context that
                    // implements IShortCutControl must also accept the key.
                    var isHandled = (item.ProcessIfNotFocused && (controlWithShortcutHandling == null || controlCanHandleKey))
                                    || (!item.ProcessIfNotFocused && controlIsFocused && (controlWithShortcutHandling == null || controlCanHandleKey));
                    // Focus and context checks run before the key comparison. A matching item
                    // whose Execute returns false does not end the loop, so a later item with the
                    // same keys still gets its turn.
                    if (isHandled && item.Match(keyCode, control, shift, alt, context))
                    {
                        if (item.Execute())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Hides List.Add, so these checks run only when called through a ShortCutList reference. A
        /// null shortcut throws ArgumentNullException. A missing action, or a missing context on a
        /// focus-bound shortcut, throws OperationCanceledException.
        /// </summary>
        public new void Add(ShortCut newShortCut)
        {
            if (newShortCut == null)
            {
                throw new ArgumentNullException("newShortCut");
            }
            if (newShortCut.Action == null)
            {
                throw new OperationCanceledException(string.Format("Es wurde keine Action für {0} definiert!", newShortCut));
            }
            if (!newShortCut.ProcessIfNotFocused && newShortCut.Context == null)
            {
                throw new OperationCanceledException(string.Format("Für den ShortCut {0} ist kein Control gesetzt obwohl ProcessIfNotFocused auf false steht!", newShortCut));
            }
            newShortCut.Available = true;

            if (_savedList != null)
            {
                if (newShortCut.Guid == Guid.Empty)
                {
                    throw new ArgumentException("Guid muss gesetzt werden!");
                }
                var savedShortCut = _savedList.FirstOrDefault(x => x.Guid == newShortCut.Guid);
                if (savedShortCut == null)
                {
                    //check weather shortcut with same description and groupname is already in the saved ShortCutList.
                    //Guids may have changed
                    savedShortCut = _savedList.FirstOrDefault((c) =>
                    {
                        return (c.Description == newShortCut.Description &&
                                c.Group == newShortCut.Group);
                            });
                }
                if (savedShortCut != null)
                {
                    // Only the key combination comes from the saved entry; texts, context and
                    // action stay those of the new shortcut.
                    newShortCut.Alt = savedShortCut.Alt;
                    newShortCut.Control = savedShortCut.Control;
                    newShortCut.Keys = savedShortCut.Keys;
                    newShortCut.Shift = savedShortCut.Shift;
                }
            }

            // An existing entry matches on Description and Group when its context is null or the
            // same object. It is refreshed in place and keeps its own position, Keys and modifier
            // flags.
            var shortCut = this.FirstOrDefault((c) =>
            {
                return (c.Description == newShortCut.Description &&
                    c.Group == newShortCut.Group && (c.Context == null || c.Context == newShortCut.Context));
            });
            if (shortCut != null)
            {
                shortCut.Action = newShortCut.Action;
                shortCut.Context = newShortCut.Context;
                shortCut.ProcessIfNotFocused = newShortCut.ProcessIfNotFocused;
                shortCut.Available = true;
                shortCut.Guid = newShortCut.Guid;
            }
            else
            {
                // Contains compares by reference, because ShortCut does not override Equals, so
                // this only blocks adding the same instance twice.
                if (!Contains(newShortCut))
                {
                    base.Add(newShortCut);
                }
            }

            if (!_duplicatesRemoved)
            {
                RemoveDuplicates();
            }
        }

        /// <summary>
        /// For each position, removes every other entry with the same Description and Group whose
        /// context is null or a different object. For example, two entries for one group and
        /// description with contexts A and B leave only the one that comes first in the list.
        /// </summary>
        public void RemoveDuplicates()
        {
            for (int i = 0; i < Count; i++)
            {
                var shortCut = this[i];
                var sortCutDuplicates = this.Where
                (
                    (c) => !(Equals(c, shortCut)) &&
                           c.Description == shortCut.Description &&
                           c.Group == shortCut.Group && (c.Context == null || c.Context != shortCut.Context)
                         ).ToList();

                if (sortCutDuplicates.Count > 0)
                {
                    foreach (ShortCut sortCutDuplicate in sortCutDuplicates)
                    {
                        Remove(sortCutDuplicate);
                    }
                }
            }
            _duplicatesRemoved = true;
        }
    }
}
