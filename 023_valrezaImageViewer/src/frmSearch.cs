/*
 * Implements a search dialog that finds text in a viewer's OCR results and highlights the matches
 * on the page images. The owner must call Initialize with a viewer before a search runs, because
 * btnGo_Click reads that viewer's search history, OCR results and last-search state. A search
 * normalizes the query according to the check boxes, then collects and orders OCR words across
 * pages through OcrPages and GetMatches. When no word matches, it falls back to whole OCR lines,
 * and it then asks the viewer to draw yellow highlight regions. In single-hit mode, searching
 * again for the same normalized text steps through the matches one at a time, using _skipCount and
 * state kept on the viewer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;
using Ninject;

namespace valreza.ImageViewer {
    public partial class frmSearch : FormBaseWithServices {
        /// <summary>
        /// Translated prefix for the similarity check box, set in Translate and reused by
        /// slider_Scroll so that only the percentage suffix has to be rebuilt.
        /// </summary>
        private string _likeSearchText;
        /// <summary>
        /// Set by Initialize; btnGo_Click dereferences it without a null check, so Initialize must
        /// run before the user can press the search button.
        /// </summary>
        private ValrezaViewer _viewer = null;
        /// <summary>
        /// Index into the current match list in single-hit mode: reset to 0 when the normalized
        /// query changes, incremented when the same query is searched again, and wrapped to 0 past
        /// the last match.
        /// </summary>
        private int _skipCount = 0;

        /// <summary>
        /// In design mode, or when running inside Visual Studio, the constructor returns before
        /// InitializeComponent, so every control field stays null and no key handlers are attached.
        /// </summary>
        public frmSearch() {
            if(DesignMode)
                return;

            if(valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
                return;

            InitializeComponent();

            //Grrr.. need to get all the controls to fire their events when Enter is hit
            KeyDown += (sender, args) => {
                // Enter is routed to the search button from the form and from each input control;
                // the form-level KeyDown alone would not see keys typed into a focused child,
                // because the designer does not set KeyPreview.
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            cmbSearch.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            radMultiHits.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            radSingleHits.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            radDown.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            radUp.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            chkSimilar.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            chkCaseSensitive.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            chkThisPageOnly.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            chkWholeWords.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };
            slider.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Return) btnGo.PerformClick();
            };

            //Grrr.. need to get all the controls to fire their events when Escape is hit
            KeyDown += (sender, args) => {
                // Escape closes the dialog through the same per-control wiring; btnCancel is also
                // the form's CancelButton, and its click handler calls Close too.
                if(args.KeyCode == Keys.Escape) Close();
            };
            cmbSearch.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            radMultiHits.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            radSingleHits.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            radDown.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            radUp.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            chkSimilar.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            chkCaseSensitive.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            chkThisPageOnly.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            chkWholeWords.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            slider.KeyDown += (sender, args) => {
                if(args.KeyCode == Keys.Escape) Close();
            };
            // Runs after InitializeComponent because several controls use their designer text as
            // the translation key.
            Translate();
            cmbSearch.Focus();
        }

        /// <summary>
        /// The check boxes and radio buttons pass their current text as both key and fallback,
        /// while the button, label and title use named TranslationKeys; a second call would
        /// therefore pass already translated texts in as keys.
        /// </summary>
        public void Translate() {
            chkCaseSensitive.Text = TranslationService.Translate(chkCaseSensitive.Text, chkCaseSensitive.Text);
            btnGo.Text = TranslationService.Translate(TranslationKeys.Suchen, TranslationKeys.Suchen);
            btnCancel.Text = TranslationService.Translate(TranslationKeys.Abbrechen, TranslationKeys.Abbrechen);
            chkThisPageOnly.Text = TranslationService.Translate(chkThisPageOnly.Text, chkThisPageOnly.Text);
            chkWholeWords.Text = TranslationService.Translate(chkWholeWords.Text, chkWholeWords.Text);
            _likeSearchText = TranslationService.Translate(TranslationKeys.UngefaehreSuche, TranslationKeys.UngefaehreSuche);
            // The suffix matches the slider's default Value of 90; slider_Scroll rewrites it
            // whenever the slider moves.
            chkSimilar.Text = _likeSearchText + ": 90%";
            label1.Text = base.TranslationService.Translate(TranslationKeys.Suchen_nach, TranslationKeys.Suchen_nach);
            radDown.Text = base.TranslationService.Translate(radDown.Text, radDown.Text);
            radUp.Text = base.TranslationService.Translate(radUp.Text, radUp.Text);
            radSingleHits.Text = base.TranslationService.Translate(radSingleHits.Text, radSingleHits.Text);
            radMultiHits.Text = base.TranslationService.Translate(radMultiHits.Text, radMultiHits.Text);
            this.Text = TranslationService.Translate(TranslationKeys.Suche, TranslationKeys.Suche);
        }

        /// <summary>
        /// Binds the dialog to a viewer and refills the drop-down from the viewer's searchHistory;
        /// because that list belongs to the viewer, entries added by btnGo_Click are kept there.
        /// </summary>
        public void Initialize(ValrezaViewer viewer) {
            _viewer = viewer;
            cmbSearch.Items.Clear();
            foreach(string str in _viewer.searchHistory) {
                cmbSearch.Items.Add(str);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            Close();
        }

        private void btnGo_Click(object sender, EventArgs e) {
            var searchText = cmbSearch.Text;
            // Empty or whitespace-only input does nothing, not even a history entry.
            if(searchText.Trim().Length < 1)
                return;
            // History stores the text exactly as typed, before any lowercasing or character
            // stripping, so "Foo" and "foo" become two entries.
            if(!_viewer.searchHistory.Contains(searchText)) {
                _viewer.searchHistory.Add(searchText);
                cmbSearch.Items.Add(searchText);
            }

            var halfstrSearch = searchText;
            try {
                // Checked before any normalization; when both result sets are present, OcrPages
                // prefers the full OCR results over the quick ones.
                if(_viewer._ocrResults == null && _viewer._ocrResultsQuick == null) {
                    var title = base.TranslationService.Translate(TranslationKeys.Keine_OCR_Informationen_vorhanden, TranslationKeys.Keine_OCR_Informationen_vorhanden);
                    var hint = base.TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
                    MessageBoxAdapter.Show(title, hint, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
                if(!string.IsNullOrWhiteSpace(halfstrSearch)) {
                    var ocrSearchText = halfstrSearch;
                    if(!chkCaseSensitive.Checked)
                        ocrSearchText = ocrSearchText.ToLower();
                    if(!chkWholeWords.Checked)
                        ocrSearchText = ocrSearchText.RemoveSpecialCharsAndWhitespaces();
                    // The query was lowercased unless case-sensitive, and passed through
                    // RemoveSpecialCharsAndWhitespaces unless whole words are required. A changed
                    // query clears the viewer's selected item and restarts stepping at 0; the same
                    // query advances one match, so three searches for "Rechnung" show matches 0, 1
                    // and 2.
                    if(ocrSearchText != _viewer._lastOcrSearchText) {
                        _viewer._selectedOcrItemBySearch = null;
                        if(radSingleHits.Checked)
                            _skipCount = 0;
                    } else
                        if(radSingleHits.Checked) _skipCount++;
                    // Kept on the viewer rather than the dialog, so the comparison above uses
                    // whatever that viewer last searched.
                    _viewer._lastOcrSearchText = ocrSearchText;
                    var ocrPages = OcrPages();
                    if(ocrPages != null) {
                        // Flattens every page's Words into one lazy sequence that is only
                        // evaluated inside GetMatches.
                        var alleWoerter = from x in ocrPages from j in x.Words select j;
                        if(_viewer._selectedOcrItemBySearch != null) {
                            // With a selected item, words on pages before it (searching down) or
                            // after it (searching up) are dropped; its own page stays in.
                            alleWoerter = radDown.Checked ? alleWoerter.Where(x => x.Page >= _viewer._selectedOcrItemBySearch.Page) : alleWoerter.Where(x => x.Page <= _viewer._selectedOcrItemBySearch.Page);
                        }
                        // Reading order is page, then line, then left edge; searching up reverses
                        // all three keys so the last word comes first.
                        var sortedWords = radDown.Checked ? alleWoerter.OrderBy(x => x.Page).ThenBy(x => x.Line).ThenBy(x => x.ItemRegion.Left) : alleWoerter.OrderByDescending(x => x.Page).ThenByDescending(x => x.Line).ThenByDescending(x => x.ItemRegion.Left);
                        var matches = GetMatches(ocrSearchText, sortedWords);
                        if(radSingleHits.Checked) {
                            // Wraps single-hit stepping to the first match. With 3 matches,
                            // repeated Enter shows index 0, 1, 2, then 3 > 2 resets to 0. With no
                            // word match, the wrap waits until the line fallback below has filled
                            // the list.
                            if(matches.Count > 0 && _skipCount > matches.Count - 1)
                                _skipCount = 0;
                        }
                        // Line fallback, run only when no single word matched, for example a query
                        // spanning two OCR words. Each line is normalized like the query and
                        // tested with Contains, in page order whatever the direction option, and
                        // hits are added as OcrItemQuick objects carrying the line's region, page
                        // and raw text.
                        if(matches.Count == 0) {
                            foreach(var ocrPage in ocrPages) {
                                foreach(var line in ocrPage.OcrLines) {
                                    var itemString = line.Text;
                                    var searchMe = itemString;
                                    if(!chkCaseSensitive.Checked)
                                        searchMe = searchMe.ToLower();
                                    if(!chkWholeWords.Checked)
                                        searchMe = searchMe.RemoveSpecialCharsAndWhitespaces();
                                    var found = searchMe.Contains(ocrSearchText);
                                    if(!found) {
                                        // Similarity compares each space-separated word of the
                                        // line, lowercased unless case-sensitive but with special
                                        // characters kept, against the raw typed text rather than
                                        // the normalized query; one word reaching the slider
                                        // percentage marks the whole line.
                                        if(chkSimilar.Checked) {
                                            searchMe = itemString;
                                            if(!chkCaseSensitive.Checked)
                                                searchMe = searchMe.ToLower();
                                            var searchWords = searchMe.Split(' ');
                                            foreach(var searchWord in searchWords) {
                                                var vl = new VectorLevenshtein();
                                                if(vl.GetEqualPercentage(searchWord, halfstrSearch) >= slider.Value) {
                                                    found = true;
                                                }
                                            }
                                        }
                                    }
                                    if(found) {
                                        var m = new OcrItemQuick {
                                            Region = line.Region,
                                            Page = line.Page,
                                            Text = itemString
                                        };
                                        matches.Add(m);
                                    }
                                }
                            }
                        }
                        // With no match at all, the viewer's earlier highlights are cleared and
                        // the translated message is formatted with the typed text.
                        if(matches.Count == 0) {
                            _viewer.ClearRegions();
                            var title = base.TranslationService.Translate(TranslationKeys.Keine_Suchergebnisse_fuer_p0, TranslationKeys.Keine_Suchergebnisse_fuer_p0);
                            var viewTitle = string.Format(title, halfstrSearch);
                            var hint = base.TranslationService.Translate(TranslationKeys.Hinweis, TranslationKeys.Hinweis);
                            MessageBoxAdapter.Show(viewTitle, hint, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        } else {
                            var hl = new List<HighlightRegion>();
                            // Multi-hit mode highlights every match and leaves the viewer's page
                            // unchanged; single-hit mode highlights one match and switches the
                            // viewer to its page.
                            if(radMultiHits.Checked) {
                                foreach(var item in matches) {
                                    var r = new HighlightRegion(item.ItemRegion, item.Page);
                                    r.Name = "TextSearch";
                                    r.RegionColor = Color.Yellow;
                                    hl.Add(r);
                                }
                            } else {
                                // A second wrap covers the line-fallback list, which was still
                                // empty when the earlier wrap ran; for example, _skipCount 2 with
                                // one fallback line resets to 0.
                                if(_skipCount > matches.Count - 1)
                                    _skipCount = 0;
                                var item = matches[_skipCount];
                                var r = new HighlightRegion(item.ItemRegion, item.Page);
                                r.Name = "TextSearch";
                                r.RegionColor = Color.Yellow;
                                hl.Add(r);
                                _viewer.Page = item.Page;
                            }
                            _viewer.DrawRectangle(hl, PaintMode.Normal, false);
                        }
                    }
                }
            } catch(Exception ex) {
                // Any exception during the search goes to an IExceptionHandler from the IoC kernel
                // when one is registered; otherwise it is dropped without a message.
                var eh = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IExceptionHandler>();
                if(eh != null) {
                    eh.HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Returns null when neither result set exists; otherwise ToList gives a list that
        /// btnGo_Click enumerates twice, once for words and again for the line fallback.
        /// </summary>
        private List<IOcrPage> OcrPages() {
            IEnumerable<IOcrPage> pages = null;
            if(_viewer._ocrResults != null)
                pages = _viewer._ocrResults.OcrPages;
            else if(_viewer._ocrResultsQuick != null)
                pages = _viewer._ocrResultsQuick.OcrPages;
            return pages == null ? null : pages.ToList();
        }

        /// <summary>
        /// Tests the words in the order given, so the result keeps the reading order chosen by the
        /// caller. In exact mode, whole words require equality with the word text, otherwise
        /// Contains is enough; for example, the query "rech" matches "Rechnung" when neither case
        /// nor whole words is checked.
        /// </summary>
        private List<IOcrItem> GetMatches(string ocrSearchText, IOrderedEnumerable<IOcrItem> sortedWords) {
            var matches = new List<IOcrItem>();
            foreach(var item in sortedWords) {
                if(chkSimilar.Checked) {
                    var vl = new VectorLevenshtein();
                    // The whole word's similarity must reach the slider value (10 to 90 percent).
                    // The whole-word option is not checked in this branch; without case
                    // sensitivity the word is lowered like the query.
                    var similarText = chkCaseSensitive.Checked ? item.Text : item.Text.ToLower();
                    if(vl.GetEqualPercentage(similarText, ocrSearchText) >= slider.Value) {
                        matches.Add(item);
                    }
                } else {
                    if(chkCaseSensitive.Checked) {
                        if(!chkWholeWords.Checked) {
                            if(item.Text.Contains(ocrSearchText)) {
                                matches.Add(item);
                            }
                        } else {
                            if(item.Text.Equals(ocrSearchText)) {
                                matches.Add(item);
                            }
                        }
                    } else {
                        // Both sides are lowered again here, although the caller has already
                        // lowered the query in this case.
                        var itemLower = item.Text.ToLower();
                        var ocrSearchTextLower = ocrSearchText.ToLower();
                        if(!chkWholeWords.Checked) {
                            if(itemLower.Contains(ocrSearchTextLower)) {
                                matches.Add(item);
                            }
                        } else {
                            if(itemLower.Equals(ocrSearchTextLower)) {
                                matches.Add(item);
                            }
                        }
                    }
                }
            }
            return matches;
        }

        /// <summary>
        /// Rebuilds the check box text from the slider's current value; moving it to 75 gives the
        /// translated prefix followed by ": 75%".
        /// </summary>
        private void slider_Scroll(object sender, EventArgs e) {
            chkSimilar.Text = _likeSearchText + ": " + ((TrackBar)sender).Value.ToString() + "%";
        }

        /// <summary>
        /// The slider is enabled only while similarity search is checked, which is the only case in
        /// which the search reads its value.
        /// </summary>
        private void chkSimilar_CheckedChanged(object sender, EventArgs e) {
            if(chkSimilar.Checked)
                slider.Enabled = true;
            else
                slider.Enabled = false;
        }

        /// <summary>
        /// Focus is requested again on Load, since the constructor's Focus call runs before the
        /// form is shown.
        /// </summary>
        private void frmSearch_Load(object sender, EventArgs e) {
            try {
                cmbSearch.Focus();
            } catch(Exception ex) {
                HandleException(ex, "");
            }
        }
    }
}
