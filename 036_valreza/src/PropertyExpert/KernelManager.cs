/*
 * Registers the concrete repository and service classes for four interfaces on the shared Ninject
 * kernel, then runs the table creation script against the database. Rebind replaces any earlier
 * binding for each interface, so a repeated call still leaves one binding per interface.
 */
using valreza.PropertyExpert.PropertyExpert.Repositories;
using valreza.PropertyExpert.PropertyExpert.Services;
using valreza.PropertyExpert.PropertyExpert.SQL;
using valreza.AF.Common.IoC_Kernel;
using Ninject;

namespace valreza.PropertyExpert
{
    internal static class KernelManager
    {
        internal static void Bind()
        {
            Kernel.Instance.Rebind<IAddressInformationRepository>().To<AddressInformationRepository>();
            Kernel.Instance.Rebind<IAddressInformationService>().To<AddressInformationService>();
            Kernel.Instance.Rebind<IArchiveConnectionRepository>().To<ArchiveConnectionRepository>();
            Kernel.Instance.Rebind<IArchiveService>().To<ArchiveService>();
            
            // The script runs on every call to Bind, right after the registrations.
            var updater = new PropertyExpertUpdater();
            updater.ExecuteUpdate();
        }
    }
}
