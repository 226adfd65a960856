/*
 * Contract for an admin tab that is a custom tab, user control and disposable, and can retranslate
 * its GUI.
 */
using valreza.AF.Presentation;
using System;

namespace valreza.Learning.Core.IServices.Programmability
{
    public interface IAdminTab : ICustomTab, IUserControl, IDisposable
    {
        #region methods

        /// <summary>
        /// Translate GUI.
        /// </summary>
        void Translate();

        #endregion
        #region properties
        #endregion
    }
}
