using System.Collections.Generic;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Completion.Controls
{
    /// <summary>
    /// holds all completion controls of a document
    /// </summary>
    public class ControlPool : List<ICompletionControl>
    {
        /// <summary>
        /// Reset all controls
        /// </summary>
        public void ResetAllControls()
        {
            // Disposed controls are skipped because resetting them could touch released resources;
            // controls without IResetableControl are left unchanged.
            foreach (var item in this) {
                var controlWithVisibilitySettings = item as IResetableControl;
                if(controlWithVisibilitySettings != null && !controlWithVisibilitySettings.IsDisposed) controlWithVisibilitySettings.Reset();
            }
        }

        /// <summary>
        /// remove all disposed controls
        /// </summary>
        public void RemoveAllDisposed()
        {
            // Removes disposed controls in place, so the pool only holds live controls afterwards.
            RemoveAll(x => x.IsDisposed);
        }
    }
}
