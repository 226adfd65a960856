/*
 * Shows one region's text in a multiline text box, with a delete label beside it, and turns two
 * user actions into its own events: clicking the label raises RemoveButtonClicked, and releasing
 * the mouse over the text box raises RegionTextClicked. SetText(TextWithRegionAndPage) stores the
 * region data in the public field before copying its text into the box. Outside the designer, the
 * constructor fills that field with an empty placeholder.
 */
using valreza.CaptureThis.Common.Presentation;
using valreza.Core.Events;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Controls
{
    using LayoutContainer = valreza.CaptureThis.Common.Presentation.LayoutContainer;
    public partial class SearchRegionControl : UserControl
    {
        public event ButtonClickedEventHandler RemoveButtonClicked;
        public event MouseEventHandler RegionTextClicked;
        
        public SearchRegionControl()
        {
            InitializeComponent();

            // In the designer these steps are skipped, so TextWithRegionAndPage stays null there.
            if(!this.DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                LayoutContainer layoutContainer = LayoutContainer.CurrentLayoutContainer;

                // Anzeige des Lösch-Icons
                if (layoutContainer.TrashIcon_Small != null)
                {
                    // A configured small trash icon replaces the designer image as a centred
                    // background on a transparent label.
                    btnRemove.BackgroundImage = layoutContainer.TrashIcon_Small;
                    btnRemove.BackgroundImageLayout = ImageLayout.Center;
                    btnRemove.BackColor = System.Drawing.Color.Transparent;
                }
                this.TextWithRegionAndPage = new TextWithRegionAndPage("", -1, new Rectangle(0, 0, 0, 0), null);
            }
        }

        /// <summary>
        /// Read-only when accessed through this type; SetText is the way to change the box's text.
        /// </summary>
        public new string Text
        {
            get
            {
                return tbRegionText.Text;
            }
         }

        public void OnRemoveButtonClicked()
        {
            if (RemoveButtonClicked != null)
            {
                // The event arguments are always null, so handlers must not read them.
                RemoveButtonClicked(this, null);
            }
        }

        /// <summary>
        /// Event
        /// Text der Textbox wurde angeklick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnRegionTextClicked(object sender, MouseEventArgs e)
        {
            if (RegionTextClicked != null)
            {
                // The control itself, not the inner text box, is passed as the sender.
                RegionTextClicked(this, e);
            }
        }

        public TextWithRegionAndPage TextWithRegionAndPage;

        public void SetText(TextWithRegionAndPage textWithRegionAndPage)
        {
            this.TextWithRegionAndPage = textWithRegionAndPage;
            SetText(this.TextWithRegionAndPage.Text);
        }

        public void SetText(string text)
        {
            tbRegionText.Text = text;
        }

        public void SetBackColor(Color color)
        {
            tbRegionText.BackColor = color;
            tbRegionText.ResumeLayout(true);
        }

        /// <summary>
        /// Event
        /// Delete-Button wurde geklickt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            OnRemoveButtonClicked();
        }
        private void tbRegionText_TextChanged(object sender, EventArgs e)
        {
        }

        private void tbRegionText_MouseUp(object sender, MouseEventArgs e)
        {
           OnRegionTextClicked(sender, e);
        }
    }
}
