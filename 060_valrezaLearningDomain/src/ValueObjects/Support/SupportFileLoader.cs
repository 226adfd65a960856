/*
 * Turns a support file on disk into SupportData by reading all its bytes and handing them to
 * ToObjectFromZipByteArray.
 */
using System.IO;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.ValueObjects.Support
{
	public static class SupportFileLoader
	{
		public static SupportData GetSupportDataFromSupportFile(string importFileName)
        {
            if (!File.Exists(importFileName)) throw new FileNotFoundException($"Datei {importFileName} existiert nicht");
            var byteArray = File.ReadAllBytes(importFileName);
            var supportData = byteArray.ToObjectFromZipByteArray<SupportData>();
            // A null result becomes an OperationCanceledException that names the file, so callers
            // never receive null.
            if (supportData == null)
            {
                throw new System.OperationCanceledException($"Die Support-Datei {importFileName} konnte nicht entpackt werden.");
            }
            return supportData;
        }
	}
}
