/*
 * Training-tab base on ControlBaseWithServices in which every member is a virtual no-op or
 * auto-property. Derived tabs override only the hooks they need: Initialize, ReInitialize with CI
 * content, OnEnterTab and ReloadFile.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using valreza.AF.Presentation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Core.IServices.Programmability
{
    public class CustomTrainingTab : ControlBaseWithServices, ICustomTrainingTab, ICustomTab, IUserControl, IControl, IDisposable
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public virtual void ReInitialize(CiDbContentContainer ciDbContentContainer, Profile profile)
        {
        }

        /// <summary>
        /// Get-only auto-property with no initializer, so it reads as the enum's default value
        /// unless a subclass overrides it.
        /// </summary>
        public virtual CustomTabVisibility CustomTabVisibility { get; }

        public virtual void OnEnterTab(object sender, EventArgs args)
        {
        }

        public virtual void ReloadFile(LearningFile learningFile)
        {
        }

        public virtual string TabPageTooltipTitle { get; set; }

        public virtual string TabPageTooltip { get; set; }

        public virtual string TabPageName { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public virtual void Initialize(Profile profile)
        {
        }
    }
}
