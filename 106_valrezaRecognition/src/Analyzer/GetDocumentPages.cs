/*
 * Decides which pages belong to the document and publishes them as _results.DocumentPages and as a
 * calculated DocumentPages field, whose text lists the page numbers separated by semicolons. A
 * one-page OCR result selects page 1 directly. Otherwise a document type is chosen: the first
 * PreferDoctype entry present on any page, or else the first page with a valid DocType. The pages
 * are then walked in ascending order, taking pages of that type or EXPERTISE, untyped follow-up
 * pages and pages with a valid Gross. Returns false only when the results or per-page results are
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Analyzer
{
    [Serializable]
    public class GetDocumentPages : AnalyzerBase
    {
        public override string ToString()
        {
            return "Try to recognize the document pages";
        }

        public override bool Analyze() 
        {
            if (_results != null && _results.PageResults != null)
            {
                List<int> selectedPages = new List<int>();

                RecognitionResult currentResult = null;
                string DP = "";

                // The count comes from the OCR result, not from PageResults, so this shortcut
                // takes page 1 without checking any per-page field.
                if (ocrResults.PageCount == 1)
                {
                    

                    selectedPages.Add(1);
                    _results.DocumentPages = selectedPages;

                    // add a recognition field "DocumentPages"
                    currentResult = new RecognitionResult(RecognitionSource.Calculating);

                    foreach (int page in selectedPages) 
                    {
                        if (!String.IsNullOrEmpty(DP))
                            DP += ";";

                        DP += page.ToString();

                    }
                    currentResult.Text = DP;
                    currentResult.ItemName = "DocumentPages";
                    _results.Fields.Add("DocumentPages", currentResult);

                    return true;

                }

                
                bool continuePageSearch = false;

                //look if there is a preferred document type
                IEnumerable<string> preferredDocumenttypes = null;
                if (this.Results.Configuration != null)
                {
                    preferredDocumenttypes = this.Results.Configuration["PreferDoctype"];
                }

                string dct = String.Empty;

                bool secondIteration = false;
                List<string> docType = new List<string>();
                // DocType texts are collected from every page whether or not they are valid, so a
                // preferred type can be chosen even when it was recognized with low validity.
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> list in _results.PageResults)
                {
                    if (list.Value.ContainsKey("DocType"))
                    {
                        docType.Add(list.Value["DocType"].Text);
                    }
                }

                if (preferredDocumenttypes != null)
                {
                    foreach (String s in preferredDocumenttypes)
                    {

                        // Preferred types are checked in configuration order, not page order, and
                        // the first one found wins.
                        if (docType.Contains(s))
                        {
                            dct = (String)s;
                            break;
                        }
                    }
                }




                //Search for preferred Doctype or any valid doctype
                foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> pr in _results.PageResults.OrderBy(c => c.Key))
                {
                    continuePageSearch = false;


                    if (!continuePageSearch)
                    {
                        //1. Check if the document type of this page is the preferred document type or one of 'expertise'
                        if (pr.Value.ContainsKey("DocType") && (pr.Value["DocType"].Valid || pr.Value["DocType"].Text == "EXPERTISE"))
                        {
                            // Reached for a page whose DocType is valid, or whose text is
                            // EXPERTISE even if not valid.
                            string doctype = pr.Value["DocType"].Text;


                            // Because dct takes the matched type, after an EXPERTISE page only
                            // further EXPERTISE pages match this branch.
                            if (!String.IsNullOrEmpty(dct) && (doctype == dct || doctype == "EXPERTISE"))
                            {

                                if (!selectedPages.Contains(pr.Key))
                                {
                                    secondIteration = true;
                                    continuePageSearch = true;
                                    selectedPages.Add(pr.Key);
                                    dct = doctype; // maybe there is a different (and valid) documenttype from now on
                                }
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(dct) && !String.IsNullOrEmpty(doctype))//different doctype -> ignore this page
                                {
                                    secondIteration = false;
                                }
                                else
                                {
                                    // With no type chosen yet, this page is taken and its type
                                    // becomes dct. An empty DocType text leaves dct empty, so a
                                    // later typed page can still set it.
                                    if (!selectedPages.Contains(pr.Key))
                                    {
                                        secondIteration = true;
                                        continuePageSearch = true;
                                        selectedPages.Add(pr.Key);
                                        dct = doctype; // maybe there is a different (and valid) documenttype from now on
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Example with no preferred type: page 1 INVOICE (valid), page 2 no
                            // DocType, page 3 DELIVERY (valid), page 4 no DocType. Page 1 sets
                            // dct, page 2 follows it, and page 3 is skipped and clears
                            // secondIteration, so page 4 is not a follow-up. The result is 1;2
                            // unless page 3 or 4 has a valid Gross.
                            if (!String.IsNullOrEmpty(dct) && secondIteration && !pr.Value.ContainsKey("DocType"))//no doctype -> follow-up page of the current document
                            {
                                if (!selectedPages.Contains(pr.Key))
                                {
                                    secondIteration = true;
                                    continuePageSearch = true;
                                    selectedPages.Add(pr.Key);
                                }
                            }
                            else
                            {
                                // A page with an invalid DocType, or any page before a typed run
                                // has started, breaks the follow-up chain.
                                secondIteration = false;

                            }
                        }
                    }


                    // there are no valid documenttypes on this page -> take it if it has a valid gross amount
                    if (!continuePageSearch)
                    {
                        // Fallback for pages not taken above: a valid Gross is enough whatever the
                        // page's type, and secondIteration is left unchanged.
                        if (pr.Value.ContainsKey("Gross") && pr.Value["Gross"].Valid)
                        {

                            if (!selectedPages.Contains(pr.Key))
                            {
                                continuePageSearch = true;

                                selectedPages.Add(pr.Key);
                            }

                        }
                    }

                    

                  

                   


                }

                // The list is ascending because the loop walks PageResults sorted by key.
                _results.DocumentPages = selectedPages;

                // add a recognition field "DocumentPages"
                currentResult = new RecognitionResult(RecognitionSource.Calculating);

                foreach (int page in selectedPages)
                {
                    if (!String.IsNullOrEmpty(DP))
                        DP += ";";

                    DP += page.ToString();

                }
                currentResult.Text = DP;
               currentResult.ItemName = "DocumentPages";
                _results.Fields.Add("DocumentPages", currentResult);

                return true;
            }
            else
            {
                return false;
            }

        }
        
    }

   
}
