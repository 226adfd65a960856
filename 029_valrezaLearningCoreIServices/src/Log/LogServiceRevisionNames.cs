/*
 * Holds two revision-name constants and hands out one shared, lazily filled list of the internal
 * names that the base helper collects for this type.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.Log
{
    public class LogServiceRevisionNames : InternalNameBase
    {
        private static readonly List<string> _allInternalNames = new List<string>();

        public const String All_Revisions = "Alle Revisionen";
        public const String Newest_Revision = "Neuste Revision";

        public static List<String> GetAllRevisionNames()
        {
            // The list is filled while it is empty; after that every call returns the same
            // instance, so a caller who changes it changes it for everyone.
            if (_allInternalNames.Count == 0)
            {
                var names = GetAllInternalNames(typeof(LogServiceRevisionNames));
                _allInternalNames.AddRange(names);
            }
            return _allInternalNames;
        }

    }

}
