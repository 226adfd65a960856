/*
 * Reads users from the UserService, either all at once or one key at a time. GetAllStepByStep
 * calls GetAllKeys to list user keys with only Key and ChangeDate loaded, drops those changed
 * before the cutoff date and sorts them. It then loads each user through GetByKey. Every service
 * call sits in a delegate run by RetryLogic, and each delegate invocation builds and disposes its
 * own URL-corrected service.
 */
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.JalretorUser;
using valreza.Jalretor.WebServiceClients.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class UserServiceClient
    {
        /// <summary>
        /// Static logger shared by all instances, used to record users that fail to load in
        /// GetAllStepByStep.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UserServiceClient));

        public User[] GetAll(string session)
        {
            var func = new Func<User[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new UserService()))
                {
                    Message[] messages;
                    var pSearchParameters = new SearchParameters();
                    // A null field selection is passed explicitly, together with default search
                    // parameters and an empty user as the search object.
                    UserUsedFields pUsedFields = null;
                    var v = new User();
                    var result = webService.LoadTab(session, v, 0, pUsedFields, pSearchParameters, out messages);
                    ObjectPrinter.Print(result);
                    return result;
                }
            });

            var result = RetryLogic<User[]>.Run(func);
            return result;
        }

        public List<string> GetAllKeys(string session, DateTime minChangeDate)
        {
            var search = new User();
            var fields_to_load = new UserUsedFields();
            fields_to_load.Key = "Y";
            fields_to_load.ChangeDate = "Y";

            var func = new Func<User[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new UserService()))
                {
                    Message[] messages;

                    var result = webService.LoadTab(session, search, 0, fields_to_load, null, out messages);
                    ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            });

            var result = RetryLogic<User[]>.Run(func);
            // Filtering is done on the client against the date part of minChangeDate. With a
            // cutoff of 10:00 on a day, a user changed at 08:00 that day is still kept.
            result = result.Where(v => v.ChangeDate >= minChangeDate.Date).ToArray();

            // Keys are sorted with the default string comparer before they are returned.
            return result.Select(v => v.Key).OrderBy(v => v).ToList();
        }

        public User[] GetAllStepByStep(string sessionId)
        {
            // Uses DateTime.MinValue as the cutoff, the lowest date a DateTime can hold.
            return GetAllStepByStep(sessionId, DateTime.MinValue);
        }

        public User[] GetAllStepByStep(string sessionId, DateTime minChangeDate)
        {
            var result = new List<User>();
            var keys = GetAllKeys(sessionId, minChangeDate);

            for (var index = 0; index < keys.Count; index++)
            {
                var key = keys[index];

                try
                {
                    var v = GetByKey(sessionId, key);
                    ObjectPrinter.Print(v);

                    if (Environment.UserInteractive)
                        Console.WriteLine("Benutzer geladen {0} ({1}/{2})", key, index + 1, keys.Count);

                    result.AddRange(v);
                }
                catch (Exception ex)
                {
                    // A failed key is logged with its exception message only and then skipped, so
                    // the result can hold fewer users than there were keys.
                    _log.ErrorFormat("Fehler beim Laden von Benutzer #{0} ERR: {1}", key, ex.Message);
                }
            }

            return result.ToArray();
        }

        public User[] GetByKey(string session, string key)
        {
            var search = new User();
            search.Key = key;

            var func = new Func<User[]>(() =>
            {
                using (var webService = UrlCorrector.CorrectURL(new UserService()))
                {
                    Message[] messages;
                    var result = webService.LoadTab(session, search, 0, null, null, out messages);
                    ObjectPrinter.Print(result);
                    return result.ToArray();
                }
            });

            var result = RetryLogic<User[]>.Run(func);
            return result;
        }
    }
}
