/*
 * Shows the type-choosing dialog modally and returns the chosen full type names. The single-value
 * overload wraps its value in a list, forces single selection and returns the first result. The
 * list overload searches only the assembly containing StandardExportV1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.LearningTool;

namespace valreza.Learning.WinForms.Tools {
	public class frmChooseTypeFactory {
		public string ShowChooseType(string selectedValue, Type type, string titleText = null) {
			if (type == null) throw new ArgumentNullException(nameof(type));

			List<string> selectedValues = new List<string>();
			if (!string.IsNullOrWhiteSpace(selectedValue)) selectedValues.Add(selectedValue);
			// For example, "X" becomes ["X"], and a blank value becomes an empty list; if the
			// result is empty, this returns null.
			return ShowChooseType(selectedValues, type, true, titleText).FirstOrDefault();
		}

		public List<string> ShowChooseType(List<string> selectedValues, Type type, bool singleMode = false, string titleText = null) {
			if (type == null) throw new ArgumentNullException(nameof(type));

			var assemblies = new List<System.Reflection.Assembly>();
			assemblies.Add(typeof(StandardExportV1).Assembly);

			using (var frm = new frmChooseType()) {
				if (!string.IsNullOrWhiteSpace(titleText)) {
					frm.Text = titleText;
				}

				frm.SingleSelectionMode = singleMode;

				frm.Initialize(selectedValues, type, assemblies);
				if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					// On any result other than OK, the caller's own list object is returned
					// unchanged.
					selectedValues = frm.SelectedFullTypeNames;
				}
			}
			return selectedValues;
		}
	}
}
