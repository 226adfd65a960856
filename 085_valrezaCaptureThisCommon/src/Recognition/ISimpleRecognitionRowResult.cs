/*
 * A table row with a read-only Guid id and its cell results.
 */
using System;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    public interface ISimpleRecognitionRowResult
    {
        List<ISimpleRecognitionResult> GetCellResults();
        Guid Id { get; }
    }
}
