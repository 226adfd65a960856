/*
 * A serializable wrapper around one workflow DocumentContainer, which starts out null.
 */
using System;
using valreza.Workflow.Core;

namespace valreza.CompletionV2.Common.Container
{
    [Serializable]
    public class ToCompleteDataContainer
    {
        public DocumentContainer DocumentContainer { get; set; }
    }
}
