/*
 * Tells whether the current Windows user holds read, write or delete rights on a file or
 * directory, and lists the rules that apply to that user, by reading the path's access control
 * list. HasPermissionOnDirecotry and GetRights both fetch the rules through GetFileSystemSecurity
 * and filter them with IsRelevantForCurrentUser. That filter keeps a rule only when the user's
 * principal is in the role the rule names. The permission checks answer false on any exception,
 * including a path that does not exist.
 */
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Linq;
using valreza.CaptureThis.Common;

namespace valreza.CaptureThis.Common.Tools
{
    public class PermissionTools
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PermissionTools));
        /// <summary>
		/// Checks read rights on a file or directory
		/// </summary>
		/// <param name="directoryToCheck">the directory to check</param>
		/// <returns>true if the directory could be read</returns>
		public static bool HasReadPermissionOnDir(String directoryToCheck)
        {
            return HasPermissionOnDirecotry(directoryToCheck, FileSystemRights.Read);
        }

        /// <summary>
        /// Checks write rights on a file or directory
        /// </summary>
        /// <param name="directoryToCheck">the directory to check</param>
        /// <returns>true if the directory could be written</returns>
        public static bool HasWritePermissionOnDir(String directoryToCheck)
        {
            return HasPermissionOnDirecotry(directoryToCheck, FileSystemRights.Write);
        }

        /// <summary>
        /// Checks delete rights on a file or directory
        /// </summary>
        /// <param name="directoryToCheck">the directory to check</param>
        /// <returns>true if the directory could be deleted</returns>
        public static Boolean HasDeletePermissionOnDir(String directoryToCheck)
        {
            return HasPermissionOnDirecotry(directoryToCheck, FileSystemRights.Delete);
        }

        /// <summary>
        /// Returns one readable line per distinct rights/type pair that applies to the current
        /// user, for example 'Read=Allow' for the user.
        /// </summary>
        public static List<string> GetRights(string directoryToCheck)
        {
            // This is the only error passed to the caller; any later exception is logged and the
            // list gathered so far, possibly empty, is returned.
            if (string.IsNullOrWhiteSpace(directoryToCheck))
                throw new ArgumentNullException("directoryToCheck");

            var rightStrings = new List<string>();

            try
            {
                WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                WindowsPrincipal currentuser = new WindowsPrincipal(currentUser);
                var sec = GetFileSystemSecurity(directoryToCheck);
                // Both explicit and inherited rules are included, with identities translated to
                // security identifiers.
                var relevantRulesForUser = sec.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in relevantRulesForUser)
                {
                    if (!IsRelevantForCurrentUser(currentuser, rule))
                        continue;
                    // The name shown is always the current user, even when the rule was granted to
                    // a group the user belongs to, so rules for different groups can produce the
                    // same text and are listed once.
                    string string4Result = String.Format("'{0}={1}' for '{2}'", rule.FileSystemRights, rule.AccessControlType, currentUser.Name);
                    if (!rightStrings.Contains(string4Result))
                        rightStrings.Add(string4Result);
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
            }

            return rightStrings;
        }

        private static FileSystemSecurity GetFileSystemSecurity(string directoryToCheck)
        {
            FileSystemSecurity sec;
            // A path is tried as a file first, then as a directory; anything else throws, and the
            // callers catch and log it.
            if (File.Exists(directoryToCheck))
            {
                sec = File.GetAccessControl(directoryToCheck);
            }
            else if (Directory.Exists(directoryToCheck))
            {
                sec = Directory.GetAccessControl(directoryToCheck);
            }
            else
            {
                throw new OperationCanceledException("File or Directory not exists! " + directoryToCheck);
            }
            return sec;
        }

        private static bool IsRelevantForCurrentUser(WindowsPrincipal currentuser, FileSystemAccessRule rule)
        {
            // Rules were requested as SecurityIdentifier, so their values are SID strings starting
            // with S-1-; the else branch checks any other identity form by role name.
            if (rule.IdentityReference.Value.StartsWith("S-1-"))
            {
                SecurityIdentifier sid = new SecurityIdentifier(rule.IdentityReference.Value);
                if (!currentuser.IsInRole(sid))
                {
                    return false;
                }
            }
            else
            {
                if (!currentuser.IsInRole(rule.IdentityReference.Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
		/// Checks a directory for a specific right
		/// </summary>
		/// <param name="directoryToCheck">the directory to check</param>
		/// <param name="permissionToCheck">the permission to check for</param>
		/// <returns>true if the permission is present</returns>
        private static Boolean HasPermissionOnDirecotry(String directoryToCheck, FileSystemRights permissionToCheck)
        {
            try
            {
                bool allow = false;
                bool deny = false;

                WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                WindowsPrincipal currentuser = new WindowsPrincipal(currentUser);
                var sec = GetFileSystemSecurity(directoryToCheck);
                var relevantRulesForUser = sec.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in relevantRulesForUser)
                {
                    if (!IsRelevantForCurrentUser(currentuser, rule))
                        continue;
                    // A rule counts only if it holds every bit of the requested right.
                    // FileSystemRights.Read combines several bits, so a rule granting only
                    // ReadData does not match a Read check.
                    if ((permissionToCheck & rule.FileSystemRights) != permissionToCheck)
                    {
                        continue;
                    }
                    if (rule.AccessControlType == AccessControlType.Allow)
                        allow = true;
                    else if (rule.AccessControlType == AccessControlType.Deny)
                        deny = true;
                }
                // Any matching deny rule overrides any number of allow rules, and with no matching
                // rule the answer is false.
                return allow && !deny;
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

    }
}
