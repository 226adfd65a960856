/*
 * Rewrites field references from source to target fields in lookup tables, if-then lookup rules
 * and custom export-setting conditions, using the mappings the configuration returns for
 * lookup-rule migration. MigrateLookupRules runs three passes in order: tables, then rules, then
 * custom settings. Each pass starts its own MigrationProgressLog sized to its item count and
 * reports one step per item. Rules and custom settings are changed in place and saved only when
 * something changed, while every table is saved. When the target field is a value list, rule check
 * values and output values are translated through FieldMigrator.GetValueRowForTargetField, using a
 * client id taken from the rule's own conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.FieldMigrator.Migrations {
	public class LookupRulesFieldMigrator : ILookupRulesFieldMigrator {
		private static readonly ILog _log = LogManager.GetLogger(typeof(LookupRulesFieldMigrator));
		private readonly ILookupRuleService _lookupRuleService;
		private readonly ILookupTableService _lookupTableService;
		private readonly ICustomSettingService _customSettingService;
		private readonly IValueListService _valueListService;
		private readonly ICIService _ciService;
		private readonly IProfileService _profileService;
		private readonly IFieldService _fieldService;
		private readonly IClientService _clientService;


		public LookupRulesFieldMigrator( ILookupRuleService lookupRuleService, ILookupTableService lookupTableService, ICustomSettingService customSettingService, IValueListService valueListService, ICIService ciService, IProfileService profileService, IFieldService fieldService, IClientService clientService ) {
			_lookupRuleService = lookupRuleService;
			_lookupTableService = lookupTableService;
			_customSettingService = customSettingService;
			_valueListService = valueListService;
			_ciService = ciService;
			_profileService = profileService;
			_fieldService = fieldService;
			_clientService = clientService;
		}

		/// <summary>
		/// The three passes report under separate scopes, so a progress listener sees three
		/// consecutive runs, each counting from its own total.
		/// </summary>
		public void MigrateLookupRules( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress ) {
			MigrateLookupTables( migrationConfiguration, progress );
			MigrateRules( migrationConfiguration, progress );
			MigrateCustomSettingRules( migrationConfiguration, progress );
		}

		private void MigrateCustomSettingRules( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress ) {
			IList<CustomSetting> customSettings = _customSettingService.GetCustomSettings();
			var progressLog = new MigrationProgressLog { TotalSteps = customSettings.Count, Scope = "Regeln für autom. Exports migrieren" };
			progress.Report( progressLog );
			for ( var i = 0; i < customSettings.Count; i++ ) {
				CustomSetting customSetting = customSettings[ i ];

				var updated = false;
				foreach ( CustomSettingCondition condition in customSetting.Conditions ) {
					// Only settings that parse as an integer are treated as field ids; for example
					// "17" becomes the target id as text when a mapping has source id 17, and any
					// other text is left alone.
					if ( !string.IsNullOrEmpty( condition.Settings ) && int.TryParse( condition.Settings, out int fieldId ) ) {
						// fieldId keeps the parsed value while the loop runs, so a rewritten
						// setting is not matched again by a mapping whose source is the new id; if
						// two mappings share a source id, the last one wins.
						foreach(var mapping in migrationConfiguration.GetMappingsWithMigrateLookupRulesFlag()) {
							if ( fieldId == mapping.SourceField.Id ) {
								condition.Settings = mapping.TargetField.Id.ToString();
								updated = true;
							}
						}
					}
				}

				// A setting is saved only when at least one of its conditions was rewritten, but
				// every setting still advances the progress by one step.
				if ( updated ) {
					_ciService.UpdateCustomSetting( customSetting );
				}

				progressLog.SetProgress( i + 1, $@"Die Regel für autom. Export ""{customSetting.Description}"" wurde migriert" );
				progress.Report( progressLog );
			}
		}

		private void MigrateRules( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress ) {
			// The default profile's id is used only to rebuild the rule names in
			// MigrateNamesInLookupRule.
			var currentProfile = _profileService.GetDefaultProfile();

			IList<LookupRule> rules = _lookupRuleService.GetAllRules();
			var progressLog = new MigrationProgressLog { TotalSteps = rules.Count, Scope = "Wenn-Dann-Regeln migrieren" };
			progress.Report( progressLog );

			for ( var i = 0; i < rules.Count; i++ ) {
				LookupRule rule = rules[ i ];

				// Each rule runs in its own try block, so one failing rule is logged and counted
				// as a step without stopping the rest of the pass.
				try {
					// Both field helpers work out the client id from the rule conditions before
					// they change anything, and the output mappings are rewritten before the
					// conditions.
					var changed = MigrateFieldsInLookupRuleOutputMappings( migrationConfiguration, rule );
					// Non-short-circuit |= makes sure the conditions and names are migrated
					// even when the output mappings already changed.
					changed |= MigrateFieldsInLookupRuleConditions( migrationConfiguration, rule );
					// Names are rebuilt for every rule, so a rule that uses no mapped field can
					// still be saved when its recomputed display or search name differs from the
					// stored one.
					changed |= MigrateNamesInLookupRule( rule, currentProfile );

					if ( changed ) {
						// Progress is reported twice per saved rule, once before UpdateRule and
						// once after it, so a slow or failing save can be seen against the right
						// rule.
						progressLog.SetProgress( i + 1, $@"Die Wenn-Dann-Regel ""{rule}"" wird migriert" );
						progress.Report( progressLog );

						_lookupRuleService.UpdateRule( rule );

						progressLog.SetProgress( i + 1, $@"Die Wenn-Dann-Regel ""{rule}"" wurde migriert" );
						progress.Report( progressLog );
						System.Threading.Thread.Sleep( 10 );
					}
				} catch ( Exception e ) {
					// The rule keeps its in-memory changes but is saved only if UpdateRule had
					// already run before the failure.
					var exception = $"Error at {rule.Id}: {e}";
					_log.Error( exception );
					progressLog.SetProgress( i + 1, $@"Fehler bei Wenn-Dann-Regel ""{rule}""" );
					progress.Report( progressLog );
				}
			}
		}

		private void MigrateLookupTables( MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress ) {
			IList<LookupTable> lookupTables = _lookupTableService.GetLookupTables();
			var progressLog = new MigrationProgressLog { TotalSteps = lookupTables.Count, Scope = "Wenn-Dann-Regel-Tabellen migrieren" };
			progress.Report( progressLog );

			for ( var i = 0; i < lookupTables.Count; i++ ) {
				LookupTable lookupTable = lookupTables[ i ];
				// Both the normal and the virtual field lists are rewritten in place before the
				// table is saved, whether or not either list changed.
				MigrateLookupTableFields( migrationConfiguration, lookupTable.Fields );
				MigrateLookupTableFields( migrationConfiguration, lookupTable.VirtualFields );
				_lookupTableService.UpdateLookupTable( lookupTable );

				progressLog.SetProgress( i + 1, $@"Die Wenn-Dann-Regel-Tabelle ""{lookupTable.Name}"" wurde migriert" );
				progress.Report( progressLog );
				System.Threading.Thread.Sleep( 10 );
			}
		}

		/// <summary>
		/// Builds a new list from clones, removes the source entries, appends the target entries
		/// and then refills the list passed in, so the table object that owns it holds the result.
		/// </summary>
		private void MigrateLookupTableFields( MigrationConfiguration migrationConfiguration, List<FieldForLookup> fields ) {
			// newFields holds clones, so the later Remove and Contains calls find entries only
			// through FieldForLookup equality and not by reference.
			IList<FieldForLookup> newFields = fields.Select( f => f.Clone() as FieldForLookup ).ToList();

			IList<FieldForLookup> fieldsToAdd = new List<FieldForLookup>();
			IList<FieldForLookup> fieldsToRemove = new List<FieldForLookup>();

			foreach ( FieldForLookup field in fields ) {
				foreach ( Mapping mapping in migrationConfiguration.GetMappingsWithMigrateLookupRulesFlag() ) {
					if ( field.Id == mapping.SourceField.Id ) {
						var fieldForLookup = FieldForLookup.Convert( mapping.TargetField, "" );

						// A target entry is added only once, so two source fields mapped to the
						// same target yield one entry when FieldForLookup equality treats the
						// converted entries as equal.
						if ( !fieldsToAdd.Contains( fieldForLookup ) ) {
							fieldsToAdd.Add( fieldForLookup );
						}

						fieldsToRemove.Add( field );
					}
				}
			}

			foreach (FieldForLookup fieldForLookup in fieldsToRemove ) {
				newFields.Remove( fieldForLookup );
			}

			// Target entries go at the end, so the order changes: with S mapped to T, [A, S, B]
			// becomes [A, B, T].
			foreach ( FieldForLookup fieldForLookup in fieldsToAdd ) {
				newFields.Add( fieldForLookup );
			}

			// Clearing and refilling the same list instance, rather than assigning a new list,
			// keeps the table's own reference valid.
			fields.Clear();
			fields.AddRange( newFields );
		}

		private bool MigrateFieldsInLookupRuleConditions( MigrationConfiguration migrationConfiguration, LookupRule lookupRule ) {
			var changed = false;

			var clientId = GetClientIdFromRuleConditions( lookupRule );

			foreach ( RuleCondition condition in lookupRule.RuleConditions ) {
				foreach ( Mapping mapping in migrationConfiguration.GetMappingsWithMigrateLookupRulesFlag() ) {
					// Inactive conditions are skipped and keep their source field id.
					if ( condition.IsActive && condition.FieldId == mapping.SourceField.Id ) {
						condition.FieldId = mapping.TargetField.Id;

						if ( mapping.TargetField.IsValueList && !string.IsNullOrEmpty( condition.CheckValue ) ) {
							var newFieldValues = new List<string>();
							// Check values are line-separated; "A\r\nB" splits into "A" and "B"
							// because empty entries are dropped, and each value is looked up in
							// the target value list.
							var currentFieldValues = condition.CheckValue.Split( new[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries );
							foreach ( var value in currentFieldValues ) {
								IValueRow valueRow = FieldMigrator.GetValueRowForTargetField( mapping, value, clientId, _valueListService, _profileService );
								// Values with no matching row are dropped, so "A\nX" with only A
								// found becomes just A's key, and no match at all leaves an empty
								// check value.
								if ( valueRow != null ) {
									newFieldValues.Add( valueRow.Key );
								}
							}
							condition.CheckValue = string.Join( Environment.NewLine, newFieldValues );
						}

						changed = true;
						// FieldId already holds the target id, so stopping here keeps a later
						// mapping whose source equals that target from moving the condition a
						// second time.
						break;
					}
				}
			}

			return changed;
		}

		private bool MigrateFieldsInLookupRuleOutputMappings( MigrationConfiguration migrationConfiguration, LookupRule lookupRule ) {
			var changed = false;

			var clientId = GetClientIdFromRuleConditions( lookupRule );

			foreach ( OutputMappingGroup outputMappingGroup in lookupRule.OutputMappingGroups ) {
				foreach ( OutputMapping outputMapping in outputMappingGroup.OutputMappings ) {
					// Output mappings without a field id are skipped.
					if ( outputMapping.FieldId != null ) {
						foreach ( Mapping mapping in migrationConfiguration.GetMappingsWithMigrateLookupRulesFlag() ) {
							if ( outputMapping.IsActive && outputMapping.FieldId == mapping.SourceField.Id ) {
								outputMapping.FieldId = mapping.TargetField.Id;

								// Unlike conditions, an output value is a single value, and it is
								// kept unchanged when no row in the target value list matches.
								if ( mapping.TargetField.IsValueList && !string.IsNullOrEmpty( outputMapping.OutputValue ) ) {
									IValueRow valueRow = FieldMigrator.GetValueRowForTargetField( mapping, outputMapping.OutputValue, clientId, _valueListService, _profileService );
									if ( valueRow != null ) {
										outputMapping.OutputValue = valueRow.Key;
									}
								}

								changed = true;
								break;
							}
						}
					}
				}
			}

			return changed;
		}

		/// <summary>
		/// looks for a client company field in the rule condition and 
		/// returns a client id for the matching client
		/// </summary>
		private int GetClientIdFromRuleConditions( LookupRule lookupRule ) {
			// Both fields are fetched by internal name on every call, so each rule triggers these
			// lookups twice per migration.
			Field clientField = _fieldService.GetFieldByInternalName( "ExternalClientNumber" );
			Field companyField = _fieldService.GetFieldByInternalName( "CompanyOrganizationvalreZa3" );
			// The first condition on either field is used, whether it is active or not, and its
			// CheckValue is taken as the external client number.
			RuleCondition clientCondition = lookupRule.RuleConditions.FirstOrDefault( x => ( x.FieldId == companyField.Id || x.FieldId == clientField.Id ) );
			if ( clientCondition != null ) {
				var clientNumber = clientCondition.CheckValue;
				Client client = _clientService.GetByExternalNumber( clientNumber );
				if ( client != null ) {
					return client.Id;
				}
			}

			return Client.NonClientId;
		}

		private bool MigrateNamesInLookupRule( LookupRule lookupRule, Learning.Domain.Entities.Profiles.Profile currentProfile ) {
			// The old names are kept only to decide whether the rule must be saved.
			var oldFullNameForDisplay = lookupRule.FullNameForDisplay;
			var oldFullNameForSearch  = lookupRule.FullNameForSearch;

			// The display name is read back from the rule after this call and also copied into
			// Name.
			_lookupRuleService.UpdateLookupRuleDisplayNames( lookupRule, currentProfile.Id );
			var name = lookupRule.FullNameForDisplay;
			lookupRule.Name             = name;
			lookupRule.FullNameForDisplay = name;
			lookupRule.FullNameForSearch  = _lookupRuleService.GetLookupRuleSearchName( lookupRule, currentProfile.Id );

			// Only the display and search names are compared, so a change to Name alone does not
			// count as a change.
			var updated = oldFullNameForDisplay != lookupRule.FullNameForDisplay || oldFullNameForSearch != lookupRule.FullNameForSearch;
			return updated;
		}
	}
}
