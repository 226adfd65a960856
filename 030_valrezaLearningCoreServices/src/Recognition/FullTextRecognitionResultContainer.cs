/*
 * Holds the list of per-key full-text recognition results as one mutable object that callers can
 * pass around and append to.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.Recognition
{
    public class FullTextRecognitionResultContainer
    {
        public List<FullTextRecognitionResultForKey> Results
        {
            get { return _results; }
            set { _results = value; }
        }

        /// <summary>
        /// Starts as an empty list, so Results can be appended to without a null check unless a
        /// caller assigns null.
        /// </summary>
        private List<FullTextRecognitionResultForKey> _results = new List<FullTextRecognitionResultForKey>();
    }
}
