/*
 * Groups results of one type, keyed at three levels: page, document and batch. CompletionResults
 * and the three key names are generic parameters, not concrete types, and all three dictionaries
 * stay null until assigned.
 */
using System.Collections.Generic;
using valreza.SplitThis.Configuration.Objects;
using valreza.ImageViewer.Entities;

namespace valreza.SplitThis.Configuration
{
    public class CompletionContainer<CompletionResults, PageKey,DocumentKey,BatchKey>
    {
        public Dictionary<PageKey, CompletionResults> PageCompletionResults { get; set; }
        public Dictionary<DocumentKey, CompletionResults> DocumentCompletionResults { get; set; }
        public Dictionary<BatchKey, CompletionResults> BatchCompletionResults { get; set; }
    }
}
