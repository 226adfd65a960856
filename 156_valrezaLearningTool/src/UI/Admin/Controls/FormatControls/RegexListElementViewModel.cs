using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.CI;
using valreza.Translation;
using valreza.Translation.Service;
using System;

namespace valreza.LearningTool.UI.Admin.Controls.FormatControls
{
  /// <summary>
  /// Wraps a RegexListElement for display, exposing its regex, source, hit count and an active flag
  /// shown as translated text. Changes made through the Regex setter or SetIsActive are written
  /// straight into the wrapped element and mark the view model dirty. IsDirtyChanged fires only
  /// when the dirty flag actually flips. Equality and hashing go to the wrapped element, so two
  /// view models over equal elements count as the same.
  /// </summary>
  public class RegexListElementViewModel : IEquatable<RegexListElementViewModel>
  {
    private bool _isDirty = false;

    private string _activ;
    private string _inactiv;

    public event EventHandler IsDirtyChanged;

    public RegexListElementViewModel(RegexListElement regexListElement, ITranslationService translationService)
    {
      RegexListElement = regexListElement;
      // Both labels are translated once here, and IsActive later only picks one of them.
      _activ = translationService.Translate(TranslationKeys.Aktiv);
      _inactiv = translationService.Translate(TranslationKeys.RuleStatus_Deaktiviert);
    }
    public RegexListElement RegexListElement { get; }
    public bool IsDirty
    {
      get
      {
        return _isDirty;
      }
      set
      {
        // Further edits while already dirty raise no more events, and setting the flag to false
        // raises one event again.
        if (_isDirty != value)
        {
          _isDirty = value;
          IsDirtyChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }
    public bool IsChoosen { get; set; }
    /// <summary>
    /// A null regex gives a null Format.
    /// </summary>
    public string Format => RegexListElement.Regex?.ToStringForRegexList();
    public string Regex
    {
      get => RegexListElement.Regex;
      set
      {
        // Assigning the same text changes nothing and leaves the dirty flag as it is.
        if (RegexListElement.Regex != value)
        {
          RegexListElement.Regex = value;
          IsDirty = true;
        }
      }
    }
    public RegexListElementSource Source => RegexListElement.Source;
    /// <summary>
    /// This returns text, not a bool. Read the real flag through RegexListElement.IsActive.
    /// </summary>
    public string IsActive => RegexListElement.IsActive ? _activ : _inactiv;
    public int ImportHitCount => RegexListElement.ImportHitCount;
    public void SetIsActive(bool value)
    {
      if (RegexListElement.IsActive != value)
      {
        RegexListElement.IsActive = value;
        IsDirty = true;
      }
    }

    public bool Equals(RegexListElementViewModel other)
    {
      if (other != null)
      {
        // The comparison ignores IsDirty and IsChoosen, so view models with different UI state can
        // still be equal.
        return RegexListElement.Equals(other.RegexListElement);
      }
      else
      {
        return false;
      }
    }
    public override bool Equals(object obj)
    {
      return Equals(obj as RegexListElementViewModel);
    }
    public override int GetHashCode()
    {
      return RegexListElement.GetHashCode();
    }
  }
}
