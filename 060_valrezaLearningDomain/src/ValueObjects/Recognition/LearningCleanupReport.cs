using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Protokolliert alle durch den LearningCleanup durchgeführten Löschungen.
    /// </summary>
    public class LearningCleanupReport
    {
        private Dictionary<int, List<SupplierFingerprint>> _deletedSupplierFingerprints;
        private Dictionary<int, List<LearningField>> _deletedFields;
        private DateTime _start;
        private DateTime _end;

        /// <summary>
        /// Collection mit allen gelöschten LearningFields aufgeteilt nach Absender-Id.
        /// </summary>
        public Dictionary<int, List<LearningField>> DeletedFields
        {
            get
            {
                // Created on first access, so readers never see null even when nothing was
                // deleted.
                if (_deletedFields == null) _deletedFields = new Dictionary<int, List<LearningField>>();
                return _deletedFields;
            }
        }

        /// <summary>
        /// Collection mit allen gelöschten Fingerabdrücken aufgeteilt nach Absender-Id.
        /// </summary>
        public Dictionary<int, List<SupplierFingerprint>> DeletedSupplierFingerprints
        {
            get
            {
                if(_deletedSupplierFingerprints == null) _deletedSupplierFingerprints = new Dictionary<int, List<SupplierFingerprint>>();
                return _deletedSupplierFingerprints;
            }
        }
        
        /// <summary>
        /// Merkt sich den DateTime, wann die Löschung gestartet wurde.
        /// </summary>
        public DateTime Start
        {
            get => _start;
            set => _start = value;
        }

        /// <summary>
        /// Merkt sich den DateTime, wann die Löschung fertig war.
        /// </summary>
        public DateTime End
        {
            get => _end;
            set => _end = value;
        }
        
        /// <summary>
        /// Füge ein LearningField zur DeletedFields-Collection hinzu.
        /// </summary>
        /// <param name="supplierId">Die Absender-Id des gelöschten LearningFields.</param>
        /// <param name="learningField">Das gelöschte LearningField.</param>
        /// <exception cref="ArgumentOutOfRangeException">Wird aufgerufen, wenn die Absender-Id kleiner als 1 ist.</exception>
        /// <exception cref="ArgumentNullException">Wird aufgerufen, wenn das LearningField fehlt.</exception>
        public void Add(int supplierId, LearningField learningField)
        {
            // Supplier ids below 1 are rejected, so every key in both dictionaries is a positive
            // id.
            if (supplierId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(supplierId));
            }
            
            if (learningField == null)
            {
                throw new ArgumentNullException(nameof(learningField));
            }

            // Each supplier gets one list, created on its first deletion; later deletions for that
            // supplier are appended to it.
            if (!DeletedFields.ContainsKey(supplierId))
            {
                DeletedFields[supplierId] = new List<LearningField>();
            }
            // No duplicate check is made, so adding the same field twice records it twice.
            DeletedFields[supplierId].Add(learningField);
        }

        /// <summary>
        /// Füge einen Fingerabdruck zur DeletedSupplierFingerprints-Collection hinzu.
        /// </summary>
        /// <param name="supplierId">Die Absender-Id des gelöschten Fingerabdrucks.</param>
        /// <param name="supplierFingerprint">Der gelöschte Fingerabdruck.</param>
        /// <exception cref="ArgumentOutOfRangeException">Wird aufgerufen, wenn die Absender-Id kleiner als 1 ist.</exception>
        /// <exception cref="ArgumentNullException">Wird aufgerufen, wenn der Fingerabdruck fehlt.</exception>
        public void Add(int supplierId, SupplierFingerprint supplierFingerprint)
        {
            if (supplierId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(supplierId));
            }
            
            if (supplierFingerprint == null)
            {
                throw new ArgumentNullException(nameof(supplierFingerprint));
            }
            
            if (!DeletedSupplierFingerprints.ContainsKey(supplierId))
            {
                DeletedSupplierFingerprints[supplierId] = new List<SupplierFingerprint>();
            }
            DeletedSupplierFingerprints[supplierId].Add(supplierFingerprint);
        }
        
        /// <summary>
        /// Liefert eine Liste aller Absender, die von einer Löschung betroffen waren.
        /// </summary>
        /// <returns>Liste der Absender-Ids.</returns>
        public IList<int> GetAllSupplierIds()
        {
            // A supplier can appear in both dictionaries; Distinct keeps it once, e.g. keys {3,5}
            // and {5,7} give 3,5,7.
            List<int> result = DeletedSupplierFingerprints.Keys.ToList();
            result.AddRange(DeletedFields.Keys.ToList());
            return result.Distinct().ToList();
        }
        
        /// <summary>
        /// Löscht alle Datensätze aus den Collections.
        ///   <para>Die Start- und End-Datumswerte werden nicht gelöscht.</para>
        /// </summary>
        public void Clear()
        {
            // Only the contents are cleared; Start and End keep their values, so a reused report
            // still shows the earlier times until they are set again.
            DeletedFields.Clear();
            DeletedSupplierFingerprints.Clear();
        }
    }
}
