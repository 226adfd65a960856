/*
 * Three viewer file kinds, numbered 0 to 2 implicitly; the later names alias them.
 */
namespace valreza.AF.Common.ImageViewer
{
    public enum ViewerFileType
    {
        HumanReadableFile,
        GeneratedHumandReadableFile,
        EdiFile,
        SinglePage = HumanReadableFile,
        TextRepresentation = GeneratedHumandReadableFile,
        Xml = EdiFile
    }
}
