/*
 * Abstract base for hosting services; it adds nothing to ServiceBase beyond a protected
 * constructor.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.Learning.Core.Services;

namespace valreza.Workflow.Core.Stations
{
    public abstract class ServiceHostBase : ServiceBase
    {
        protected ServiceHostBase()
        {
        }
    }
}
