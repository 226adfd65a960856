namespace valreza.Installer.Helper.ConfigReplace;

/// <summary>
/// One search pattern and its replacement; ExpectedReplaces is the count shown in the log.
/// </summary>
public class ReplacePairDataType
{
    public string Key { get; }
    public string Value { get; }
    public bool IgnoreCase { get; }
    public bool DoEscapeKey { get; }
    public int ExpectedReplaces { get; }
    public bool DoEscapeValue { get; }

    public ReplacePairDataType(string key, string value, bool ignoreCase, bool doEscapeKey, int expectedReplaces, bool doEscapeValue)
    {
        Key = key;
        Value = value;
        IgnoreCase = ignoreCase;
        DoEscapeKey = doEscapeKey;
        ExpectedReplaces = expectedReplaces;
        DoEscapeValue = doEscapeValue;
    }
}
