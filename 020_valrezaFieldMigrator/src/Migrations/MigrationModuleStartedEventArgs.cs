/*
 * Event arguments carrying a module position, the module total and a log text.
 */
using System;

namespace valreza.FieldMigrator.Migrations {

	public class MigrationModuleStartedEventArgs : EventArgs {
		public int CurrentModule { get; set; }
		public int TotalModules { get; set; }
		public string Log { get; set; }
	}
}
