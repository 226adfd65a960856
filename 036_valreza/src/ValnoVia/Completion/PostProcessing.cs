/*
 * Runs after recognition to enrich a document in two steps. First it parses the invoice line items
 * for article numbers, and this happens for every document. Then it walks the pages of the
 * document container, which must be a DocumentContainer. For each page whose sub-doctype field has
 * non-empty text, it looks that name up as a doctype. For every doctype found it adds a final
 * "Dokumenttyp" result naming it, marked valid and sourced from sender training. Doctype and field
 * services are resolved from the shared Ninject kernel, and only when there are pages to inspect.
 */
using System;
using System.Linq;

using valreza.CaptureThis.Common.Assemblies;
using valreza.ValnoVia;
using valreza.Learning.Domain.ValueObjects.Recognition;

using valreza.ValnoVia.Erkennung;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Workflow.Core;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.ValnoVia.Completion
{
    [Programmability("Dokumenttyp richtig setzen")]
    public class PostProcessing : IPostProcessing
    {
        public void Process(RecognitionDocument document, Profile profile)
        {
            // The as-cast yields null for any other container type; the null check below then
            // skips the doctype step, but the line-item parsing still runs.
            DocumentContainer docCont = document.DocumentContainer as DocumentContainer;

            // Article numbers are parsed before doctypes are set, so the line-item table is
            // updated even when no sub-doctype is found.
            ParseForArticleNumberInLineItemText parseService = new ParseForArticleNumberInLineItemText();
            parseService.Parse(document, document.OcrResults);


            if (null != docCont && null != docCont.PageCollection)
            {
                IDoctypeService doctypeService = Kernel.Instance.Get<IDoctypeService>();
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();

                foreach (var page in docCont.PageCollection)
                {
                    if (null != page.Value)
                        if (null != page.Value.FieldCollection && page.Value.FieldCollection.ContainsKey(Constants.Sub_Doctype_Fieldname))
                        {
                            // Only the first recognized value of the sub-doctype field on this
                            // page is used; any further values are ignored.
                            string subDoctypeName = page.Value.FieldCollection[Constants.Sub_Doctype_Fieldname].FirstOrDefault().Text;

                            if (!string.IsNullOrEmpty(subDoctypeName))
                            {
                                // A name with no matching doctype produces no result for this
                                // page, so unknown sub-doctype names are silently skipped.
                                Doctype newDoctype = doctypeService.GetDoctypeByName(subDoctypeName);
                                if (null != newDoctype)
                                {
                                    // The doctype field is looked up by the doctype's id, and its
                                    // id and name are copied into the result so it is attached to
                                    // the correct field.
                                    Field f = fieldService.GetDoctypeField(newDoctype.Id);

                                    RecognitionResult result = new RecognitionResult();
                                    // The page is always 1, whichever page the sub-doctype was
                                    // read from.
                                    result.Page = 1;
                                    result.Text = newDoctype.Name;
                                    result.FieldId = f.Id;
                                    result.FieldName = f.Name;
                                    result.RecognitionType = RecognitionType.Standard;
                                    result.RecognitionSource = RecognitionSource.SenderTraining;
                                    result.Valid = true;
                                    result.ValidBeforeMerge = true;
                                    result.Exported = false;
                                    result.OriginalText = newDoctype.Name;
                                    result.RecognitionDate = DateTime.Now;
                                    result.ValidAfterMerge = true;
                                    // This runs once per matching page, so a document with
                                    // sub-doctypes on three pages makes three AddFinalResult calls
                                    // under "Dokumenttyp", in page order.
                                    document.AddFinalResult("Dokumenttyp", result);
                                }
                            }
                        }

                }
            }
        }
    }
}
