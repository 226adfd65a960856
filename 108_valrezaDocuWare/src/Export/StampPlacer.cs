/*
 * Adds a DocuWare stamp with one text value to an uploaded document through an extension method on
 * Document. It builds an annotation placement with one section holding one stamp, loads the
 * document again through its self link and posts the placement to its annotation relation. The
 * annotations the server returns are handed back to the caller.
 */
using System;
using System.Collections.Generic;
using DocuWare.Platform.ServerClient;

namespace valreza.DocuWare.Export
{
    public static class StampPlacer
    {
        public static DocumentAnnotations PlaceStampOnDocument(this Document document, int sectionNumber, int page, int layer, string stampId, string content)
        {
            var documentAnnotationsPlacement = (DocumentAnnotationsPlacement)null;
            try
            {
                documentAnnotationsPlacement = new DocumentAnnotationsPlacement
                {
                    Annotations = new List<SectionAnnotationsPlacement>
                    {
                        new SectionAnnotationsPlacement
                        {
                            AnnotationsPlacement = new AnnotationsPlacement
                            {
                                Items = new List<object>
                                {
                                    GetStampPlacement(layer, stampId, content)
                                }
                            }
                        }
                    }
                };
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            // The post goes through the freshly loaded document; the passed-in instance is used
            // only to reach its self link.
            document = document.GetDocumentFromSelfRelation();
            var documentAnnotations = document.PostToAnnotationRelationForDocumentAnnotations(documentAnnotationsPlacement);

            return documentAnnotations;
        }

        /// <summary>
        /// stampId picks the stamp and layer its annotation layer; the content is sent as a
        /// string-typed value of one form field with the fixed name below.
        /// </summary>
        private static StampPlacement GetStampPlacement(int layer, string stampId, string barcode)
        {
            var stampPlacement = new StampPlacement
            {
                StampId = stampId,

                Layer = layer
            };

            var field =  new List<FormFieldValue>();

            var value = new FormFieldValue()
            {
                Name = "<#1>",
                TypedValue = new DocumentIndexFieldValue()
                {
                    ItemElementName = ItemChoiceType.String,
                    Item = barcode
                }
            };

            field.Add(value);

            stampPlacement.Field = field;

            return stampPlacement;
        }
    }
}
