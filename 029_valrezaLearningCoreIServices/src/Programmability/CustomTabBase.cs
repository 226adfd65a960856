/*
 * Minimal tab base whose members do nothing or hold plain values: a settable page name, an empty
 * Initialize, and Unknown visibility that subclasses override.
 */
using System;
using valreza.AF.Presentation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.Learning.Core.IServices.Programmability
{
    public class CustomTabBase : ControlBase, ICustomTab, IUserControl, IControl, IDisposable
    {
        public virtual string TabPageName { get; set; }

        public virtual void Initialize(Profile profile)
        {
        }

        public virtual CustomTabVisibility CustomTabVisibility => CustomTabVisibility.Unknown;
    }
}
