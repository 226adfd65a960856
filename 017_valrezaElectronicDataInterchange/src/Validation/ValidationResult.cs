/*
 * Collects the outcome of both validation stages, with separate validity flags and issue lists for
 * XSD schema checks and Schematron rule checks. The Add methods only append issues and never touch
 * the flags, which the validators set themselves.
 */
using System.Collections.Generic;

namespace valreza.ElectronicDataInterchange.Validation;

public class ValidationResult
{

    /// <summary>
    /// Defaults to false until a validator sets it, so an unvalidated result reads as invalid.
    /// </summary>
    public bool SchemaIsValid { get; set; }
    public bool RulesAreValid { get; set; }
    public IList<ValidationResultIssue> SchemaIssues { get; set; } = new List<ValidationResultIssue>();
    public IList<ValidationResultIssue> RuleIssues { get; set; } = new List<ValidationResultIssue>();

    public void AddSchemaWarning(string warningMessage)
    {
        SchemaIssues.Add(new ValidationResultIssue
            { Message = warningMessage, Severity = ValidationResultItemSeverity.Warning });
    }
    
    public void AddSchemaError(string errorMessage)
    {
        SchemaIssues.Add(new ValidationResultIssue
            { Message = errorMessage, Severity = ValidationResultItemSeverity.Error });
    }

    public void AddRulesWarning(string warningMessage)
    {
        RuleIssues.Add(new ValidationResultIssue
            { Message = warningMessage, Severity = ValidationResultItemSeverity.Warning });
    }
    
    public void AddRulesError(string errorMessage)
    {
        RuleIssues.Add(new ValidationResultIssue
            { Message = errorMessage, Severity = ValidationResultItemSeverity.Error });
    }
}

public class ValidationResultIssue
{
    public ValidationResultItemSeverity Severity { get; set; }
    
    /// <summary>
    /// Holds the raw validator or SVRL message, or a German text for unsupported versions.
    /// </summary>
    public string Message { get; set; }
}
