/*
 * Pairs a RecognitionSource with a display name, so the source can be shown in UI lists while
 * equality and hashing depend only on the source. Outside Visual Studio, the name is resolved once
 * in the constructor through RecognitionSourceExtension.GetDisplayName. Inside Visual Studio that
 * lookup is skipped, DisplayName stays null, and ToString yields an empty string.
 */
using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Recognition
{
    public class RecognitionSourceDisplayText
    {
        private string _displayName;

        private readonly RecognitionSource _recognitionSource;

        public RecognitionSourceDisplayText(RecognitionSource recognitionSource)
        {
            _recognitionSource = recognitionSource;
            // Performance Entwicklung
            if (!DebugTools.IsVisualStudio)
            {
                SetDisplayName(recognitionSource);
            }
        }

        private void SetDisplayName(RecognitionSource recognitionSource)
        {
            var text = RecognitionSourceExtension.GetDisplayName(recognitionSource);
            _displayName = text;
        }

        public string DisplayName { get { return _displayName; } }
        public RecognitionSource RecognitionSource { get { return _recognitionSource; } }

        public override string ToString()
        {
            return string.Format("{0}", _displayName);
        }

        public bool Equals(RecognitionSourceDisplayText other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(other._recognitionSource, _recognitionSource);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type, so an instance of a derived class never compares equal to
            // this one.
            if (obj.GetType() != typeof(RecognitionSourceDisplayText)) return false;
            return Equals((RecognitionSourceDisplayText)obj);
        }

        public override int GetHashCode()
        {
            return _recognitionSource.GetHashCode();
        }
    }
}
