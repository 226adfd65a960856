/*
 * Validates an invoice XML document in two stages that share one ValidationResult. The schema
 * check runs first, and the Schematron check runs only if the schema check passes.
 */
using valreza.CaptureThis.Common.Enums;
using System;
using System.Xml;


namespace valreza.ElectronicDataInterchange.Validation
{
    public class ElectronicDataInterchangeValidator : IElectronicDataInterchangeValidator
    {
        private ValidationResult _validationResult = new ValidationResult();


        public ValidationResult Validate(XmlDocument xmlDocument, Uri xmlFileUri, FileTypeVersion fileTypeVersion)
        {
            // A fresh result on each call keeps the findings of an earlier document out of this
            // one.
            _validationResult = new ValidationResult();

            ISchemaValidator schemaValidator = new SchemaValidator(_validationResult);
            _validationResult = schemaValidator.ValidateSchema(xmlDocument, fileTypeVersion);

            // When the schema check fails, the Schematron stage is skipped, and the returned
            // result holds only the schema findings.
            if (_validationResult.SchemaIsValid)
            {
                ISchematronValidator schematronValidator = new SchematronValidator(_validationResult);
                // xmlFileUri is used only in this stage, so the schema stage needs the document
                // alone.
                _validationResult = schematronValidator.ValidateSchematron(xmlDocument, xmlFileUri, fileTypeVersion);
            }

            return _validationResult;
        }
    }
}
