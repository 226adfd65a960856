/*
 * Owner-draws each row of a checked list box: a white background with a border when the row is
 * selected and focused, a visual-style checkbox at the row's top-left corner, then the text. Rows
 * holding filter items are drawn as a run of separately coloured segments placed side by side. Any
 * other item is drawn as its ToString text in the control's fore colour. When the control is
 * disabled, the text is drawn again in grey.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace valreza.LearningTool.UI.FingerprintControls
{
    public class CustomCheckedListBox : CheckedListBox
    {
        private Color selectedItemColor = Color.Black;
        private Color selectedItemBorderColor = Color.White;
        protected void DrawCheckedListBoxItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            // Reset on every draw, so the selected-row background is always white whatever value
            // the field started with.
            selectedItemColor = Color.White;

            Rectangle rect = e.Bounds;
            // DrawItemState is a flags enum whose Selected flag is 1, so an odd state means the
            // row is selected; for example Selected|Focus is 1|16 = 17, which is odd.
            bool selected = (int) e.State % 2 > 0;

            // Index -1 arrives when there is no item to draw, such as in an empty list; indexing
            // Items with it would throw.
            if (e.Index == -1) return;

            // Draw the background and focus rectangles
            if (selected && Enabled)
            {
                Color color = this.selectedItemColor;
                using (Brush backColorBrush = new SolidBrush(color))
                {
                    g.FillRectangle(backColorBrush, rect.Left, rect.Top, rect.Width, rect.Height);
                }

                if (ContainsFocus)
                {
                    Color borderCol = this.selectedItemBorderColor;
                    using (Pen focusPen = new Pen(borderCol))
                    {
                        // One is taken off the width and height so the pen's right and bottom
                        // edges stay inside the row bounds.
                        g.DrawRectangle(focusPen, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
                    }
                }
            }

            if (this.Items.Count > 0)
            {
                // The checked state comes from CheckedIndices, because e.State carries no checked
                // flag.
                bool isChecked = this.CheckedIndices.Contains(e.Index);

                // Draw our CheckBox
                Point point = e.Bounds.Location;
                point.Offset(1, 1);

                // Defines the state of our CheckBox 
                CheckBoxState cbState = CheckBoxState.UncheckedNormal;

                if (isChecked)
                {
                    cbState = CheckBoxState.CheckedNormal;
                }

                // Finally, we draw our CheckBox at the right coordinates
                CheckBoxRenderer.DrawCheckBox(e.Graphics, point, cbState);

                // Calculate and draw the text
                object item = this.Items[e.Index];
                if (item.GetType() == typeof(FingerprintFilterItem) || item.GetType().GetInterface("IFilterItem") != null)
                {
                    var fpFilterItem = item as FilterItemBase;

                    string text = fpFilterItem.FullText;

                    if (text != null)
                    {
                        SizeF size = g.MeasureString(text, this.Font);

                        // Centres the text vertically. A 16-pixel row at Top 20 with text 13
                        // pixels high gives 20 + (16 - 13) / 2 = 21 under integer division.
                        int textPos = rect.Top + (rect.Height - (int) size.Height) / 2;
                        // Text starts CHECK_BOX_WIDTH (16) pixels from the left edge, just past
                        // the checkbox glyph.
                        Point startPos = new Point(rect.Left + CHECK_BOX_WIDTH, textPos);

                        foreach (var filterTextItem in fpFilterItem.Texts)
                        {
                            string currentText = filterTextItem.Text;

                            using (Brush fontBrush = new SolidBrush(filterTextItem.Color))
                            {
                                g.DrawString(filterTextItem.Text, e.Font, fontBrush, startPos);
                            }

                            // Each segment starts where the previous one ended, measured with the
                            // same font, so the segments line up as one run of text.
                            startPos.X += (int) g.MeasureString(currentText, e.Font).Width;
                        }

                        // When disabled, the joined FullText is drawn in grey on top of the
                        // coloured segments, from the same start point.
                        if (!this.Enabled)
                            g.DrawString(text, this.Font, SystemBrushes.ControlDark,
                                new Point(rect.Left + CHECK_BOX_WIDTH, textPos));
                    }
                }
                else
                {
                    string text = this.Items[e.Index].ToString();
                    if (text != null)
                    {
                        SizeF size = g.MeasureString(text, this.Font);
                        int textPos = rect.Top + (rect.Height - (int) size.Height) / 2;
                        if (this.Enabled)
                        {
                            Color color = this.ForeColor;
                            using (Brush fontBrush = new SolidBrush(color))
                            {
                                g.DrawString(text, e.Font, fontBrush,
                                    new Point(rect.Left + CHECK_BOX_WIDTH, textPos));
                            }
                        }
                        else
                            g.DrawString(text, this.Font, SystemBrushes.ControlDark,
                                new Point(rect.Left + CHECK_BOX_WIDTH, textPos));
                    }
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // base.OnDrawItem is not called, so this method does all of the row painting.
            DrawCheckedListBoxItem(e);
        }


        private const int CHECK_BOX_GAP = 2;
        private const int CHECK_BOX_HEIGHT = 16;
        private const int CHECK_BOX_WIDTH = 16;
    }
}
