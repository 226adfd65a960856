/*
 * Carries one value-list lookup result: text, internal value, recognition source and target field,
 * plus two flags, false by default, saying where the value should be written.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.ValueLists
{
	public class SetFieldByValueListResult : ISetFieldByValueListResult
	{
		public string Text { get; set; }
		
		public object Internalvalue { get; set; }
		
		public RecognitionSource RecognitionSource { get; set; }

		public bool WriteDataToControl { get; set; } = false;
		
		public bool WriteDataToDocumentContainer { get; set; } = false;

		public Field TargetField { get; set; }
	}
}
