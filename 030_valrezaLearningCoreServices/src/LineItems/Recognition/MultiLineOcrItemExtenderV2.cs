using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Tools;


namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Same as MultiLineOcrItemExtender, but with a larger vertical tolerance, an extra line height
    /// check and debug recording.
    /// </summary>
    public class MultiLineOcrItemExtenderV2
    {
        private static ILog _log = LogManager.GetLogger(typeof(MultiLineOcrItemExtenderV2));
        private readonly SinglePageResultReader _reader;

        public MultiLineOcrItemExtenderV2(SinglePageResultReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            _reader = reader;
        }

        /// <summary>
        /// Erweitert einen Wert nach rechts und gegebenenfalls in die folgenden Zeilen
        /// </summary>
        /// <param name="ocrItem">Zu bearbeitender Wert</param>
        /// <param name="maxWidth">Maximale Breite des Bereiches</param>
        /// <param name="maxHeight">Maximale Höhe des Bereiches, 0 für unendlich</param>
        /// <param name="lineToCheck">Initiale Zeile in der danach gesucht wird</param>
        /// <param name="fillMultiLine">Gibt an, ob den OcrItem auch in den nächsten Zeilen erweitern darf</param>
        /// <param name="alreadyFoundItems">Bereits vorher gefundene Werte</param>
        /// <returns></returns>
        public OcrItem ExpandRegion(OcrItem ocrItem, int maxWidth, int maxHeight, bool fillMultiLine, OcrLine lineToCheck, List<OcrItem> alreadyFoundItems = null)
        {
            if (ocrItem == null) throw new ArgumentNullException("ocrItem");

            var itemHeight = ocrItem.InnerItems.Max(c => c.Region.Height);
            // The vertical tolerance is 2.5 times the tallest inner item, against 2/3 in the first
            // version. Example: a height of 30 gives 75 here and 20 there.
            var maxVerticalDiff = (int)(itemHeight * 2.5);
            // The horizontal tolerance is 2/3 of the tallest inner item; an item with no inner
            // items makes Max throw.
            var maxHorizontalDiff = (int)(itemHeight * 0.6666666666666666);//#14730

            // Klon erzeugen um nicht alle Zeilen wider herstellen zu müssen
            var ocrItemClone = ocrItem.Clone(false);
            // The clone is made without copying state, so the Recognized flag is carried over
            // explicitly.
            ocrItemClone.Recognized = ocrItem.Recognized;

            // Zuerst die Zeile nach rechts vergrößern
            ocrItemClone = FillItemRight(ocrItemClone, maxWidth, ocrItemClone.Region.Left, alreadyFoundItems);

            DebugCTTools.WriteLine4Debug($"Resized '{ocrItem.Text}' to '{ocrItemClone.Text}'", true);
            // Records the right-expanded region for debug display only; the result does not depend
            // on it.
            RegionRecorder.Instance.Record("Debug", ocrItemClone.Page, ocrItemClone.Line, ocrItemClone.Region, "LineItems", "ExpandRegion", $"FillItemRight: {ocrItemClone.Text}", Color.Yellow);

            // A maxHeight of 0 means unlimited and stays 0.
            if (maxHeight > 0)
            {
                maxHeight += maxVerticalDiff;
            }
            if (maxWidth > 0)
            {
                // The right expansion above already ran with the unwidened maxWidth.
                maxWidth += maxHorizontalDiff;//#14730
            }

            // Wenn nicht erlaubt, dann direkt den vergrößerten Wert zurückgeben
            if (fillMultiLine && lineToCheck != null)
            {
                //Starte mit der gleichen Ausgangzeile
                var linesToCheck = new List<OcrLine> { lineToCheck };

                // The list always holds lineToCheck here, so this next-line lookup is never
                // reached.
                if (linesToCheck.Any() == false)
                {
                    // Er hat in der gleichen Zeile nichts mehr gefunden, dann ermittele die nächste Zeile
                    linesToCheck = _reader.OcrLines
                        .Where(v => v.LineIndex == ocrItemClone.BottomLine + 2
                                    && v.Region.Left <= ocrItemClone.Region.Right
                                    && v.Region.Right >= ocrItemClone.Region.Left).ToList();
                    if (linesToCheck.Any() == false)
                    {
                        return ocrItemClone;
                    }
                }

                var itemsToAdd = new List<OcrItem>();

                // Gaps and heights are measured from the original item, not the expanded clone.
                int bottomPosition = ocrItem.Region.Bottom;
                int topPosition = ocrItem.Region.Top;

                foreach (var currentLine in linesToCheck)
                {
                    // Ist die Zeile höher als die maximale Höhe, dann raus
                    if (maxHeight > 0 && currentLine.Region.Height > maxHeight)
                    {
                        break;
                    }
                    // Wenn der erlaubte Zeilenabstand überschitten würde, direkt aus der Schleife gehen
                    if (currentLine.Region.Top - bottomPosition > (maxHeight > 0 ? Math.Min(ocrItem.Region.Height + maxVerticalDiff, maxHeight) : ocrItem.Region.Height + maxVerticalDiff))
                    {
                        // Es ist keine Zeile unter dem aktuellen Wert enthalten, gehe aus der Schleife
                        break;
                    }

                    // Ist die aktuelle Zeile höher als die zulässige Breite dann raus
                    if (maxHeight > 0)
                    {
                        // This compares a line height against the clone's top coordinate, not a
                        // height against a height.
                        if (currentLine.Region.Height - ocrItemClone.Region.Top > maxHeight)
                        {
                            break;
                        }
                    }

                    OcrItem validOverallValueInLeftRange = null;

                    // Ermittele einen gültigen Wert in der aktuellen Zeile (Eine Range die nicht in count enthalten ist)
                    foreach (OcrItem itemToCheckInRange in currentLine.InnerItems)
                    {
                        // Items already taken by an earlier value are skipped so that no word is
                        // used twice.
                        if (itemToCheckInRange.Recognized)
                        {
                            // Das Element ist bereits verwendet? #16993
                            continue;
                        }

                        // #0014705: Wenn sich das Item mit dem Ausgangswert überschneidet, dann raus
                        if (itemToCheckInRange.Region.IntersectsWith(ocrItem.Region))
                        {
                            continue;
                        }

                        // Wenn die linken Seiten nicht übereinstimmen, dann prüfen
                        if (itemToCheckInRange.Region.Left.IsSimilar(ocrItemClone.Region.Left, maxHorizontalDiff) == false)
                        {
                            // Checke ob das Feld unter links startet oder weiter rechts
                            // Wenn er weiter links anfängt, dann raus
                            if (itemToCheckInRange.Region.Left <= ocrItemClone.Region.Left)
                            {
                                continue;
                            }

                            // Checke ob er weiter rechts aber noch innerhalb des maxWidth Bereiches ist
                            if (itemToCheckInRange.Region.Right > ocrItemClone.Region.Left + maxWidth + maxHorizontalDiff)//#14730
                            {
                                // Der weiter rechts startente Check liegt noch ausserhalb des maxWidth Bereiches, also raus
                                continue;
                            }
                        }

                        // Only the first qualifying item per line is taken.
                        validOverallValueInLeftRange = itemToCheckInRange;
                        break;
                    }

                    // Der gültige Wert ist nicht vorhanden, dann raus
                    if (validOverallValueInLeftRange == null)
                    {
                        // One line without a matching item ends the search.
                        break;
                    }
                    // Ist die aktuelle Breite und Höhe erreicht dann raus
                    if (maxHeight > 0)
                    {
                        var currentBottom = validOverallValueInLeftRange.Region.Bottom;
                        var topPos = topPosition;
                        var currentHeight = currentBottom - topPos;
                        // The height is measured from the original top to the candidate's bottom.
                        if (currentHeight > maxHeight)
                        {
                            break;
                        }
                    }

                    // Erweitere den neuen Wert nach rechts und blind
                    validOverallValueInLeftRange = FillItemRight(validOverallValueInLeftRange, maxWidth, ocrItemClone.Region.Left, alreadyFoundItems);
                    // Items are collected first and merged after the loop, so a break keeps every
                    // line accepted so far.
                    itemsToAdd.Add(validOverallValueInLeftRange);
                    // Die untere Position auf die vorher ermittelte Zeile setzen (wurde der Wert übernommen
                    bottomPosition = currentLine.Region.Bottom;
                }

                // Wenn Zeilen gefunden wurden, daraus eine gemeinsam Zeile erstellen
                if (itemsToAdd.Count > 0)
                {
                    var extendedValue = new OcrItem();
                    extendedValue.InnerItems.Clear();
                    extendedValue.Line = ocrItemClone.Line;
                    extendedValue.Page = ocrItemClone.Page;
                    extendedValue.Region = ocrItemClone.Region;
                    extendedValue.OriginalRegion = ocrItemClone.OriginalRegion;
                    extendedValue.Text = ocrItemClone.Text;
                    extendedValue.InnerItems.AddRange(ocrItemClone.InnerItems);

                    foreach (var currentValueToAdd in itemsToAdd)
                    {
                        // #14730 Element nur einfügen, wenn es sich nicht mit dem bisher erweiterten Bereich überschneidet
                        if (!extendedValue.Region.IntersectsWith(currentValueToAdd.Region))
                        {
                            // Each added line starts on a new line in the text, after a trailing
                            // space.
                            extendedValue.Text = extendedValue.Text + " " + Environment.NewLine;
                            extendedValue.Text += currentValueToAdd.Text;
                            extendedValue.InnerItems.AddRange(currentValueToAdd.InnerItems);
                            // The bounding box grows, so later items inside it are skipped by the
                            // intersection check.
                            extendedValue.Region = extendedValue.Region.ConnectRectangle(currentValueToAdd.Region);
                            extendedValue.OriginalRegion = extendedValue.OriginalRegion.ConnectRectangle(currentValueToAdd.OriginalRegion);
                        }
                    }

                    // Marked Recognized so that its words are skipped by further searches.
                    extendedValue.Recognized = true;
                    return extendedValue;
                }
            }



            return ocrItemClone;
        }


        /// <summary>
        /// Erweitert ein RegionItem nach rechts, solange bis kein weiterer Block in der Zeile ist bzw. wenn der Wert breiter als der maximale Abstand ist, dann wird das Item nicht vergrößert
        /// </summary>
        /// <param name="ocrItemToCheck">Das ocr item welches erweitert werden soll</param>
        /// <param name="maxWidth">Die maximale Breite, bei 0 ungültig</param>
        /// <param name="leftStart">Die Startposition im Links</param>
        /// <returns></returns>
        private OcrItem FillItemRight(OcrItem ocrItemToCheck, int maxWidth, int leftStart, List<OcrItem> alreadyFoundItems = null)
        {
            if (ocrItemToCheck == null) throw new ArgumentNullException("ocrItemToCheck");
            if (_reader == null) throw new ArgumentNullException("reader");

            // ist der aktuelle Wert schon breiter als die maximale Breite, dann raus hier
            if (ocrItemToCheck.Region.Width > maxWidth) return ocrItemToCheck;

            // Ermittle die aktuelle Zeile
            var line = _reader.GetLine(ocrItemToCheck.Line);
            if (line != null)
            {
                int maxLeft = line.Region.Right;

                var text = ocrItemToCheck.Text;
                var innerItems = ocrItemToCheck.InnerItems.ToList();
                var valuesInLine = line.InnerItems.ToList();

                // Wenn bereits weitere OCR-Items an dieser Position erkannt wurden, dann begrenzen wir bis 
                // zu diesem linken Ocr-Item
                if (alreadyFoundItems != null)
                {
                    var alreadyFoundItem =
                        alreadyFoundItems.Where(x => x.Line == ocrItemToCheck.Line && x.Region.Left > ocrItemToCheck.Region.Right)
                        .OrderBy(x => x.Region.Left).FirstOrDefault();
                    if (alreadyFoundItem != null)
                    {
                        // The nearest already found item to the right limits the expansion.
                        maxLeft = alreadyFoundItem.Region.Left;
                    }
                }

                // This list is only for inspection in the debugger.
                if (Debugger.IsAttached)
                {
                    var debugList = valuesInLine.Where(v => v.Region.Left >= ocrItemToCheck.Region.Right
                                                 && !v.Recognized
                                                 && v.Region.Bottom.IsSimilar(ocrItemToCheck.Region.Bottom, ocrItemToCheck.Region.Height / 2)
                                                 && v.Region.Left < maxLeft)
                                                 .OrderBy(v => v.Region.Left);
                }

                // Rechten Teil herausfiltern
                var valuesInLineRight = valuesInLine.Where(v => v.Region.Left >= ocrItemToCheck.Region.Right
                                                                && !v.Recognized
                                                                && v.Region.Left < maxLeft)
                                                .OrderBy(v => v.Region.Left);

                bool someValueWasRecognized = false;
                foreach (var valueInLine in valuesInLineRight)
                {
                    int horizontalDiff = valueInLine.Region.GetHorizontalCenterPosition() - leftStart;
                    // A word counts by its center, measured from leftStart, against maxWidth.
                    if (horizontalDiff > maxWidth) continue;

                    someValueWasRecognized = true;
                    innerItems.Add(valueInLine);
                    text = text + " " + valueInLine.Text;
                }

                if (someValueWasRecognized)
                {
                    Rectangle region = ocrItemToCheck.Region;
                    Rectangle orgRegion = ocrItemToCheck.OriginalRegion;
                    var result = new OcrItem();
                    result.Line = ocrItemToCheck.Line;
                    result.Page = ocrItemToCheck.Page;
                    // Neue Methode zur Nachbehandlung des Fall-Wertes hinsichtlich "1" bei der Stufe
                    const string StufenRegex = "^(ST(UFE)?|KAT|KLASSE|CLASS)$";
                    // A lone trailing digit is dropped if it sits farther than its own height from
                    // the previous word, unless that word is a grade or class label.
                    if (innerItems.Count > 1 && Regex.IsMatch(innerItems.Last().Text, @"^\d{1}$") && !Regex.IsMatch(innerItems.ElementAt(innerItems.Count - 2).Text, StufenRegex, RegexOptions.IgnoreCase))
                    {
                        var tmpWidth = innerItems.Last().Region.Left - innerItems.ElementAt(innerItems.Count - 2).Region.Right;
                        if (tmpWidth > innerItems.Last().Region.Height)
                        {
                            // Die letze Zahl von Innenitems raus schmeissen da sie nicht valide ist.
                            innerItems.Remove(innerItems.Last());

                            // Removes the space and the single digit appended last.
                            text = text.Substring(0, text.Length - 2);
                        }
                    }

                    // The region is rebuilt from the remaining inner items only.
                    foreach (var innerItem in innerItems)
                    {
                        region = region.ConnectRectangle(innerItem.Region);
                        orgRegion = orgRegion.ConnectRectangle(innerItem.OriginalRegion);
                    }

                    result.InnerItems = innerItems;
                    result.Text = text;
                    result.Region = region;
                    result.OriginalRegion = orgRegion;
                    result.Recognized = true;
                    return result;
                }
            }

            // Es ist nichts nach rechts zu machen, also einfach so zurück geben
            return ocrItemToCheck;
        }


    }

}
