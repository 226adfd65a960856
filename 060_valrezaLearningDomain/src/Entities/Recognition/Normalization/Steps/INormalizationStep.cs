/*
 * A string normalization step with a Priority. It is set up from configuration and parameter
 * dictionaries, tests a condition on an input, and returns the normalized string. IsInitialized
 * records whether setup has happened.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
    public interface INormalizationStep
    {
        string Normalize( string input );

        void Initialize( IDictionary<string, string> config, IDictionary<string, string> parameters );

        bool CheckCondition( string input );

        bool IsInitialized { get; set; }
        int Priority { get; set; }
        IDictionary<string, string> Parameters { get; set; }
        IDictionary<string, string> Configuration { get; set; }
        IDictionary<string, string> Conditions { get; set; }
    }
}
