/*
 * Turns a profile custom setting into a WorkflowStepState, accepting either an enum member name or
 * a number and otherwise returning the caller's default. The profile overload tries the string
 * form first and then the integer form. It treats Unkown from either converter as no match, and
 * logs and swallows any exception.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    public class WorkflowStepStateHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowStepStateHelper));

        public static WorkflowStepState GetState(Profile profile, string profileCustomSettingKey, WorkflowStepState defaultState)
        {
            try
            {
                // The setting is first read as a string and parsed by name or number. Only if that
                // gives nothing usable is it read again as an int.
                string stateByKeyString = ProfileExtension.GetCustomSettingValue<string>(profile, profileCustomSettingKey, "");
                if (!string.IsNullOrWhiteSpace(stateByKeyString))
                {
                    WorkflowStepState stateByKey = GetState(stateByKeyString);
                    if (stateByKey != WorkflowStepState.Unkown)
                        return stateByKey;
                }

                // -1 is the fallback, and only values above 0 are tried, so a stored 0 is never
                // accepted on this path.
                int stateByKeyInt = ProfileExtension.GetCustomSettingValue<int>(profile, profileCustomSettingKey, -1);
                if (stateByKeyInt > 0)
                {
                    WorkflowStepState stateByKey = GetState(stateByKeyInt);
                    if (stateByKey != WorkflowStepState.Unkown)
                        return stateByKey;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return defaultState;
        }

        public static WorkflowStepState GetState(int state)
        {
            try
            {
                // Casting an int to an enum never fails, so IsDefined is what rejects numbers
                // without a member; those return Unkown.
                WorkflowStepState v = (WorkflowStepState)state;
                if (Enum.IsDefined(typeof(WorkflowStepState), v))
                    return v;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return WorkflowStepState.Unkown;
        }

        public static WorkflowStepState GetState(string state)
        {
            if (!string.IsNullOrWhiteSpace(state))
            {
                try
                {
                    WorkflowStepState v;
                    // This TryParse overload is case-sensitive and also accepts numeric strings
                    // such as '7' that have no member. IsDefined filters such values out.
                    if (Enum.TryParse<WorkflowStepState>(state, out v))
                    {
                        if (Enum.IsDefined(typeof(WorkflowStepState), v))
                            return v;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return WorkflowStepState.Unkown;
        }
    }
}
