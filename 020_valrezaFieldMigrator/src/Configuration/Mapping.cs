/*
 * Describes one source-to-target field pairing: the names, the resolved Field objects whose Id
 * values the migrators compare and write, and per-step flags that all default to true except
 * DeleteTrainingRules.
 */
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.FieldMigrator.Configuration {

	public class Mapping {

		public string SourceFieldName { get; set; }
		public Field SourceField { get; set; }

		public string TargetFieldName { get; set; }
		public Field TargetField { get; set; }

		public bool MigrateTrainingRules { get; set; } = true;
		public bool DeleteTrainingRules { get; set; }
		public bool DeleteSourceField { get; set; } = true;

		public bool MigrateLookupRules { get; set; } = true;
		public bool MigrateDocuments { get; set; } = true;
		public bool MigrateCompletionBehaviour { get; set; } = true;
	}
}
