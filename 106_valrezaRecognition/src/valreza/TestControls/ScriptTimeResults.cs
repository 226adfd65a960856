/*
 * Holds three overall timing totals plus a tree of ScriptTimeResult groups, and finds a group by
 * its identifier. The public lookup walks the top-level list in order, and the private overload
 * recurses depth-first into each node's children, returning the first match. An empty identifier,
 * an empty or null tree, or no match gives null.
 */
using System;
using System.Collections.Generic;
using valreza.Recognition;

namespace valreza.TestControls
{
    [Serializable]
    public class ScriptTimeResults
    {
        public long ScriptInitTime;
        public long OcrProcessingTime;
        public long ScriptProcessTime;

        public ScriptTimeResult GetTimeResult(string identifier)
        {
            if (string.IsNullOrEmpty(identifier)) return null;
            if (GroupTimeResults == null || GroupTimeResults.Count == 0) return null;

            foreach (ScriptTimeResult tmp in GroupTimeResults)
            {
                ScriptTimeResult r = GetTimeResult(tmp, identifier);
                if (r != null) return r;
            }

            return null;
        }


        private ScriptTimeResult GetTimeResult(ScriptTimeResult result, string identifier)
        {
            if (result == null) return null;
            if (string.IsNullOrEmpty(identifier)) return null;

            // A node whose identifier matches is returned before any of its children are searched.
            if (result.identifier == identifier) return result;
            if (result.GroupTimeResults == null || result.GroupTimeResults.Count == 0) return null;

            foreach (ScriptTimeResult tmp in result.GroupTimeResults)
            {
                ScriptTimeResult r = GetTimeResult(tmp, identifier);
                if (r != null) return r;
            }

            return null;
        }

        public List<ScriptTimeResult> GroupTimeResults = new List<ScriptTimeResult>();
    }
}
