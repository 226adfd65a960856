/*
 * Writes fixed field values supplied by a data connection for the recognized supplier. Process
 * resolves the connection once from ConnectionIdentifier and requires it to be a
 * TopSupplierDataValidation. It then looks up validations by the SupplierRefId text, and for each
 * named entry creates or overwrites the matching result and marks it Safe.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Core.DataConnection;
using valreza.Data.MasterData;
using valreza.Data.ScriptDB;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    public class FillFixedFields: PostScriptActionBase
    {
        private Guid connectionIdentifier = Guid.Empty;

        [SerializeToScript(null)]
        [ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
        public Guid ConnectionIdentifier
        {
            get
            {
                return connectionIdentifier;
            }

            set
            {
                connectionIdentifier = value;
            }
        }

        /// <summary>
        /// Set after the first lookup whether or not a connection was found, so a missing
        /// connection is not looked up again for this instance.
        /// </summary>
        private bool initializedDatacCon = false;
        private IScriptDataConnection dataCon;
        private IEnumerable<ValidationData> validations;

        private void InitializeDataCon()
        {
            if (initializedDatacCon == false)
            {
                dataCon = GetDataConnection(connectionIdentifier);

                initializedDatacCon = true;
            }
        }

        public override string ToString()
        {
            return "Fills the fixed fields";
        }

        public override void Process()
        {
            if (_results != null)
            {
                InitializeDataCon();

                // Any other connection type, or no connection, ends processing without changes.
                if (dataCon == null || dataCon as TopSupplierDataValidation == null)
                    return;

                RecognitionResult supRefId = _results.GetResult("SupplierRefId");

                if (supRefId == null)
                    return;

                // The supplier reference text is the lookup key; entries with an empty field name
                // are skipped below.
                var validations = dataCon.GetValidation(supRefId.Text, 2);

                if(validations != null)
                {
                    foreach (var validation in validations)
                    {
                        if (!string.IsNullOrEmpty(validation.FieldName))
                        {
                            var result = _results.GetResult(validation.FieldName);

                            if (result == null)
                            {
                                // A missing field is created with the validation value and this
                                // action's Identifier. An existing one has its text replaced, so
                                // the data source value wins over the recognized one.
                                result = _results.CreateRecognitionResult(validation.Value, validation.FieldName, RecognitionType.None, null, 1, Identifier);
                                _results.Fields.Add(result.ItemName, result);
                                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.RuleApi);
                            }
                            else
                            {
                                result.Text = validation.Value;
                                result.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.RuleApi);
                            }
                        }
                    }
                }
            }
        }
    }
}
