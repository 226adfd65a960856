/*
 * Builds and toggles the clickable "add" rows of rule panels. Create assembles a panel holding an
 * icon panel and a text label, and wires one click handler to all three. SetPanelState enables or
 * disables a container and swaps the icon of child rows whose names contain
 * "pnlAddNewOutputMapping". It finds them through the names Create assigns: a row created with
 * name "OutputMapping" is called "pnlAddNewOutputMapping", and its icon panel's name ends in
 * "LabelImage".
 */
using System;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.WinForms.Properties;

namespace valreza.Learning.WinForms.Lookups.V2
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    internal static class RulePanelHelper
    {
        public static Panel Create(String name, int x, int y, string text, EventHandler clickEventHandler)
        {
            Panel pnlAddNew = new Panel();
            Label lblAddNew = new Label();
            Panel lblAddImg = new Panel();

            // pnlAddNew
            pnlAddNew.BackColor = System.Drawing.Color.Transparent;
            pnlAddNew.Cursor = System.Windows.Forms.Cursors.Hand;
            pnlAddNew.Dock = DockStyle.Top;
            pnlAddNew.Location = new Point(x, y + 3);
            pnlAddNew.MaximumSize = new System.Drawing.Size(300, 30);
            pnlAddNew.Margin = new System.Windows.Forms.Padding(0);
            pnlAddNew.Name = "pnlAddNew" + name;
            pnlAddNew.TabIndex = 0;
            pnlAddNew.Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // lblAddImg
            lblAddImg.Name = "new" + name + "LabelImage";
            lblAddImg.Location = new Point(0, 0);
            // Uses the icon from the current layout container, falling back to the built-in
            // resource when that is null. The icon's size then sets the icon panel's size, with 3
            // px to spare.
            lblAddImg.BackgroundImage = LayoutContainer.CurrentLayoutContainer.AddIcon ?? Resources.ico_add;
            lblAddImg.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            lblAddImg.Width = lblAddImg.BackgroundImage.Width + 3;
            lblAddImg.Height = lblAddImg.BackgroundImage.Height + 3;

            // lblAddNew
            lblAddNew.Name = "new" + name + "Label";
            lblAddNew.Location = new System.Drawing.Point(lblAddImg.BackgroundImage.Width + 3, 3);
            lblAddNew.AutoSize = true;
            lblAddNew.MaximumSize = new System.Drawing.Size(240, 30);
            lblAddNew.TabIndex = 0;
            lblAddNew.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // The same handler goes on the label, the icon and the panel, so a click on any part
            // of the row raises it.
            lblAddNew.Click += clickEventHandler;
            lblAddImg.Click += clickEventHandler;
            pnlAddNew.Click += clickEventHandler;

            lblAddNew.Text = text;
            lblAddNew.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Width is estimated at 6 px per character rather than measured. With a 16 px icon and
            // the text "Add rule": 19 + 6 + 8 * 6 + 24 = 97 px.
            int width = lblAddImg.Width + 6 + lblAddNew.Text.Length * 6 + 24;
            pnlAddNew.Size = new System.Drawing.Size(width, 30);

            pnlAddNew.Controls.Add(lblAddImg);
            pnlAddNew.Controls.Add(lblAddNew);

            return pnlAddNew;
        }

        public static Panel SetPanelState(Panel panel, bool enabled)
        {
            panel.SuspendLayout();
            // Only direct children are examined, and only Panel children whose name contains
            // "pnlAddNewOutputMapping"; other rows keep their icon.
            foreach (var control in panel.Controls)
            {
                if (control is Panel outPutMappingPanel)
                {
                    if (outPutMappingPanel.Name.Contains("pnlAddNewOutputMapping"))
                    {
                        foreach (Control innerControl in outPutMappingPanel.Controls)
                        {
                            if (innerControl is Panel innerPanel)
                            {
                                if (innerPanel.Name.Contains("LabelImage"))
                                {
                                    // Because ?? binds tighter than ?:, the resource fallback
                                    // applies only to the enabled icon. A disabled row shows
                                    // AddIconDisabled as it is.
                                    innerPanel.BackgroundImage = !enabled ? LayoutContainer.CurrentLayoutContainer.AddIconDisabled : LayoutContainer.CurrentLayoutContainer.AddIcon ?? Resources.ico_add;
                                }
                            }
                        }
                    }
                }
            }

            // In WinForms, disabling the container also disables every child control, so the rows
            // stop reacting to clicks.
            panel.Enabled = enabled;
            panel.ResumeLayout();
            panel.Refresh();
            return panel;
        }
    }
}
