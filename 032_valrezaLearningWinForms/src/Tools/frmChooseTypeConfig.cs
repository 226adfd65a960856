/*
 * Holds the settings for a type-choosing dialog: the base type, the assemblies to search, the
 * available types, the selected type names, and whether single selection and sorting apply. The
 * parameterless constructor leaves Type and Assemblies null, while the full constructor requires a
 * type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using valreza.CaptureThis.Common.Assemblies;

namespace valreza.Learning.WinForms.Tools {
	/// <summary>
	/// Difference to avdChooseColumnsConfig!
	/// Name is unique, because it is in the same project. 
	/// </summary>
	public class frmChooseTypeConfig {
		public List<ProgrammabilityType> ProgrammabilityTypes { get; set; } = new List<ProgrammabilityType>();
		public List<string> SelectedTypeNames { get; set; } = new List<string>();
		public bool AllowSort { get; set; } = true;

		public frmChooseTypeConfig() {
		}

		public frmChooseTypeConfig(bool singleSelectionMode, Type type, List<Assembly> assemblies, bool allowSort) : this() {
			this.SingleSelectionMode = singleSelectionMode;
			// A null type throws here, before Assemblies and AllowSort are assigned.
			this.Type = type ?? throw new ArgumentNullException(nameof(type));
			this.Assemblies = assemblies;
			this.AllowSort = allowSort;
		}

		public bool SingleSelectionMode { get; set; }
		public Type Type { get; set; }
		public List<Assembly> Assemblies { get; set; }
	}
}
