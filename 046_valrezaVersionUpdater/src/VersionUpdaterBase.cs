/*
 * Serves as the base for version update steps: subclasses supply Module and ExecuteUpdate.
 * Version, Index, Description, InDevelopment and IsHidden are read by reflection from attributes
 * on the concrete class. A protected ExecuteUpdate overload runs another step with this step's SQL
 * runner and connection. Two helpers write progress through WriteInfoToUI: one renames a custom
 * setting on the default profile, and one moves ready documents back one step via SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.SQL;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.VersionUpdater
{
    public abstract class VersionUpdaterBase : IVersionUpdateStep
    {
        #region abstract members
        public abstract string Module { get; }
        public abstract IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory);
        #endregion

        /// <summary>
        /// Copies this step's SqlScriptRunner and DbConnection onto the nested step before running
        /// it, so both steps use the same runner and connection. A null step throws
        /// ArgumentNullException, and nothing is copied.
        /// </summary>
        protected IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory, IVersionUpdateStep versionUpdateStep)
        {
            if (versionUpdateStep == null)
                throw new ArgumentNullException("versionUpdateStep");

            versionUpdateStep.SqlScriptRunner = SqlScriptRunner;
            versionUpdateStep.DbConnection = DbConnection;

            return versionUpdateStep.ExecuteUpdate(serviceFactory);
        }

        /// <summary>
        /// Both helpers below call this delegate directly, so it must be set before either of them
        /// runs.
        /// </summary>
        public WriteLog WriteInfoToUI { get; set; }

        #region IVersionUpdateStep
        /// <summary>
        /// Like the other attribute-backed properties, this reflects over the class on every read
        /// and caches nothing.
        /// </summary>
        public Version Version
        {
            get
            {
                VersionAttribute versionAttribute = GetVersionAttribute();
                return versionAttribute.Version;
            }
        }

        public int Index
        {
            get
            {
                VersionAttribute versionAttribute = GetVersionAttribute();
                return versionAttribute.Index;
            }
        }

        public string Description
        {
            get
            {
                VersionDescriptionAttribute versionDescriptionAttribute = GetVersionDescriptionAttribute();
                return versionDescriptionAttribute.Description;
            }
        }

        public bool InDevelopment
        {
            get
            {
                VersionAttribute versionAttribute = GetVersionAttribute();
                return versionAttribute.InDevelopment;
            }
        }

        public bool IsHidden
        {
            get
            {
                VersionAttribute versionAttribute = GetVersionAttribute();
                return versionAttribute.IsHidden;
            }
        }
        #endregion


        #region private methods
        /// <summary>
        /// Searches the runtime type, including inherited attributes. A class without the attribute
        /// throws NoVersionAttributeSetException on any Version, Index, InDevelopment or IsHidden
        /// read. If several attributes are found, the first returned one is used.
        /// </summary>
        private VersionAttribute GetVersionAttribute()
        {
            object[] attributes = GetType().GetCustomAttributes(typeof(VersionAttribute), true);

            if (attributes.Length == 0)
            {
                throw new NoVersionAttributeSetException("Auf der Klasse " + GetType().ToString() +
                                                         " ist das VersionAttribut nicht gesetzt");
            }

            VersionAttribute result = (VersionAttribute) attributes[0];

            return result;
        }

        /// <summary>
        /// Behaves like GetVersionAttribute, but only the Description property depends on this
        /// attribute.
        /// </summary>
        private VersionDescriptionAttribute GetVersionDescriptionAttribute()
        {
            object[] attributes = GetType().GetCustomAttributes(typeof(VersionDescriptionAttribute), true);

            if (attributes.Length == 0)
            {
                throw new NoVersionAttributeSetException("Auf der Klasse " + GetType().ToString() +
                                                         " ist das VersionDescriptionAttribute nicht gesetzt");
            }

            VersionDescriptionAttribute result = (VersionDescriptionAttribute) attributes[0];

            return result;
        }

        #endregion


        #region IVersionUpdateStep
        public ISqlScriptRunner SqlScriptRunner { get; set; }
        #endregion

        #region IVersionUpdateStep
        private IDbConnection _dbConnection;

        public IDbConnection DbConnection
        {
            get { return _dbConnection; }
            set { _dbConnection = value; }
        }
        #endregion


        /// <summary>
        /// Acts only on the default profile. If the old key is absent, nothing is logged or saved.
        /// Otherwise the value is read as a string (empty if missing), passed through adjustValue
        /// if one is given, stored under the new key, and the old key is removed. For example, old
        /// key "A" holding "1" with adjustValue s =&gt; s + "0" leaves only the new key holding
        /// "10". Update then persists the profile.
        /// </summary>
        protected void RenameCustomSetting(IProfileService profileService, string oldSettingKey, string newSettingKey, Func<string, string> adjustValue = null)
        {
            var currentUserProfile = profileService.GetDefaultProfile();

            if (!currentUserProfile.CustomSettings.ContainsKey(oldSettingKey))
                return;

            WriteInfoToUI($"Ändere Schlüssel von benutzerdefinierter Einstellung. Alt: {oldSettingKey} Neu: {newSettingKey}");

            var settingValue = currentUserProfile.GetCustomSettingValue(oldSettingKey, "");

            if (adjustValue != null)
                settingValue = adjustValue(settingValue);

            currentUserProfile.SetCustomSettingValue<string>(newSettingKey, settingValue);
            currentUserProfile.CustomSettings.Remove(oldSettingKey);

            profileService.Update(currentUserProfile);
        }

        protected void MoveReadyDocumentsInCompletionToRecognition(string reason)
        {
            // Starting at Yes means that when the session is non-interactive, or the process is
            // not user-interactive, documents are moved without asking.
            var result = DialogResult.Yes;

            if (UpdaterSession.Instance.NonInteractive == false && Environment.UserInteractive)
            {
                var message = reason + Environment.NewLine + Environment.NewLine;
                message += "Sollen Dokumente, die in der Erfassung auf Bereit stehen, automatisch in die Erkennung verschoben werden?";
                result = MessageBox.Show(message, "Dokumente in die Erkennung verschieben", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
            }

            // Only a Yes, either the default or the user's answer, moves documents. Answering No
            // leaves the table untouched.
            if (result == DialogResult.Yes)
            {
                WriteInfoToUI("Dokumente in der Station 'Erfassung' mit dem Status 'Bereit' in die Erkennung verschieben...");
                // Sets NextStep from 5 to 4 on every document with Status 1, and stamps
                // LastChangeOn with the database server's current time.
                SqlScriptRunner.RunScriptFile("UPDATE [dbo].[Documents] SET NextStep=4, LastChangeOn=getdate() WHERE NextStep=5 AND Status=1");
            }
        }
    }
}
