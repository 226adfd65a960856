/*
 * Maps the address information repository and service interfaces to their classes in the shared
 * kernel, replacing earlier mappings.
 */
using Drasanor.Repositories;
using valreza.AF.Common.IoC_Kernel;

namespace Drasanor.Services
{
    internal static class KernelManager
    {
        internal static void Bind()
        {
            Kernel.Instance.Rebind<IAddressInformationRepository>().To<AddressInformationRepository>();
            Kernel.Instance.Rebind<IAddressInformationService>().To<AddressInformationService>();
        }
    }
}
