/*
 * Carries the outcome of a supplier connection check as independent flags, an error message and
 * two column name lists. A new instance reads as a passing check with empty lists until a writer
 * records failures.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Profiles
{
    /// <summary>
    /// Result of checking the supplier connection of a profile.
    /// </summary>
    [Serializable]
    public class SupplierConfigValidationResult
    {
        /// <summary>
        /// Nothing derives this from the other flags, so a writer recording a failure must set it
        /// to false itself.
        /// </summary>
        public bool Valid { get; set; } = true;
        public bool MissingConnection { get; set; }
        public bool ConnectionError { get; set; }
        public string ConnectionErrorMessage { get; set; }
        public bool SupplierTableNotExisting { get; set; }
        public bool IdColumnNotExisting { get; set; }
        public bool SupplierColumnNotExisting { get; set; }
        public List<string> MissingColumns { get; set; } = new List<string>();
        public List<string> WrongColumns { get; set; } = new List<string>();
    }
}
