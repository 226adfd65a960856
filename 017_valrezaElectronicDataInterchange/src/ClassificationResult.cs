/*
 * Pairs a FileType with a FileTypeVersion in one mutable result, both set by the constructor and
 * changeable later through setters.
 */
using valreza.CaptureThis.Common.Enums;

namespace valreza.ElectronicDataInterchange
{
    public class ClassificationResult
    {
        public ClassificationResult(FileType fileType, FileTypeVersion fileTypeVersion)
        {
            FileType = fileType;
            FileTypeVersion = fileTypeVersion;
        }

        public FileType FileType { get; set; }
        public FileTypeVersion FileTypeVersion { get; set; }
    }
}
