using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Files;
using System;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Interface for learning custom tab classes.
    /// </summary>
    public interface ICustomTrainingTab : ICustomTab
    {
        #region methods

        /// <summary>
        /// Reloads the tab with new trained data content and profile.
        /// </summary>
        void ReInitialize(CiDbContentContainer ciDbContentContainer, Profile profile);

        /// <summary>
        /// Signature fits an event handler, so it can be attached to the tab's enter event.
        /// </summary>
        void OnEnterTab(object sender, EventArgs args);

        /// <summary>
        /// Notifies cutsom tabs that a new file was loaded
        /// </summary>
        void ReloadFile(LearningFile learningFile);

        #endregion

        /// <summary>
        /// Title and text of the tooltip shown on the tab page.
        /// </summary>
        string TabPageTooltipTitle { get; set; }
        string TabPageTooltip { get; set; }

        #region properties
        #endregion
    }

}
