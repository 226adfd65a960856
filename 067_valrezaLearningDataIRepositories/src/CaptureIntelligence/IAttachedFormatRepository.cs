/*
 * Declares storage of attached formats: insert, update and delete of one format, bulk deletion and
 * reading all formats, formats by change time or one format by id.
 */
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of AttachedFormatRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IAttachedFormatRepository : IRepository, IDisposable
    {
        void InsertFormat(FormatAttached formatAttached);
        void UpdateFormat(FormatAttached format);
        void DeleteFormat(FormatAttached format);
        /// <summary>
        /// Bulk delete by content container with an exact-search flag; the overload below deletes
        /// by related format id instead.
        /// </summary>
        void DeleteFormats(CiDbContentContainer ciContainer, bool searchExact);
        void DeleteFormats(int relatedFormatId);
        List<FormatAttached> GetFormats();
        List<FormatAttached> GetFormats(DateTime lastChangeOn);
        FormatAttached GetFormat(int formatId);
    }
}
