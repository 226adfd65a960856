using System;

namespace valreza.Workflow.Core.Domain
{
    /// <summary>
    /// Where the routing rules send a document next; ProcessedDark stays null when the rule says nothing about it.
    /// </summary>
    [Serializable]
    public class RouteLocation
    {
        public int NextStep { get; set; }
        public bool? ProcessedDark { get; set; }
    }
}
