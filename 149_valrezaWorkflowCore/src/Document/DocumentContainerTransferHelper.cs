using System;
using valreza.CaptureThis.Common.Enums;

namespace valreza.Workflow.Core.Document
{
   /// <summary>
   /// Removes document data that is not marked as itemized member before a container is transferred
   /// </summary>
   public class DocumentContainerTransferHelper
   {
      /// <summary>
      /// Changes the container in place. A null container, a missing header or an empty document id
      /// leaves everything untouched, including the events.
      /// </summary>
      public static void PrepareDocumentContainer(DocumentContainer containerIn)
      {
         if (containerIn != null && containerIn.Header != null)
         {
            if (!containerIn.Header.DocumentIdIsEmpty)
            {
               // Data of a kind is kept only when all bits of its flag are set in this mask. A
               // mask of zero strips every kind listed below from every file.
               var memberData = containerIn.Header.ItemizedMemberList;

               // remove original/original images from DocumentFiles if they are not marked as ItemizedMember
               if (RelevantDocumentData.OriginalDocumentBytes != (memberData & RelevantDocumentData.OriginalDocumentBytes))
               {
                  // The file entries stay in DocumentFiles; only the content of the original types
                  // is cleared.
                  foreach (var documentFile in containerIn.DocumentFiles)
                  {
                     switch (documentFile.GetFileType())
                     {
                        case FileType.Original:
                        case FileType.OriginalPrimaryPage:
                        case FileType.OriginalPrimaryVirtualPage:
                           documentFile.FileContent = null;
                           break;
                     }
                  }
               }
               // remove correction template document from DocumentFiles if they are not marked as ItemizedMember
               if (RelevantDocumentData.CorrectionTemplateDocument != (memberData & RelevantDocumentData.CorrectionTemplateDocument))
               {
                  foreach (var documentFile in containerIn.DocumentFiles)
                  {
                     // Every XML file counts as a correction template here, so all XML content is
                     // cleared, whatever its file type.
                     if (documentFile.IsXml())
                     {
                        documentFile.FileContent = null;
                     }
                  }
               }
               // remove XChar documents/images from DocumentFiles if they are not marked as ItemizedMember
               if (RelevantDocumentData.XCharDocuments != (memberData & RelevantDocumentData.XCharDocuments))
               {
                  foreach (var documentFile in containerIn.DocumentFiles)
                  {
                     switch (documentFile.GetFileType())
                     {
                        case FileType.XCharDocument:
                        case FileType.XCharDocumentPage:
                        case FileType.XCharDocumentVirtualPage:
                           documentFile.FileContent = null;
                           break;
                     }
                  }
               }
               // remove page collections from DocumentFiles if they are not marked as ItemizedMember
               if (RelevantDocumentData.PageCollections != (memberData & RelevantDocumentData.PageCollections))
               {
                  foreach (var documentFile in containerIn.DocumentFiles)
                  {
                     // Every file ends up with an empty page collection, including files that had
                     // none before.
                     documentFile.PageCollection = new System.Collections.Generic.Dictionary<int, DocumentPage>(); // immer einen neuen anlegen, damit man den alten nicht verändert (ist nur ein Objekt, also existiert der alte noch)
                  }
               }
               // remove ocr files from DocumentFiles if they are not marked as ItemizedMember
               if (RelevantDocumentData.OcrXmlFiles != (memberData & RelevantDocumentData.OcrXmlFiles))
               {
                  foreach (var documentFile in containerIn.DocumentFiles)
                  {
                     // Only files that already had OCR data get an empty dictionary; null stays
                     // null.
                     if (documentFile.OcrXmlFiles != null)
                     {
                        documentFile.OcrXmlFiles = new System.Collections.Generic.Dictionary<AF.Common.PageOcr.OcrType, Byte[]>();
                     }
                  }
               }
               // remove multipage resultreader quick from DocumentFiles if they are not marked as ItemizedMember
               if (RelevantDocumentData.MultiPageResultReaderQuick != (memberData & RelevantDocumentData.MultiPageResultReaderQuick))
               {
                  foreach (var documentFile in containerIn.DocumentFiles)
                  {
                     if (documentFile.MultiPageResultReaderQuick != null)
                     {
                        documentFile.MultiPageResultReaderQuick = null;
                     }
                  }
               }

               containerIn.ClearEvents(); // Events müssen entfernt werden, da die Objekte die dahinter stehen nicht serialisierbar sind
            }
         }
      }
   }
}
