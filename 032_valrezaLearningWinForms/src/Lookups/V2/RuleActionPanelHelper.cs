/*
 * Builds a clickable "add new" entry for a rule-action list: an outer panel holding an icon panel
 * and a translated label. The same click handler is attached to all three, so a click anywhere on
 * the entry fires it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.WinForms.Properties;

namespace valreza.Learning.WinForms.Lookups.V2
{
    internal class RuleActionPanelHelper : ControlBase
    {
        /// <summary>
        /// The name argument is used only to build the three control names.
        /// </summary>
        public Panel Create(string name, int x, int y, string translationKey, string text, EventHandler clickEventHandler)
        {
            Panel pnl = new Panel();
            Label lbl = new Label();
            Panel picnl = new Panel();

            pnl.BackColor = Color.Transparent;
            pnl.Cursor = Cursors.Hand;
            pnl.Dock = DockStyle.Top;
            pnl.Location = new Point(x, y + 3);
            pnl.Margin = new Padding(0, 0, 0, 0);
            pnl.Name = "pnlAddNew" + name;
            pnl.MaximumSize  = new Size(300, 30);
            pnl.TabIndex = 0;
            pnl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

            picnl.Name = "new" + name + "LabelImage";
            picnl.Location = new Point(0, 0);
            // Uses the current layout's add icon, or the bundled ico_add resource when that icon
            // is null. The icon panel is sized 3 px larger than the image in each direction.
            picnl.BackgroundImage = LayoutContainer.CurrentLayoutContainer.AddIcon ?? Resources.ico_add;
                picnl.BackgroundImageLayout = ImageLayout.Center;
                picnl.Width = picnl.BackgroundImage.Width + 3;
                picnl.Height = picnl.BackgroundImage.Height + 3;

                lbl.Name = "new" + name + "Label";
                lbl.Location = new Point(picnl.BackgroundImage.Width + 3, 3);
                lbl.AutoSize = true;
                lbl.MaximumSize = new Size(240, 30);
                lbl.TabIndex = 0;
                lbl.TextAlign = ContentAlignment.MiddleLeft;
                // The handler is wired to the label, the icon and the outer panel so that a click
                // on any of them acts the same.
                lbl.Click += clickEventHandler;
                picnl.Click += clickEventHandler;
                pnl.Click += clickEventHandler;

                string labelTextCorfirmBeforeExit = TranslationService.Translate(translationKey, text);

                // The translated text is trimmed, so leading or trailing spaces do not count
                // toward the width estimate.
                lbl.Text = labelTextCorfirmBeforeExit.Trim();
                lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                int img = picnl.Width + 6;

                // The width is a guess of 6 px per character, not a measurement. For example, with
                // a 16 px icon, img is 19 + 6 = 25. Eight characters then give 48, so the width is
                // 73.
                int textWidth = lbl.Text.Length * 6;

                int width = img + textWidth;

                // The panel is 30 px high, and its MaximumSize keeps its width at 300 or less.
                pnl.Size = new Size(width, 30);
                pnl.Controls.Add(picnl);
                pnl.Controls.Add(lbl);

                return pnl;
            }
        }
    }
