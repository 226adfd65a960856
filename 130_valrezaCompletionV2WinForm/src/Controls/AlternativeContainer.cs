/*
 * Keeps a replaceable list of alternative strings and raises Cleared after Clear empties it. The
 * event is raised even when Alternatives has been set to null.
 */
using System;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Controls
{
    public class AlternativeContainer
    {
        private List<String> _alternatives = new List<String>();

        public List<String> Alternatives
        {
            get { return _alternatives; }
            set { _alternatives = value; }
        }

        public void Clear()
        {
            _alternatives?.Clear();
            OnCleared();
        }

        public event EventHandler Cleared;

        private void OnCleared()
        {
            Cleared?.Invoke(this, new EventArgs());
        }
    }
}
