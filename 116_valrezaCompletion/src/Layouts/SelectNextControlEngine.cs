using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.Completion.Layouts
{
    /// <summary>
    /// The jump order of the completion screen: the layout registers each control with its jump
    /// index, and Enter moves through them in that order, skipping hidden and disabled controls
    /// and, when asked, controls whose value is already safe.
    /// </summary>
    public class SelectNextControlEngine : ISelectNextControlEngine
    {
        private readonly List<KeyValuePair<int, Control>> _controls = new List<KeyValuePair<int, Control>>();
        private Control _currentControl;
        private DateTime _ignoreEventsUntil = DateTime.MinValue;

        public bool HasCurrentControl => _currentControl != null;

        public Control CurrentControl => _currentControl;

        /// <summary>
        /// Controls with the same jump index keep the order in which they were added.
        /// </summary>
        public void Add(int jumpIndex, Control control)
        {
            if (control == null || _controls.Any(c => c.Value == control)) return;
            var position = _controls.FindLastIndex(c => c.Key <= jumpIndex) + 1;
            _controls.Insert(position, new KeyValuePair<int, Control>(jumpIndex, control));
        }

        public void Remove(Control control)
        {
            _controls.RemoveAll(c => c.Value == control);
            if (_currentControl == control) _currentControl = null;
        }

        public void Clear()
        {
            _controls.Clear();
            _currentControl = null;
        }

        public void Reset()
        {
            _currentControl = null;
        }

        /// <summary>
        /// A control that takes focus by itself (its Enter event) becomes the current control,
        /// unless such events are being ignored for a while.
        /// </summary>
        public bool SetCurrentControl(Control control)
        {
            if (DateTime.Now < _ignoreEventsUntil) return false;
            if (control == null || _controls.All(c => c.Value != control)) return false;
            _currentControl = control;
            return true;
        }

        public void IgnoreNextEventsForXSeconds(int seconds)
        {
            _ignoreEventsUntil = DateTime.Now.AddSeconds(seconds);
        }

        /// <summary>
        /// The next selectable control after the given one, wrapping around at the end; null when
        /// there is none.
        /// </summary>
        public Control GetNextControl(Control currentControl, bool justValid)
        {
            var start = _controls.FindIndex(c => c.Value == currentControl);
            for (var i = 1; i <= _controls.Count; i++)
            {
                var candidate = _controls[(start + i + _controls.Count) % _controls.Count].Value;
                if (candidate != currentControl && CanBeSelected(candidate, justValid)) return candidate;
            }
            return null;
        }

        public Control GetFirstControl(bool onlyNonSafe)
        {
            return _controls.Select(c => c.Value).FirstOrDefault(c => CanBeSelected(c, onlyNonSafe));
        }

        public bool SelectNextControl(Control currentControl)
        {
            return SelectNextControl(currentControl, false);
        }

        /// <summary>
        /// A control that does not let the user leave it (a mandatory field still empty) keeps the
        /// focus.
        /// </summary>
        public bool SelectNextControl(Control currentControl, bool justValid)
        {
            if (currentControl is ISelectNextControlBehaviour behaviour && !behaviour.CanLeaveControl()) return false;
            var next = GetNextControl(currentControl, justValid);
            return next != null && SelectAndShowControl(next);
        }

        public bool SelectNextControl(bool onlyNonSafe, Form parentForm = null)
        {
            return SelectNextControl(_currentControl ?? parentForm?.ActiveControl, onlyNonSafe);
        }

        public bool ResetToFirstControl(bool onlyNonSafe = true)
        {
            _currentControl = null;
            var first = GetFirstControl(onlyNonSafe);
            return first != null && SelectAndShowControl(first);
        }

        /// <summary>
        /// Brings the tab pages that hold the control to the front, then focuses it.
        /// </summary>
        public bool SelectAndShowControl(Control control)
        {
            if (control == null || control.IsDisposed) return false;
            for (var child = control; child.Parent != null; child = child.Parent)
            {
                if (child is TabPage tabPage && child.Parent is TabControl tabControl)
                    tabControl.SelectedTab = tabPage;
                else if (child is XtraTabPage xtraTabPage && child.Parent is XtraTabControl xtraTabControl)
                    xtraTabControl.SelectedTabPage = xtraTabPage;
            }
            _currentControl = control;
            return control.Focus() || control.ContainsFocus || control.Focused;
        }

        public Control GetCurrentTabPage()
        {
            for (var control = _currentControl; control != null; control = control.Parent)
            {
                if (control is TabPage || control is XtraTabPage) return control;
            }
            return null;
        }

        private static bool CanBeSelected(Control control, bool onlyNonSafe)
        {
            if (control == null || control.IsDisposed || !control.Visible || !control.Enabled) return false;
            if (control is ISelectNextControlBehaviour behaviour && !behaviour.ShouldBeSelected()) return false;
            return !onlyNonSafe || !(control is ICompletionControl completionControl && completionControl.Validity != null && completionControl.Validity.IsSafe());
        }
    }
}
