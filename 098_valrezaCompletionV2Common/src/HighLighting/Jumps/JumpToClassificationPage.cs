/*
 * Jump action that moves the viewer to a page whose classification belongs to a configured group
 * and then draws the regions there. The configuration is either a group name or "last:" followed
 * by a group name; "last" searches backwards from the last page, and any other prefix searches
 * forwards from the first page. When FieldsToFind is set, a page of the group also needs at least
 * MinimumFieldsToFind of those fields recognised on it. If no page is found, Execute returns
 * false, so an action list falls through to its next action.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using valreza.AF.Common.ImageViewer;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class JumpToClassificationPage : HighlightJumpActionBase
    {
        public JumpToClassificationPage(string configuration)
        {
            
            Configuration = configuration;
        }

        public override bool Execute(IRectangeOnPagePainter viewer, ICollection<CompletionHighlightRegion> completionHighlightRegions, DocumentContainer documentContainer)
        {
            var classificationPage = GetClassificationPage(documentContainer, Configuration, viewer.Page);

            // GetClassificationPage yields -1 when nothing matches, and any result below 1 is
            // handled the same way.
            if (classificationPage <= 0)
            {
                return false;
            }
            else
            {
                if (viewer.Page != classificationPage)
                    viewer.Page = classificationPage;
                
                var highlightRegions = completionHighlightRegions.Select(x => (HighlightRegion)x).ToList();
                viewer.DrawRectangle(highlightRegions, PaintMode.NewRectangles, false);
                return true;
            }            
        }

        int GetClassificationPage(DocumentContainer documentContainer, string configuration, int currentPage)
        {
            if (documentContainer != null && documentContainer.PageCollection != null)
            {
                string classificationGroup;
                string startSearchAtPoint;

                // Only the first two parts are used. For example, "last:Group:x" gives the start
                // point "last" and the group "Group"; a prefix other than "last" is ignored. The
                // configuration must not be null here, because Contains is called on it.
                if (configuration.Contains(":"))
                {
                    var splitted = configuration.Split(':');
                    startSearchAtPoint = splitted[0];
                    classificationGroup = splitted[1];
                }
                else
                {
                    startSearchAtPoint = "";
                    classificationGroup = configuration;
                }


                var classificationGroupChecker = new ClassificationGroupChecker();
                // The current page is kept if it belongs to the group, with no field check, unless
                // it is page 1; page 1 goes through the full search and may still be returned.
                // Group membership is judged only from the page's first classifier result.
                if (documentContainer.PageCollection.ContainsKey(currentPage))
                {
                    var page = documentContainer.PageCollection[currentPage];
                    if (classificationGroupChecker.IsPageOfGroup(page, classificationGroup))
                    {
                        //Wenn die Welcome Page als Fahrzeug ausgelesen wird, dann will ich die erste Seite
                        if (currentPage != 1)
                            return currentPage;
                    }
                }

                var pages  = documentContainer.PageCollection.Values;

                // Without fields to find, the first group page in search order is returned.
                bool checkForSpecificFields = FieldsToFind != null && FieldsToFind.Count > 0;

                if (string.Equals(startSearchAtPoint, "last"))
                {
                    foreach (var page in pages.OrderByDescending(x => x.Page))
                    {
                        if (classificationGroupChecker.IsPageOfGroup(page, classificationGroup))
                        {
                            if (!checkForSpecificFields)
                                return page.Page;
                            // Each field counts at most once per page: its main value on this page
                            // with non-blank text, or else any alternative on this page with
                            // non-blank text. For example, with FieldsToFind X, Y, Z and
                            // MinimumFieldsToFind 2: X's text on page 3, Y only as an alternative
                            // on page 3 and Z on page 5 give 2, so page 3 is returned.
                            int fieldsFound = 0;
                            foreach (var fieldToFind in FieldsToFind)
                            {
                                if (documentContainer.FieldCollection.ContainsKey(fieldToFind))
                                {
                                    if (documentContainer.FieldCollection[fieldToFind].Page == page.Page && !string.IsNullOrWhiteSpace( documentContainer.FieldCollection[fieldToFind].Text))
                                        fieldsFound++;
                                    else if (documentContainer.FieldCollection[fieldToFind].Alternatives.Any(v => v.Page == page.Page && !string.IsNullOrWhiteSpace(v.Text)))
                                        fieldsFound++;
                                }
                            }

                            // Fields missing from the collection count as not found. With
                            // MinimumFieldsToFind left at 0, any group page qualifies.
                            if (fieldsFound >= MinimumFieldsToFind)
                                return page.Page;

                        }
                    }

                }
                else
                {
                    // The ascending search uses the same counting rule as the descending branch.
                    foreach (var page in pages.OrderBy(x => x.Page))
                    {
                        if (classificationGroupChecker.IsPageOfGroup(page, classificationGroup))
                        {
                            if (!checkForSpecificFields)
                               return page.Page;
                            int fieldsFound = 0;
                            foreach (var fieldToFind in FieldsToFind)
                            {
                                if (documentContainer.FieldCollection.ContainsKey(fieldToFind))
                                {
                                    if (documentContainer.FieldCollection[fieldToFind].Page == page.Page && !string.IsNullOrWhiteSpace( documentContainer.FieldCollection[fieldToFind].Text))
                                        fieldsFound++;
                                    else if (documentContainer.FieldCollection[fieldToFind].Alternatives.Any(v => v.Page == page.Page && !string.IsNullOrWhiteSpace(v.Text)))
                                        fieldsFound++;
                                }
                            }
                            if (fieldsFound >= MinimumFieldsToFind)
                                return page.Page;
                        }
                    }
                }
            }
            return -1;
        }
    }
}
