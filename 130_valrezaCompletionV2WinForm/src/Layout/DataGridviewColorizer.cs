/*
 * Colours data grid rows by keywords found in their cell text, and holds the shared colour palette
 * used for completion screens. For each row, ColorizeDataGridview first looks at the named columns
 * and then falls back to every cell. The first cell whose text maps to a colour decides the row,
 * and that colour is painted on all of the row's cells. ColorsForCompletion supplies fixed base
 * colours and mutable role colours; SetupForFD switches the normal row colour.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;

namespace valreza.CompletionV2.WinForm.Layout
{
    public static class DataGridviewColorizer
    {
        /// <summary>
        /// Rows whose cells carry no keyword are left untouched; colours from an earlier call are
        /// not cleared. A named column missing from the grid shows a message listing the available
        /// columns once per row.
        /// </summary>
        public static void ColorizeDataGridview(DataGridView dataGridView, params string[] columnNames)
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                Color? color = null;

                // Zeile färben (wenn angegeben)
                if (columnNames.Any())
                {
                    foreach (var columnNameAdded in columnNames)
                    {
                        if (dataGridView.Columns.Contains(columnNameAdded))
                        {
                            var rowCell = row.Cells[columnNameAdded];
                            if (rowCell != null)
                            {
                                color = GetColorForCell(rowCell);
                                if (color != null)
                                {
                                    // The first named column with a recognised keyword wins.
                                    // Example: columns ("Status","Note") with Status empty and
                                    // Note "warning" give Warning.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            var text = string.Join(",", dataGridView.Columns.Cast<DataGridViewColumn>().Select(x => x.Name));
                            MessageBoxAdapter.Show("Can not find " + columnNameAdded + " (Available: " + text + ")");
                        }
                    }
                }

                // Zeile färben (wenn keine angegeben)
                if (color == null)
                {
                    foreach (DataGridViewCell rowCell in row.Cells)
                    {
                        color = GetColorForCell(rowCell);
                        if (color != null)
                        {
                            break;
                        }
                    }
                }

                if (color != null)
                {
                    foreach (DataGridViewCell cell in row.Cells)
                    {
                        SetCellColor(cell, color.Value);
                    }
                }
            }
        }

        private static void SetCellColor(DataGridViewCell rowCell, Color color)
        {
            rowCell.Style.BackColor = color;
        }

        private static Color? GetColorForCell(DataGridViewCell rowCell)
        {
            // Text is upper-cased so keyword matching ignores case; a null value counts as empty
            // and yields no colour.
            var text = (rowCell.Value?.ToString() ?? "").ToUpper();

            if (string.IsNullOrWhiteSpace(text)) return null;

            return GetColorForText(text);
        }

        /// <summary>
        /// Order matters. "UNSAFE" contains "SAFE", so the warning check must come before success.
        /// "NICHT ERFOLGREICH" is tested before success, and "ERFOLGREICH" must match the whole
        /// text. Example: "Unsafe result" becomes "UNSAFE RESULT", which gives Warning. "Error /
        /// Success" gives Error, because the first match wins.
        /// </summary>
        private static Color? GetColorForText(string cellValue)
        {
            Color? color = null;
            if (cellValue.Contains("ERROR") || cellValue.Contains("NICHT ERFOLGREICH") || cellValue.Contains("FEHLERHAFT") || cellValue.Contains("WRONG"))
            {
                color = ColorsForCompletion.Error;
            }
            else if (cellValue.Contains("WARN") || cellValue.Contains("UNSAFE"))
            {
                color = ColorsForCompletion.Warning;
            }
            else if (cellValue.Contains("SUCCESS") || (cellValue == "ERFOLGREICH") || cellValue.Contains("SAFE"))
            {
                color = ColorsForCompletion.Success;
            }
            else if (cellValue.Contains("DEBUG"))
            {
                color = ColorsForCompletion.Debug;
            }
            return color;
        }
    }

    /// <summary>
    /// The readonly fields are fixed base colours. The public static fields below are role colours
    /// that code can reassign at run time.
    /// </summary>
    public static class ColorsForCompletion
    {
        public static readonly System.Drawing.Color Green = System.Drawing.ColorTranslator.FromHtml("#DDF0D2");
        public static readonly System.Drawing.Color Red = System.Drawing.ColorTranslator.FromHtml("#F9CDD3");
        public static readonly System.Drawing.Color Yellow = System.Drawing.ColorTranslator.FromHtml("#FFEFBF");
        public static readonly System.Drawing.Color Black = System.Drawing.Color.Black;
        public static readonly System.Drawing.Color Blue = System.Drawing.Color.Aqua;
        public static readonly System.Drawing.Color LightBlue = System.Drawing.Color.LightBlue;
        public static readonly System.Drawing.Color White = System.Drawing.Color.White;
        public static readonly System.Drawing.Color DarkGray = System.Drawing.Color.DarkGray;

        /// <summary>
        /// Color is a struct, so each role field holds its own copy. Reassigning one role, for
        /// example Error, does not change another role that started from the same base colour.
        /// </summary>
        public static System.Drawing.Color ValidCellColor = Green;
        public static System.Drawing.Color InvalidCellColor = Red;
        public static System.Drawing.Color HighlightRowColor = LightBlue;
        public static System.Drawing.Color NormalRowColor = Green;
        public static System.Drawing.Color RowRegionColor = Red;
        public static System.Drawing.Color NonMandantoryField = White;
        public static System.Drawing.Color DarkStatusBlack = Black; //Farbe nil
        public static System.Drawing.Color DarkStatusGreen = Green; //OK
        public static System.Drawing.Color DarkStatusEmpty = Black; //Leerfeld
        public static System.Drawing.Color DarkStatusDark = Black; //Nicht in Bearbeitung
        public static System.Drawing.Color Wrong = Red; //Falsch
        public static System.Drawing.Color Safe = Green;
        public static System.Drawing.Color NormalBackgroundForTextControls = System.Drawing.Color.White;
        public static System.Drawing.Color Deactivated = DarkGray;
        public static System.Drawing.Color ValidatedByUser = System.Drawing.Color.FromArgb(204, 255, 204); //Für den inputTable und Ampelanzeige vor der Validierung
        public static System.Drawing.Color Unsafe = Yellow; //Für den inputTable und Ampelanzeige vor der Validierung
        public static System.Drawing.Color FreeFormResult = Yellow; //Für den inputTable und Ampelanzeige vor der Validierung
        public static System.Drawing.Color DataBaseResult = Green; //Für den inputTable und Ampelanzeige vor der Validierung
        public static System.Drawing.Color LearningResult = Green; //Für den inputTable und Ampelanzeige vor der Validierung
        public static System.Drawing.Color Highlight4Control = System.Drawing.SystemColors.Highlight; //Farbe für die aktuelle Zeile
        public static System.Drawing.Color Highlight4Viewer = Blue; //Farbe für die aktuelle Zeile

        /// <summary>
        /// These four are the colours DataGridviewColorizer applies for error, success, warning and
        /// debug keywords.
        /// </summary>
        public static System.Drawing.Color Error = Red;
        public static System.Drawing.Color Success = Green;
        public static System.Drawing.Color Warning = Yellow;
        public static System.Drawing.Color Info = White;
        public static System.Drawing.Color Debug = DarkGray;

        /// <summary>
        /// The line-item entry inside the FileDirector host shows its rows on the plain background;
        /// only the cells keep their validity colours.
        /// </summary>
        public static void SetupForFD()
        {
            // Only NormalRowColor changes, and calling this again has no further effect. Setting
            // it back to Green restores the default.
            NormalRowColor = NormalBackgroundForTextControls;
        }

        /// <summary>
        /// Thumbnail viewer colours are separate from the role colours and are not touched by
        /// SetupForFD.
        /// </summary>
        public static System.Drawing.Color ThumbnailViewerNOK = System.Drawing.ColorTranslator.FromHtml("#E8384D");
        public static System.Drawing.Color ThumbnailViewerOK = System.Drawing.Color.Green;
    }
}
