/*
 * Turns a version-1 fingerprint into a version-2 fingerprint. Column and line groups are rebuilt
 * one by one through their copy constructors into new lists. Param is cast to DmsParameters and
 * converted by ConverterDmsParameters, and the remaining members are assigned directly.
 */
using System;
using System.Collections.Generic;

namespace valreza.VectorFingerprints.Services.Converter
{
    public static class ConverterDmsVectorFingerprints
    {
        #region public methods
        public static Learning.Domain.Entities.Fingerprints.DmsVectorFingerprintV2 ConvertVersion1ToVersion2(CaptureThis.Common.Fingerprints.DmsVectorFingerprint toConvert)
        {
            var ret = new Learning.Domain.Entities.Fingerprints.DmsVectorFingerprintV2();
            // CreationFiles, Keywords, OcrItems and Vectors are assigned, not rebuilt, so if they
            // are reference types both fingerprints share the same objects.
            ret.CreationFiles = toConvert.CreationFiles;
            ret.ColoumnGroups = new List<CaptureThis.Common.Fingerprints.ColoumnGroup>();
            ret.LineGroups = new List<CaptureThis.Common.Fingerprints.LineGroup>();
            foreach(var entry in toConvert.ColoumnGroups)
            {
                ret.ColoumnGroups.Add(new CaptureThis.Common.Fingerprints.ColoumnGroup(entry));
            }
            foreach (var entry in toConvert.LineGroups)
            {
                ret.LineGroups.Add(new CaptureThis.Common.Fingerprints.LineGroup(entry));
            }
            ret.CreationTime = toConvert.CreationTime;
            ret.Keywords = toConvert.Keywords;
            ret.LowerCase = toConvert.LowerCase;
            ret.Name = toConvert.Name;
            ret.OcrItems = toConvert.OcrItems;
            // The cast requires Param to be a DmsParameters, and any other runtime type throws
            // InvalidCastException. A null passes the cast but is then dereferenced inside
            // ConverterDmsParameters.
            ret.Param = ConverterDmsParameters.ConvertVersion1ToVersion2((CaptureThis.Common.Fingerprints.DmsParameters)toConvert.Param);
            ret.Vectors = toConvert.Vectors;
            return ret;
        }
        #endregion
    }
}
