/*
 * Declares the Format contract for formats and their FormatAttached records, looked up by id or
 * internal name, plus cache control through InitCache and DisableCacheReload.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Core.IServices
{
  public interface IFormatService : IService
  {
    void InsertFormat(Format format);
    void UpdateFormat(Format format);
    void DeleteFormat(Format format);
    Format GetFormat(int formatId);
    Format GetFormatByInternalName(string internalName);
    List<Format> GetFormats();
    List<string> GetFormatInternalNames();

    void InsertAttachedFormat(FormatAttached formatAttached);
    void DeleteAttachedFormat(FormatAttached formatAttached);
    /// <summary>
    /// DeleteAttachedFormats is overloaded: this one removes by CiDbContentContainer with
    /// searchExact defaulting to false, and the other removes by related format id.
    /// </summary>
    void DeleteAttachedFormats(CiDbContentContainer ciContainer, bool searchExact = false);
    void UpdateAttachedFormat(FormatAttached formatAttached);
    void DeleteAttachedFormats(int relatedFormatId);

    FormatAttached GetAttachedFormat(int formatAttachedId);
    FormatAttached GetAttachedFormatByFormatInternalName(string internalName);
    /// <summary>
    /// Unlike the delete overload, searchExact has no default here, and checkToInitCache is also
    /// required.
    /// </summary>
    List<FormatAttached> GetAttachedFormats(CiDbContentContainer ciContainer, bool searchExact, bool checkToInitCache);
    List<FormatAttached> GetAttachedFormats(bool initCache);

    /// <summary>
    /// force is optional and defaults to false.
    /// </summary>
    void InitCache(bool force = false);

    void DeleteUnusedFormats();

    bool DisableCacheReload { get; set; }
  }
}
