/*
 * Records, as one flag per profile aspect, whether two profiles differ, and turns the set flags
 * into a German text listing them.
 */
using System;
using System.Text;

namespace valreza.CaptureThis.Common.Profiles {
    public class ProfileComparisonResult {
        public bool Equal { get; set; }
        public bool FingerprintConfigDiffers { get; set; }
        public bool NameDiffers { get; set; }
        public bool DisplayNameDiffers { get; set; }
        public bool LinkedFieldsDiffers { get; set; }
        public bool LinkedTableDiffers { get; set; }
        public bool QsConfigDiffers { get; set; }
        public bool LinkedDoctypesDiffers { get; set; }
        public bool SupplierConfigDiffers { get; set; }
        public bool WorkflowConfigDiffers { get; set; }
        public bool CustomSettingsChanged { get; set; }
        public bool PostProcessingChanged { get; set; }
        public bool CompletionDataTypeNameChanged { get; set; }
        public bool CommentDiffers { get; set; }

        /// <summary>
        /// Reads every public instance property by reflection, keeps those holding true and writes
        /// each as Name=True on its own line under a heading; if none is true a no-changes line
        /// follows instead. Equal is itself a bool property, so when it is true it is listed too
        /// and the no-changes line is not added.
        /// </summary>
        public string GetDifferenceText() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Geändert:");
            bool changes = false;
            Type type = GetType();
            var props = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var propertyInfo in props) {
                var changedVal = propertyInfo.GetValue(this, null) as bool?;
                if (changedVal == true) {
                    changes = true;
                    sb.AppendFormat("{0}={1}", propertyInfo.Name, changedVal);
                    sb.AppendLine();
                }
            }

            if (!changes) {
                sb.AppendLine("Keine Änderungen durchgeführt");
            }
            return sb.ToString();
        }
    }
}
