/*
 * Collects field-to-field mappings, each carrying its own flags for what to migrate or delete, and
 * hands out filtered views of them to the migration steps. Mappings are only appended, never
 * removed, and duplicates are kept. The flag getters return deferred queries over the live list,
 * so they reflect every mapping added before they are enumerated. GetSourceFieldsToBeDeleted
 * instead returns a copied list.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.FieldMigrator.Configuration
{
    public class MigrationConfiguration
    {
        private readonly IList<Mapping> _mappings = new List<Mapping>();

        public void AddMappingIfNotEmpty(Field sourceField,
                                Field targetField,
                                bool deleteSourceField,
                                bool migrateTrainingRules,
                                bool migrateLookupRules,
                                bool migrateDocuments,
                                bool migrateCompletionBehaviour,
                                bool deleteTrainingRules)
        {
            // If either field is null, the call returns without adding anything and without an
            // error, so a half-filled selection is silently skipped.
            if (sourceField == null || targetField == null)
                return;

            // The internal names are read once here, so later changes to a Field's InternalName do
            // not reach the stored names.
            _mappings.Add(new Mapping
            {
                SourceFieldName = sourceField.InternalName,
                SourceField = sourceField,
                TargetFieldName = targetField.InternalName,
                TargetField = targetField,
                DeleteSourceField = deleteSourceField,
                MigrateTrainingRules = migrateTrainingRules,                
                MigrateLookupRules = migrateLookupRules,
                MigrateDocuments = migrateDocuments,
                MigrateCompletionBehaviour = migrateCompletionBehaviour,
                DeleteTrainingRules = deleteTrainingRules
            });
        }

        public IList<Mapping> GetMappings()
        {
            // Returns the internal list itself, so callers that add or clear entries change this
            // configuration.
            return _mappings;
        }

        public IList<Field> GetSourceFieldsToBeDeleted()
        {
            // A source field mapped twice with DeleteSourceField set appears twice in the result.
            return _mappings
                .Where(mapping => mapping.DeleteSourceField)
                .Select(mapping => mapping.SourceField)
                .ToList();
        }

        public IEnumerable<Mapping> GetMappingsWithMigrateTrainingRulesFlag()
        {
            return _mappings
                .Where(mapping => mapping.MigrateTrainingRules);
        }

        public IEnumerable<Mapping> GetMappingsWithMigrateLookupRulesFlag()
        {
            return _mappings
                .Where(mapping => mapping.MigrateLookupRules);
        }

        public IEnumerable<Mapping> GetMappingsWithMigrateDocumentsFlag()
        {
            return _mappings
                .Where(mapping => mapping.MigrateDocuments);
        }

        public IEnumerable<Mapping> GetMappingsWithMigrateCompletionBehaviourFlag()
        {
            return _mappings
                .Where(mapping => mapping.MigrateCompletionBehaviour);
        }

        public IEnumerable<Mapping> GetMappingsWithDeleteTrainingRulesFlag()
        {
            return _mappings
                .Where(mapping => mapping.DeleteTrainingRules);
        }

        /// <summary>
        /// Unlike the per-mapping flags, this setting applies to the whole configuration.
        /// </summary>
        public bool MigrateExportedDocuments { get; set; }
    }
}
