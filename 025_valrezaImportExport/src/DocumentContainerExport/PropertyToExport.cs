/*
 * Bit flags selecting which properties an export writes. Members combine with |.
 */
using System;

namespace valreza.ImportExport.DocumentContainerExport
{
	[Flags]
	public enum PropertyToExport
	{
		None = 0,
		ProfileName = 1,
		/// <summary>
		/// No member has the value 2, so DocumentId follows ProfileName at 4.
		/// </summary>
		DocumentId = 4,
		FieldName = 8,
		ValidityState = 16,
		TableName = 32,
		/// <summary>
		/// All is -1 with every bit set, so it contains each flag.
		/// </summary>
		All = -1,
		DocumentFileName = 64,
		PathToImage = 128,
		Region = 256,
		Page = 512,
		InternalFieldName = 1024,
		Classification = 2048,
		DisplayName = 4096,
		CompleteOCRText = 8192,
		OCRWords = 16384,
		TemplateFileName = 32768,
		Barcode = 65536,
		DataMatrix = 131072,
		RegistrationCode = 262144
	}
}
