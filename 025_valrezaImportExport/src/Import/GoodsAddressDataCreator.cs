/*
 * Fills the receiver-of-goods and sender-of-goods value lists by calling the base class's
 * CopyValueListData once per address type. CreateData reads one custom profile setting per target
 * list, each holding address type names. CopyGoodsAddressData turns that array into four copy
 * flags: Debitor, Creditor and Formular are taken from PersonalAccount_ValueList, and Client from
 * CompanyOrganizationvalreZa3_ValueList. The receiver list is handled before the sender list.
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
    public class GoodsAddressDataCreator : DataCreatorBase
    {
        private readonly IClientService _clientService;

        public GoodsAddressDataCreator(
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
            var ldsContractor = profile.GetCustomSettingValues(
                ProfileCustomSettingConstants
                    .MasterData_ReceiverOfGoods_OrganizationvalreZaAddressTypes,
                new string[] { "" });
            CopyGoodsAddressData(
                profile,
                ldsContractor,
                "ReceiverOfGoods_ValueList");

            // The sender list follows the same steps as the receiver list, using its own setting
            // key.
            var ldsPlant = profile.GetCustomSettingValues(
                ProfileCustomSettingConstants
                    .MasterData_SenderOfGoods_OrganizationvalreZaAddressTypes,
                new string[] { "" });
            CopyGoodsAddressData(
                profile,
                ldsPlant,
                "SenderOfGoods_ValueList");
        }

        /// <summary>
        /// All four copy calls are made whatever the setting holds; only the copy flag differs.
        /// Each flag is an exact, case-sensitive match of the type name against the array, so a
        /// setting of {Debitor, Client} gives true, false, false, true in call order.
        /// </summary>
        private void CopyGoodsAddressData(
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
