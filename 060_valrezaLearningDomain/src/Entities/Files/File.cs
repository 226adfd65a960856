/*
 * Represents a stored document file as a serializable entity: its stored and original file names,
 * OCR type, archive and profile links, training flag and archive status. Three dictionaries keyed
 * by field id hold the learning fields and cache fields found on the file. Unlike the other
 * properties, these dictionaries are not virtual and have no initializer, so they stay null until
 * they are assigned.
 */
using System;
using valreza.CaptureThis.Common.Files;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.Entities.Files
{
    /// <summary>
    /// A stored document file with the fields that were trained or cached on it, per field id.
    /// </summary>
    [Serializable]
    public class File : EntityBase
    {
        public virtual string Filename { get; set; }

        public virtual string Originalfilename { get; set; }

        public virtual OcrType OcrType { get; set; }

        public Dictionary<int, List<LearningField>> ExistingLearningFields { get; set; }

        /// <summary>
        /// Holds one LearningField per field id, whereas ExistingLearningFields holds a list per
        /// field id.
        /// </summary>
        public Dictionary<int, LearningField> ExistingLearningFieldsCloud { get; set; }

        public Dictionary<int, List<CacheField>> ExistingCacheFields { get; set; }
        public virtual DateTime EntryDate { get; set; }
        public virtual string ArchiveId { get; set; }
        public virtual int ProfileId { get; set; }
        public virtual bool Trained { get; set; }
        public virtual FileStatusInArchive FileStatusInArchive { get; set; }
        public virtual Guid DocumentFileRowId { get; set; }
    }
}
