using System;
using System.Globalization;

using JetBrains.Annotations;

namespace valreza.Translation.Domain;

/// <summary>
/// Provides a container for a piece of text translation.
/// </summary>
public class TranslationTextContainer : IComparable<TranslationTextContainer>
{
    #region Attributes

    private int _lcid;
    private string _twoLetterIsoCode;
    private string _deutsch;
    private string _textKeyWithLcid;
    private string _textKey;

    #endregion


    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TranslationTextContainer" /> class.
    /// </summary>
    public TranslationTextContainer()
        : this(1031)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TranslationTextContainer" /> class.
    /// </summary>
    /// <param name="lcid">The language code id as specified by <see cref="LCID" />.</param>
    /// <see cref="LCID" />
    public TranslationTextContainer(int lcid)
        : this(lcid, "N/A")
    {
    }

    public TranslationTextContainer(int lcid, [NotNull] string text)
    {
        LCID = lcid;
        Text = text;
    }

    public TranslationTextContainer(int lcid, [NotNull] string text, string key)
    {
        LCID = lcid;
        Text = text;
        TextKey = key;
    }

    #endregion


    #region Accessors

    /// <summary>
    /// Gets or sets the index of this translation text container.
    /// </summary>
    public string Index { get; set; }

    /// <summary>
    /// Gets or sets the LCID of this language.
    /// </summary>
    public int LCID
    {
        get => _lcid;
        set
        {
            // Only a changed value does any work, so setting the current LCID again leaves the
            // cached key and ISO code as they are.
            if (_lcid != value)
            {
                _lcid = value;
                // Zero or negative values skip the culture lookup, so TWOLetterISOCode keeps
                // whatever it held before.
                if (_lcid > 0)
                {
                    var ci = new CultureInfo(_lcid);
                    TWOLetterISOCode = ci.TwoLetterISOLanguageName.ToUpper();
                }

                // Clears the cached combined key so TextKeyWithLCID is rebuilt from the new LCID.
                _textKeyWithLcid = null;
            }
        }
    }

    /// <summary>
    /// Gets or sets the two letter iso code of this language as in ISO 639-1.
    /// </summary>
    public string TWOLetterISOCode
    {
        get => _twoLetterIsoCode;
        set => _twoLetterIsoCode = value;
    }

    /// <summary>
    /// Gets or sets the text of this translation text container.
    /// </summary>
    [NotNull]
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets the key of this translation text container.
    /// </summary>
    public string TextKey
    {
        get => _textKey;
        set
        {
            _textKey = value;
            // Clears the cached combined key so it picks up the new key.
            _textKeyWithLcid = null;
        }
    }

    internal string TextKeyWithLCID
    {
        get
        {
            // The combined key is built lazily and cached until TextKey or LCID changes; for
            // example, key "Save" with LCID 1031 gives "Save1031".
            if (string.IsNullOrWhiteSpace(_textKeyWithLcid))
            {
                _textKeyWithLcid = TextKey + LCID;
            }

            return _textKeyWithLcid;
        }
    }

    public string Deutsch
    {
        get => _deutsch;
        set => _deutsch = value;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Compares this <see cref="TranslationTextContainer" /> to another. First, it is compared on the <see cref="TextKey" />-level,
    /// then, on the <see cref="LCID" />-level.
    /// </summary>
    /// <param name="other">The other <see cref="TranslationTextContainer" />.</param>
    /// <returns>The result of this comparison.</returns>
    /// <exception cref="ArgumentNullException">Thrown if parameter <c>other</c> is <c>null</c>.</exception>
    public int CompareTo(TranslationTextContainer other)
    {
        if (other == null)
        {
            throw new ArgumentNullException(nameof(other));
        }

        // first, compare by keys
        var result = string.Compare(TextKey, other.TextKey);

        // if the keys are the same, compare by LCID
        if (result == 0)
        {
            result = LCID.CompareTo(other.LCID);
        }

        return result;
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return string.Format("LCID: {0}, Language: {1}, Text: {2}", LCID, TWOLetterISOCode, Text);
    }

    /// <summary>
    /// The equals.
    /// </summary>
    /// <param name="other">
    /// The other.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public bool Equals(TranslationTextContainer other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Only TextKey and LCID take part, so containers that differ only in Text or Deutsch are
        // equal.
        return Equals(other.TextKey, TextKey) && other._lcid == _lcid;
    }

    /// <summary>
    /// The equals.
    /// </summary>
    /// <param name="obj">
    /// The obj.
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>.
    /// </returns>
    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // The type must match exactly, so a derived type is never equal to this type.
        if (obj.GetType() != typeof(TranslationTextContainer))
        {
            return false;
        }

        return Equals((TranslationTextContainer)obj);
    }

    /// <summary>
    /// The get hash code.
    /// </summary>
    /// <returns>
    /// The <see cref="int"/>.
    /// </returns>
    public override int GetHashCode()
    {
        unchecked
        {
            // This uses the same fields as Equals; a null key hashes as 0, giving 1031 for LCID
            // 1031. Changing TextKey or LCID while stored in a hashed collection makes the entry
            // hard to find.
            return (TextKey != null ? TextKey.GetHashCode() : 0) * 397 ^ _lcid;
        }
    }

    #endregion
}
