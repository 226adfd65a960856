/*
 * Maps each WinForms control instance to its highlight configuration. A lock on the dictionary
 * keeps adds and reads from several threads from interleaving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace valreza.CompletionV2.Common.HighLighting
{
    public class HighlightConfigControlMap
    {
        private readonly Dictionary<Control, HighlightConfigContainer> _configContainers = new Dictionary<Control, HighlightConfigContainer>();

        /// <summary>
        /// Both arguments are required. Adding for a control that is already present replaces its
        /// configuration instead of throwing, so the last call wins.
        /// </summary>
        public void Add(Control control, HighlightConfigContainer configContainer)
        {
            if (control == null) throw new ArgumentNullException("control");
            if (configContainer == null) throw new ArgumentNullException("configContainer");

            lock (_configContainers)
            {
                if (!_configContainers.ContainsKey(control))
                    _configContainers.Add(control, configContainer);
                else
                    _configContainers[control] = configContainer;
            }
        }

        /// <summary>
        /// Returns null, not an exception, for a control that was never added.
        /// </summary>
        public HighlightConfigContainer Get(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");
            lock (_configContainers)
            {
                if (_configContainers.ContainsKey(control))
                {
                    return _configContainers[control];
                }
                return null;
            }
        }
    }
}
