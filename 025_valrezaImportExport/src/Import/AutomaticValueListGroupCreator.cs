/*
 * Rebuilds the grouped form of every value list flagged as grouped, through a value list service
 * resolved from the global Ninject kernel. CreateForAllGroupValueLists hands each such list to
 * CreateGroupedValueList, counts it and reports it. Report calls are skipped when no report was
 * given. An exception ends the loop; it is logged and reported, and the number of lists finished
 * before it is returned.
 */
using System;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;

using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.ImportExport.Import
{
    public class AutomaticValueListGroupCreator
    {
        private readonly CommonDataExchangeReport _report;

        private IValueListService ValueListService { get; set; } = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

        public AutomaticValueListGroupCreator() : this(null)
        {
        }
        public AutomaticValueListGroupCreator(CommonDataExchangeReport report)
        {
            _report = report;
        }

        public int CreateForAllGroupValueLists()
        {
            int count = 0;
            // One try block wraps the whole loop, so the first failure stops the remaining lists
            // rather than skipping just one.
            try
            {
                IValueList[] valuelists = ValueListService.GetValueLists().Where(x => x.IsGroupedValueList).ToArray();
                foreach (var valuelist in valuelists)
                {
                    CreateGroupedValueList(valuelist);
                    count++;
                    _report?.Add("",
                        $"Updated GroupedValueList: {valuelist.Displayname}",
                        ReportEntryType.Success);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                _report?.Add("",
                    ex.Message,
                    ReportEntryType.Error,
                    ex);
            }

            return count;
        }

        public void CreateGroupedValueList(IValueList valueList)
        {
            // Guards the public entry point, since callers outside the loop may pass null.
            if (valueList == null) throw new ArgumentNullException(nameof(valueList));
            ValueListService.CreateGroupedValueList(valueList);
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(AutomaticSenderGroupCreator));
    }
}
