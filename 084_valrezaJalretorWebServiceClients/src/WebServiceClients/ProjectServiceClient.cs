/*
 * Loads projects from the remote project service, either in one LoadTab request or key by key.
 * GetAllStepByStep takes the sorted key list from GetAllKeys, which requests only key and change
 * date and filters by change date. It then calls GetByKey for each key and concatenates the rows.
 * Every service request builds its own proxy inside a delegate passed to Tools.RetryLogic.Run, and
 * only the static logger is shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class ProjectServiceClient
    {
        /// <summary>
        /// Static logger used by GetAllStepByStep to record keys whose load failed.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(ProjectServiceClient));

        public JalretorProject.Project[] GetAll(string session)
        {
            Func<JalretorProject.Project[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorProject.ProjectService()))
                {
                    // Empty search parameters and template with a null field set; the rows are
                    // returned as the service delivers them.
                    var searchParameter = new JalretorProject.SearchParameters();
                    JalretorProject.ProjectUsedFields fieldsToLoad = null;
                    var search = new JalretorProject.Project();
                    var result = service.LoadTab(session, search, 0, fieldsToLoad, searchParameter, out var msg);
                    Tools.ObjectPrinter.Print(result);
                    return result;
                }
            };
            return Tools.RetryLogic<JalretorProject.Project[]>.Run(function);
        }

        public List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            var search = new JalretorProject.Project();
            var fieldsToLoad = new JalretorProject.ProjectUsedFields
            {
                Key = "Y",
                ChangeDate = "Y",
            };
            Func<JalretorProject.Project[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorProject.ProjectService()))
                {
                    var result = service.LoadTab(session, search, 0, fieldsToLoad, null, out var _);
                    Tools.ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            };
            var data = Tools.RetryLogic<JalretorProject.Project[]>.Run(function);
            // Date-only comparison, so the time of minChangeDate is ignored; DateTime.MinValue
            // keeps every row.
            data = data.Where(v => v.ChangeDate.Date >= minChangeDate.Date).ToArray();
            return data.Select(v => v.Key).OrderBy(v => v).ToList();
        }

        public JalretorProject.Project[] GetByKey(string session, string key)
        {
            var search = new JalretorProject.Project { Key = key };
            Func<JalretorProject.Project[]> function = () =>
            {
                using (var service = Tools.UrlCorrector.CorrectURL(new JalretorProject.ProjectService()))
                {
                    // Only Key is set in the template, with null fields and parameters; the out
                    // message is discarded.
                    var result = service.LoadTab(session, search, 0, null, null, out _);
                    Tools.ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            };
            return Tools.RetryLogic<JalretorProject.Project[]>.Run(function);
        }

        public JalretorProject.Project[] GetAllStepByStep(string sessionId)
        {
            // DateTime.MinValue passes every row through the change-date filter in GetAllKeys, so
            // this loads all projects.
            return GetAllStepByStep(sessionId, DateTime.MinValue);
        }

        public JalretorProject.Project[] GetAllStepByStep(string sessionId, DateTime minChangeDate)
        {
            var result = new List<JalretorProject.Project>();
            var keys = GetAllKeys(sessionId, minChangeDate);
            for (var i = 0; i < keys.Count; i++)
            {
                var key = keys[i];
                try
                {
                    // All rows returned for the key are appended; an empty array adds nothing and
                    // does not throw, since no single row is read.
                    var objects = GetByKey(sessionId, key);
                    Tools.ObjectPrinter.Print(objects);
                    if (Environment.UserInteractive)
                    {
                        Console.WriteLine("Projekt geladen {0} ({1}/{2})", key, i + 1, keys.Count);
                    }
                    result.AddRange(objects);
                }
                catch (Exception ex)
                {
                    // A failed key is logged with the exception message only and skipped, so the
                    // returned array may lack some projects.
                    _log.ErrorFormat("Fehler beim Laden von Projekt #{0}: {1}", key, ex.Message);
                }
            }
            return result.ToArray();
        }
    }
}
