/*
 * Fills the receiver-of-invoice value list from the address types configured in a custom profile
 * setting. CreateData reads the setting, and CopyInvoiceAddressData calls the base class's
 * CopyValueListData once per address type with a flag saying whether that type was configured.
 * Debitor, Creditor and Formular are taken from PersonalAccount_ValueList, and Client from
 * CompanyOrganizationvalreZa3_ValueList.
 */
using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.AF.Common.Logging;
using System;
using System.Linq;

namespace valreza.ImportExport.Import
{
    public class InvoiceAddressDataCreator : DataCreatorBase
    {
        private readonly IClientService _clientService;

        public InvoiceAddressDataCreator(
            IValueListService valueListService,
            IValueListServiceTemp valueListServiceTemp,
            IAddressService addressService,
            IClientService clientService)
            : base(valueListService, valueListServiceTemp, addressService, clientService)
        {
            _clientService = clientService;
        }

        public override void CreateData(Profile profile)
        {
            // The setting is read as a string array, with an array holding one empty string passed
            // as the fallback argument of GetCustomSettingValues.
            var rlOfInvRep =
                profile.GetCustomSettingValues(
                ProfileCustomSettingConstants
                    .MasterData_ReceiverOfInvoice_OrganizationvalreZaAddressTypes,
                new string[] { "" });
            CopyInvoiceAddressData(
                profile,
                rlOfInvRep,
                "ReceiverOfInvoice_ValueList");
        }

        /// <summary>
        /// All four copy calls are made whatever the setting holds; only the copy flag differs.
        /// Each flag is an exact, case-sensitive match of the type name, so a setting of {Creditor,
        /// Formular} gives false, true, true, false in call order.
        /// </summary>
        private void CopyInvoiceAddressData(
            Profile profile,
            string[] addressTypes,
            string targetValueListName)
        {
            CopyValueListData(
                sourceValueListName: "PersonalAccount_ValueList",
                targetValueListName: targetValueListName,
                addressType: OrganizationvalreZaAddressType.Debitor,
                copy: addressTypes.Contains(OrganizationvalreZaAddressType
                    .Debitor));

            CopyValueListData(
                sourceValueListName: "PersonalAccount_ValueList",
                targetValueListName: targetValueListName,
                addressType: OrganizationvalreZaAddressType.Creditor,
                copy: addressTypes.Contains(OrganizationvalreZaAddressType
                    .Creditor));

            CopyValueListData(
                sourceValueListName: "PersonalAccount_ValueList",
                targetValueListName: targetValueListName,
                addressType: OrganizationvalreZaAddressType.Formular,
                copy: addressTypes.Contains(OrganizationvalreZaAddressType
                    .Formular));

            CopyValueListData(
                sourceValueListName: "CompanyOrganizationvalreZa3_ValueList",
                targetValueListName: targetValueListName,
                addressType: OrganizationvalreZaAddressType.Client,
                copy: addressTypes.Contains(OrganizationvalreZaAddressType
                    .Client));
        }
    }
}
