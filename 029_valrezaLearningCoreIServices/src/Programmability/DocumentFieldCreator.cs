/*
 * Builds or fills a DocumentField with the identity of a Field. The name overload resolves the
 * Field through the IFieldService held by the Ninject kernel and passes it to the Field overload.
 * That overload copies the internal name, name, id and doctype id onto the target.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Learning.Core.IServices.Programmability;

public class DocumentFieldCreator
{
    public DocumentField Create(string fieldNameOrInternalFieldName, DocumentField documentField = null)
    {
        // Without a target a new field is made with RecognitionSource.Validation; a passed field
        // is filled in place and the same instance is returned.
        if (documentField == null)
        {
            documentField = CreateDocumentField();
        }

        var serv = Kernel.Instance.Get<IFieldService>();
        var field = serv.GetFieldByInternalName(fieldNameOrInternalFieldName);
        // Internal name is tried first, then GetField; when neither finds a Field, the result
        // carries no field identity.
        if (field == null)
        {
            field = serv.GetField(fieldNameOrInternalFieldName);
        }
        else
        {
            documentField.FieldName = fieldNameOrInternalFieldName;
        }

        return Create(field, documentField);
    }

    public DocumentField Create(Field field, DocumentField documentField = null)
    {
        if (documentField == null)
        {
            documentField = CreateDocumentField();
        }

        if (field != null)
        {
            documentField.InternalNameOfField = field.InternalName;
            documentField.FieldName = field.Name;
            documentField.FieldId = field.Id;
            documentField.DoctypeId = field.DoctypeId;
        }

        return documentField;
    }

    private static DocumentField CreateDocumentField()
    {
        return new DocumentField
        {
            RecognitionSource = RecognitionSource.Validation
        };
    }
}
