/*
 * Registers a version step for the CaptureThis.Core module that changes no data. Its update entry
 * point returns a successful result straight away.
 */
using System;
using System.ComponentModel.Design;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates._4._12._01
{
    [Version(4, 12, 01, 0)]
    [VersionDescription("Aktualisierung auf 4.12.01")]
    public class UpdateV_4_12_01 : VersionUpdaterBase
    {
        private IServiceFactory _serviceFactory;
        private IProfileService _profileService;
        private ISupplierService _supplierService;
        private IClientService _clientService;

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        /// <summary>
        /// The serviceFactory argument is not read, and none of the service fields above is
        /// assigned. Running this step touches no database rows, profiles or fields; it only
        /// reports Success true for version 4.12.01.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            
            return new StandardVersionUpdateResult { Success = true };
        }

    }
}
