using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// A formal check rule: the status field it writes and the fields it checks, joined by And or Or.
    /// </summary>
    public class DocumentValidationRule
    {
        public DocumentValidationRule(string name, string internalNameOfField, bool mustBeSafe = true)
        {
            Name = name;
            InternalNameOfField = internalNameOfField;
            MustBeSafe = mustBeSafe;
        }

        public string Name { get; set; }
        public string InternalNameOfField { get; set; }
        public bool MustBeSafe { get; set; }
        public List<string> Fields { get; } = new List<string>();
        public LogicalOperator LogicalFieldOperator { get; set; } = LogicalOperator.And;

        public DocumentValidationRule AddFieldToCheck(string internalNameOfField)
        {
            Fields.Add(internalNameOfField);
            return this;
        }
    }
}
