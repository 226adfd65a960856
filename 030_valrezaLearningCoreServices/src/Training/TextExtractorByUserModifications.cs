/*
 * Learns how to cut a user-corrected value out of OCR text and applies that to new OCR text.
 * SetTextExtractProperties finds the corrected text inside the original. When possible, it stores
 * the single characters just before and after it as start and stop markers; otherwise it falls
 * back to a start position and a length. ResetTextExtractProperties marks the "nothing learned"
 * state (-1 and null), MustExtract tests for anything learned, and ExtractText applies the stored
 * properties. When they give no usable range, ExtractText returns the whole text.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Training;

namespace valreza.Learning.Core.Services.Training
{
  public class TextExtractorByUserModifications : ITextExtractor
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof (TextExtractorByUserModifications));

    private static readonly char[] AllowedMarkersForTextBorder = {'/', ':', '.', ',', ';', '\\', '|', '-', '_', '*', '=', '#', '@', '€', ' '};

    public void SetTextExtractProperties(ITextExtractProperties properties, FieldElementData fieldElementData)
    {
      if (fieldElementData == null) throw new ArgumentNullException("fieldElementData");

      // A null ValueItem leaves the properties untouched; they are not even reset.
      if (fieldElementData.ValueItem != null)
      {
        var originalText = fieldElementData.ValueItem.Text;
        var modifiedText = fieldElementData.ValueItem.ModifiedText;

        SetTextExtractProperties(properties, originalText, modifiedText);
      }
    }

    public void SetTextExtractProperties(ITextExtractProperties properties, string originalText, string modifiedText)
    {
      if (properties == null) throw new ArgumentNullException("properties");

      // Resetting first means every early return below leaves the "nothing learned" state.
      ResetTextExtractProperties(properties);

      if (originalText != null && !Equals(originalText, modifiedText) && !string.IsNullOrWhiteSpace(modifiedText))
      {
        // Uses the first ordinal occurrence of the corrected text.
        var index = originalText.IndexOf(modifiedText, StringComparison.Ordinal);
        if (index == -1)
        {
          //Wenn man den Text im Ocr nicht findet dann bleiben alle Properties reseted
          return;
        }

        var textBeforeText = originalText.Substring(0, index);
        var textAfterModifiedText = originalText.Substring(index + modifiedText.Length);

        // The candidate is the character right before the match. It is kept only if
        // IsMarkerAValidSign accepts it, and the same applies to the stop marker with the
        // character right after.
        properties.MarkerToStartReading = textBeforeText.LastOrDefault().ToString() ?? "";
        if (!IsMarkerAValidSign(originalText, properties.MarkerToStartReading, modifiedText)) properties.MarkerToStartReading = null;

        properties.MarkerToStopReading = textAfterModifiedText.FirstOrDefault().ToString() ?? "";
        if (!IsMarkerAValidSign(originalText, properties.MarkerToStopReading, modifiedText)) properties.MarkerToStopReading = null;

        // Example: original "Nr:12345/A" and modified "12345" give index 3, start marker ":" and
        // stop marker "/", so no positions are stored. Positions are used only on a side where
        // text exists but no valid marker was found.
        if(!string.IsNullOrEmpty(textBeforeText) && string.IsNullOrWhiteSpace(properties.MarkerToStartReading))
        {
          properties.StartpositionToReadText = index;
        }

        if (!string.IsNullOrEmpty(textAfterModifiedText) && string.IsNullOrWhiteSpace(properties.MarkerToStopReading))
        {          
          properties.TextLengthToRead = modifiedText.Length;
        }

        // Covers a match at index 0, such as "12345 EUR" with "12345". The space after it is no
        // valid stop marker, so the length is 5, and this sets the start position to 0.
        if (properties.TextLengthToRead > 0 && properties.StartpositionToReadText < 0 && string.IsNullOrWhiteSpace(properties.MarkerToStartReading) && string.IsNullOrWhiteSpace(properties.MarkerToStopReading))
        {
          properties.StartpositionToReadText = index;
        }
      }
    }

    /// <summary>
    /// Kontrolliert ob ein kleiner Text bzw. Buchstabe gefunden wird und das dieser Buchstabe oder Text im Originaltext nur ein einziges mal vorkommt, damit wird es genau erkannt
    /// Sonderfall: Bei der Rechnungsmessage kann vor dem ersten notwendigem Text ein 'x' stehen und am Ende ebenfalls ein einziges 'x' - nur im filetext ist es etwas ungünstig positioniert
    /// </summary>
    private bool IsMarkerAValidSign(string fullText, string possibleMarker, string modifiedText)
    {
      // A marker is rejected if it is absent, occurs more than once, occurs inside the corrected
      // text, is blank, or contains a character outside AllowedMarkersForTextBorder.
      var foundAt = fullText.IndexOf(possibleMarker);
      if (foundAt == -1)
        return false;

      if (foundAt != fullText.Length)
      {
        var foundNextAt = fullText.IndexOf(possibleMarker, foundAt + 1);
        if(foundNextAt > 0)
          return false;
      }

      if (modifiedText.Contains(possibleMarker))      
        return false;

      if (!string.IsNullOrWhiteSpace(possibleMarker) && possibleMarker.All(x => AllowedMarkersForTextBorder.Contains(x)))
        return true;

      return false;
    }

    public void ResetTextExtractProperties(ITextExtractProperties properties)
    {
      properties.StartpositionToReadText = -1;
      properties.TextLengthToRead = -1;
      properties.MarkerToStartReading = null;
      properties.MarkerToStopReading = null;
    }

    public bool MustExtract(ITextExtractProperties properties)
    {
      // True as soon as any position, length or marker was learned; false in the reset state.
      var result = (properties.StartpositionToReadText >= 0 || properties.TextLengthToRead >= 0 || !string.IsNullOrWhiteSpace(properties.MarkerToStartReading) || !string.IsNullOrWhiteSpace(properties.MarkerToStopReading));

      return result;
    }

    public string ExtractText(string textFromOcr, ITextExtractProperties properties)
    {
      try
      {
        int start = -1;
        if (!string.IsNullOrWhiteSpace(properties.MarkerToStartReading))
        {
          // Reading starts right after the first occurrence of the start marker. With "Nr:67890/B"
          // and marker ":", start is 3.
          start = textFromOcr.IndexOf(properties.MarkerToStartReading);
          if (start >= 0)
            start = start + properties.MarkerToStartReading.Length;
        }
        
        int end = -1;
        if (!string.IsNullOrWhiteSpace(properties.MarkerToStopReading))
        {
          end = textFromOcr.IndexOf(properties.MarkerToStopReading);
        }

        int textStart;
        int textEnd;
        // Branches are tried in priority order: position with length, position with stop marker,
        // both markers, start marker with length, start marker to the end, position to the end,
        // then from 0 to the stop marker. With "Nr:67890/B", start 3 and end 8 give "67890".
        if (properties.StartpositionToReadText >= 0 && properties.TextLengthToRead > 0)
        {
          textStart = properties.StartpositionToReadText;
          textEnd = properties.StartpositionToReadText + properties.TextLengthToRead;
        }
        else if (properties.StartpositionToReadText >= 0 && end >= 0)
        {
          textStart = properties.StartpositionToReadText;
          textEnd = end;
        }
        else if (start >= 0 && end >= 0)
        {
          textStart = start;
          textEnd = end;
        }
        else if (start >= 0 && properties.TextLengthToRead > 0)
        {
          textStart = start;
          textEnd = start + properties.TextLengthToRead;
        }
        else if (start >= 0)
        {
          textStart = start;
          textEnd = textFromOcr.Length;
        }
        else if (properties.StartpositionToReadText >= 0)
        {
          textStart = properties.StartpositionToReadText;
          textEnd = textFromOcr.Length;
        }
        else if (end >= 0)
        {
          textStart = 0;
          textEnd = end;
        }
        else
        {
          textStart = -1;
          textEnd = -1;
        }

        string result;
        // An empty, reversed or out-of-range span returns the whole OCR text. For example, start 3
        // with length 10 on an 8-character text gives an end of 13, so the full text comes back.
        if (textStart < textEnd && textStart < textFromOcr.Length && textEnd <= textFromOcr.Length)
        {
          result = textFromOcr.Substring(textStart, textEnd - textStart);
        }
        else
        {
          result = textFromOcr;
        }

        return result;
      }
      catch (Exception ex)
      {
        // The error is logged and the DebugTools calls run. Unless IsDeveloperPC() is true, the
        // unchanged input text is returned instead of rethrowing.
        _log.Error(ex);
        DebugTools.BreakIfDebuggerIsAttached();
        if (DebugTools.IsDeveloperPC())
          throw;

        return textFromOcr;
      }
    }
  }
}
