using System;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.Base;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// Button at the end of a completion tab page: it moves on to the next tab page that is not yet
    /// safe, through the tab control that holds the page.
    /// </summary>
    public class NextTabButton : Button, ISelectNextControlBehaviour
    {
        public NextTabButton()
        {
            Text = ">>";
        }

        public RecognitionSource RecognitionSource => RecognitionSource.Unknown;

        public bool CanLeaveControl() => true;

        public bool ShouldBeSelected() => Visible && Enabled;

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            for (var parent = Parent; parent != null; parent = parent.Parent)
            {
                if (parent is INextTabSelector selector)
                {
                    selector.SelectNextNonSafeTab();
                    return;
                }
            }
        }
    }
}
