/*
 * Processes one XML container file; the recognition document and the list of human-readable files
 * are passed by ref, so the call may replace either one.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core.Document;

namespace valreza.Recognition.XmlRecognition
{
	public interface IXmlRecognitionManager
	{
		void ProcessXmlFile(RecognitionContainer recognitionContainer, DocumentContainerFile documentContainerFile, ref RecognitionDocument recognitionDocument, ref List<DocumentContainerFile> humanReadableRepresentationDocumentContainerFiles);
	}
}
