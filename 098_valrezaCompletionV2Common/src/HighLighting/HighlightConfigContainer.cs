/*
 * Holds per-control highlight settings: a list of data source names and the ordered jump actions,
 * both created empty on first read.
 */
using System.Collections.Generic;
using valreza.CompletionV2.Common.HighLighting.Jumps;

namespace valreza.CompletionV2.Common.HighLighting
{
    public class HighlightConfigContainer
    {
        List<string> _dataSources;

        public List<string> DataSources
        {
            // DataSources may be set to null; the next read replaces it with a new empty list.
            get { if (_dataSources == null) _dataSources = new List<string>(); return _dataSources; }
            set { _dataSources = value; }
        }

        private HighlightJumpActionList _highlightJumpActionList;
        public HighlightJumpActionList HighlightJumpActionList
        {
            get { if (_highlightJumpActionList == null) _highlightJumpActionList = new HighlightJumpActionList(); return _highlightJumpActionList; }
        }
    }
}
