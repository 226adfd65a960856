/*
 * Holds the source and target file names, resolution and size for one conversion. Whenever a name
 * is set, its document type is taken from the name's ending through GetDocumentType.
 */
namespace valreza.Imaging.Common
{
    public class ConversionSettings
    {
        int _dpiX;
        int _dpiY;

        string _sourceFileName;
        string[] _sourceFileNames;
        DocumentType _sourceType;

        string _targetFileName;
        DocumentType _targetType;

        public string SourceFileName
        {
            get { return _sourceFileName; }
            set 
            { 
                _sourceFileName = value;
                _sourceType = _sourceFileName.GetDocumentType();
            }
        }

        public string[] SourceFileNames
        {
            get { return _sourceFileNames; }
            set 
            { 
                _sourceFileNames = value;
                // Only the first name sets the source type, and a null or empty array throws here.
                // Between this setter and SourceFileName, whichever is called later decides the
                // type.
                _sourceType = _sourceFileNames[0].GetDocumentType();
            }
        }

        public string TargetFileName
        {
            get { return _targetFileName; }
            set 
            { 
                _targetFileName = value;
                _targetType = _targetFileName.GetDocumentType();
            }
        }

        public DocumentType SourceType 
        {
            get 
            { 
                // An Unknown type is worked out again from SourceFileName on every read. So if
                // SourceFileNames gave Unknown, the result is whatever the single name gives.
                if( _sourceType == DocumentType.Unknown) _sourceType = SourceFileName.GetDocumentType();
                return _sourceType; 
            }
        }

        public DocumentType TargetType 
        {
            get 
            { 
                if (_targetType == DocumentType.Unknown) _targetType = TargetFileName.GetDocumentType();
                return _targetType; 
            }
        }

        public int Dpi
        {
            get { return _dpiX; }
            // Dpi sets both axes but reads only X: after Dpi = 300 and then DpiY = 150, Dpi still
            // returns 300.
            set { _dpiX = value; _dpiY = value; }
        }

        public int DpiX
        {
            get { return _dpiX; }
            set { _dpiX = value; }
        }

        public int DpiY
        {
            get { return _dpiY; }
            set { _dpiY = value; }
        }

        public int SizeX { get; set; }
        public int SizeY { get; set; }
    }
}
