using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Log
{
    /// <summary>
    /// Sorts a list of DocumentIssues (DIs) according to a fixed sorting order defined in a static list.
    /// But the DIs are only sorted relative to one another - they are not moved wrt. the order of the 
    /// matecode tokens (which come in all sorts of weird orders, e.g. DUP KO PR F -- or KON PF EU ...)
    /// </summary>
    public static class DocumentIssueClassSorter
    {
        /// <summary>
        /// Fixed list of issue class sorting - this is actually only a pseudo-ordering which is applied
        /// only relative to the other DIs (see also Sort(List[DocumentIssue]))
        /// </summary>
        /// <returns></returns>
        private static List<string> SortedListByType()
        {
            // The fixed entries come first. After them come every other known class in
            // alphabetical order, and AE and AE_OK are forced last. The list is rebuilt on every
            // call.
            List<string> SortedIssueClasses = new List<string>(10);

            SortedIssueClasses.Add("DUP");
            SortedIssueClasses.Add("KON");
            SortedIssueClasses.Add("EDI");
            SortedIssueClasses.Add("ABS");
            SortedIssueClasses.Add("EMP");
            SortedIssueClasses.Add("EMP2");
            SortedIssueClasses.Add("EMP3");
            SortedIssueClasses.Add("EMP4");
            SortedIssueClasses.Add("EMP5");
            SortedIssueClasses.Add("EMP6");
            SortedIssueClasses.Add("EMP7");
            SortedIssueClasses.Add("TU");
            SortedIssueClasses.Add("EU");
            SortedIssueClasses.Add("BUT");
            SortedIssueClasses.Add("ERP");

            // AE and AE_OK are removed from the alphabetical batch so the loop cannot place them
            // before the final two Adds.
            var sortedBunch = DocumentIssueClass.GetAllInternalNames().OrderBy(x => x).ToList();
            sortedBunch.Remove("AE");
            sortedBunch.Remove("AE_OK");
            foreach (var documentIssueClass in sortedBunch)
            {
                if (!SortedIssueClasses.Contains(documentIssueClass))
                {
                    SortedIssueClasses.Add(documentIssueClass);
                }
            }
            SortedIssueClasses.Add("AE");
            SortedIssueClasses.Add("AE_OK");

            return SortedIssueClasses;
        }

        /// <summary>
        /// Sorts a list of matecode IssueTokens according to a hard-coded pseudo-order
        /// </summary>
        /// <param name="documentIssues"></param>
        /// <returns></returns>
        public static List<string> Sort(List<string> documentIssues)
        {
            List<string> sortedIssueClasses = new List<string>(10);

            var list = SortedListByType();
            foreach (var issueClass in list)
            {
                // List.Contains is linear, so for n fixed classes and m input codes the cost is
                // O(n·m).
                if (documentIssues.Contains(issueClass))
                {
                    sortedIssueClasses.Add(issueClass);
                }
            }

            // add the 'unsorted' ones to our sorted list
            foreach (var di in documentIssues)
            {
                if (!sortedIssueClasses.Contains(di))
                {
                    sortedIssueClasses.Add(di);
                }
            }

            return sortedIssueClasses;
        }


        /// <summary>
        /// Sorts a list of document issues (DIs) according to list[DocumentIssueClass ()...)
        /// </summary>
        /// <param name="documentIssues"></param>
        /// <returns></returns>
        public static List<DocumentIssue> Sort(List<DocumentIssue> documentIssues)
        {
            List<DocumentIssue> sortedIssueClasses = new List<DocumentIssue>(10);
            //order by timestamp.
            documentIssues = documentIssues.OrderBy(x => x.TimeStamp).ToList();

            { 
                var list = SortedListByType();
                foreach (var issueClass in list)
                {
                    var foundItems = documentIssues.Where(x => x.DocumentIssueClass == issueClass);

                    // give each item its sorting order based on the type
                    foreach (var secondaryBucket in foundItems)
                    {
                        sortedIssueClasses.Add(secondaryBucket);
                    }
                }
                // add the 'unsorted' ones to our sorted list
                foreach (var di in documentIssues)
                {
                    // Contains uses DocumentIssue's default reference equality, so this branch
                    // only adds items whose class is missing from the fixed order, such as "DEF".
                    if (!sortedIssueClasses.Contains(di))
                    {
                        sortedIssueClasses.Add(di);
                    }
                }
            }

            return sortedIssueClasses;
        }
    }
}
