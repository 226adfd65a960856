using System;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Workflow.Core.Document;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Builds the record that the duplicate check (<see cref="DuplicateChecker"/>) compares.
    /// </summary>
    public class DuplicateRecordFactory
    {
        /// <summary>
        /// A station's request carries only the barcode, so the record holds the barcode and the
        /// time of the check.
        /// </summary>
        public DuplicateRecord Create(DuplicateRecordDto duplicateRecordDto)
        {
            if (duplicateRecordDto == null) throw new ArgumentNullException(nameof(duplicateRecordDto));

            return new DuplicateRecord { Barcode = duplicateRecordDto.Barcode, EntryCreationDate = DateTime.Now };
        }
    }
}
