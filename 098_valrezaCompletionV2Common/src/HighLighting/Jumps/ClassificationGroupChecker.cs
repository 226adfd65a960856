using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.HighLighting.Jumps
{
    public class ClassificationGroupChecker
    {
        readonly ClassicationGroupMap _classicationGroupMap = new ClassicationGroupMap();

        /// <summary>
        /// Decides on the first classifier result alone; a page without results belongs to no
        /// group. Unmapped results are compared by their own name.
        /// </summary>
        public bool IsPageOfGroup(DocumentPage page, string classificationGroup)
        {
            foreach (var classificationResult in page.ClassifierResults)
            {
                if (_classicationGroupMap.GetGroupForPage(classificationResult) == classificationGroup)
                    return true;

                // dann nur den ersten fragen! da sonst unter Umstaenden fehler auftreten, dass z.B. UK-Page auch TechDat ist!
                return false;
            }

            return false;
        }
    }
}
