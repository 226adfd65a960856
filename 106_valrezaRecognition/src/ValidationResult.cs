/*
 * Carries the outcome of a validation as a single flag, read and written through Succeed. The
 * class is marked Serializable and stores nothing else.
 */
using System;
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.AF.Data;
using Ninject;

namespace valreza.Recognition
{
    /// <summary>
    /// Represents a validation result
    /// </summary>
    [Serializable]
    public class ValidationResult
    {
        /// <summary>
        /// Determines if validation succeeded
        /// </summary>
        private bool succeed;

        /// <summary>
        /// Determines if validation succeeded
        /// </summary>
        public bool Succeed
        {
            get
            {
                return this.succeed;
            }
            set
            {
                this.succeed = value;
            }
        }
    }
}
