/*
 * Serializable carrier for a completed DocumentContainer together with the
 * SetDocumentProcessedDark flag.
 */
using System;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.Container
{
    [Serializable]
    public class CompletedDataContainer
    {        
        public DocumentContainer DocumentContainer { get; set; }        
        public bool SetDocumentProcessedDark { get; set; }
    }
}
