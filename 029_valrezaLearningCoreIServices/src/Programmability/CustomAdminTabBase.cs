/*
 * Base for admin tabs that fixes visibility to ProfileAdmin and adds a Translate hook, which does
 * nothing unless overridden.
 */
namespace valreza.Learning.Core.IServices.Programmability
{
    public class CustomAdminTabBase : CustomTabBase, IAdminTab, ICustomTab, valreza.AF.Presentation.IUserControl, valreza.AF.Presentation.IControl, System.IDisposable
    {
        public override CustomTabVisibility CustomTabVisibility => CustomTabVisibility.ProfileAdmin;

        public virtual void Translate()
        {
        }
    }
}
