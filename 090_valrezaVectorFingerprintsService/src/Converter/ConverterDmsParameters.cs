/*
 * Maps version-1 DMS parameters onto a new version-2 parameter object;
 * ConverterDmsVectorFingerprints uses it when converting a fingerprint's Param. Settings that
 * exist in version 1 are copied. Settings new in version 2 get fixed values that turn off keyword
 * search, angle-based scaling, column matching, line matching and the minimum vector count.
 */
using System;

namespace valreza.VectorFingerprints.Services.Converter
{
    public static class ConverterDmsParameters
    {
        #region public methods

        public static CaptureThis.Common.Fingerprints.DmsParametersV2 ConvertVersion1ToVersion2(CaptureThis.Common.Fingerprints.DmsParameters param)
        {
            var ret = new CaptureThis.Common.Fingerprints.DmsParametersV2();
            ret.GetFirst = param.GetFirst;
            ret.IgnoreCase =param.IgnoreCase;
            // Keyword search is set to NoKeywordSearch whatever the source holds, so a converted
            // fingerprint never keeps a version-1 keyword search mode.
            ret.KeywordSearch = CaptureThis.Common.Fingerprints.DmsParameters.KeywordSearchMethod.NoKeywordSearch;
            ret.MaxAngleDifferenceForScaling = param.MaxAngleDifferenceForScaling;
            ret.MaxDistance = param.MaxDistance;
            ret.MaxDistanceColoumnX = param.MaxDistanceColoumnX;
            ret.MaxDistanceLineY = param.MaxDistanceLineY;
            ret.MaxRegionShifting = param.MaxRegionShifting;
            ret.MaxRegionSizeDifference = param.MaxRegionSizeDifference;
            // These are fixed defaults: 100 percent and a count of 3 for keyword search, and 2 for
            // the minimum vector count, which UseMinCountVectors below leaves switched off.
            ret.MinPercentForKeywordSearch = 100d;
            ret.MinCountForKeywordSearch = 3;
            ret.MinCountVectors = 2;
            ret.MinPercentKeywords = param.MinPercentKeywords;
            ret.MinPercentVectors = param.MinPercentVectors;
            ret.MinPoints = param.MinPoints;
            ret.PageMatching = param.PageMatching;
            ret.RemoveBackVectors = param.RemoveBackVectors;
            ret.ShortGroupsEnabled = param.ShortGroupsEnabled;
            ret.UseAnlgeForScaling = false;
            ret.UseColoumnMatching = false;
            ret.UseLineMatching = false;
            ret.UseMinCountVectors = false;
            return ret;
        }

        #endregion
    }
}
