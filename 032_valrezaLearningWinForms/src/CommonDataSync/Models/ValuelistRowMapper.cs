/*
 * Copies field values between CompanyOrganizationalUnitRowModel and the six
 * CompanyOrganizationvalreZa entity types. The Convert overloads go from entity to model: each
 * creates a model that keeps a reference to the entity, fills the shared fields, then fills the
 * fields specific to that entity type. FillEntity goes the other way. It writes the model's values
 * back into the entity held by model.Entity, first the shared fields and then, chosen by the
 * entity's runtime type, the specific ones. Because the model holds that same entity instance, a
 * Convert followed by edits and FillEntity updates the original entity object.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.ValueListEntities;

namespace valreza.Learning.WinForms.CommonDataSync.Models
{
    public static class ValuelistRowMapper
    {
        /// <summary>
        /// Writes the fields that model.Entity exposes without any cast, so these apply to every
        /// entity type.
        /// </summary>
        private static void FillEntityBase(CompanyOrganizationalUnitRowModel model)
        {
            var entity = model.Entity;
            // A null ClientId on the model becomes -1. Converting back then yields -1, so null
            // does not survive a round trip: null → -1 → -1.
            entity.ClientId = model.ClientId ?? -1;
            entity.City = model.City;
            entity.Company = model.Company;
            entity.CompanySynonyms = model.CompanySynonyms;
            entity.Country = model.Country;
            entity.Description = model.Description;
            entity.DescriptionSynonyms = model.DescriptionSynonyms;
            entity.Email = model.Email;
            entity.FirstName = model.FirstName;
            entity.Number = model.Number;
            entity.StreetSynonyms = model.StreetSynonyms;
            entity.Salutation = model.Salutation;
            entity.Street = model.Street;
            entity.Surname = model.Surname;
            entity.Title = model.Title;
            entity.Zipcode = model.Zipcode;
        }

        /// <summary>
        /// Shared fields are always written first. Then the type checks run in the order shown, and
        /// the first one that matches returns. An entity of a type not listed gets only the shared
        /// fields.
        /// </summary>
        public static void FillEntity(CompanyOrganizationalUnitRowModel model)
        {
            FillEntityBase(model);
            // Level 2 adds only its single unit field.
            if (model.Entity is CompanyOrganizationvalreZa2Entity)
            {
                ((CompanyOrganizationvalreZa2Entity)model.Entity).CompanyOrganizationalUnit2 = model.CompanyOrganizationalUnit2;
                return;
            }

            // Level 3 is the only type that carries tax and bank details. Its second number, tax
            // number, sales tax id and five slots each of bank code, account number and IBAN are
            // copied here.
            if (model.Entity is CompanyOrganizationvalreZa3Entity)
            {
                var entity = (CompanyOrganizationvalreZa3Entity)model.Entity;
                entity.CompanyOrganizationalUnit2 = model.CompanyOrganizationalUnit2;
                entity.CompanyOrganizationalUnit3 = model.CompanyOrganizationalUnit3;
                entity.Number2 = model.Number2;
                entity.TaxNumber = model.TaxNumber;
                entity.SalesTaxId = model.SalesTaxId;
                entity.BankCode = model.BankCode;
                entity.BankCode2 = model.BankCode2;
                entity.BankCode3 = model.BankCode3;
                entity.BankCode4 = model.BankCode4;
                entity.BankCode5 = model.BankCode5;
                entity.AccountNumber = model.AccountNumber;
                entity.AccountNumber2 = model.AccountNumber2;
                entity.AccountNumber3 = model.AccountNumber3;
                entity.AccountNumber4 = model.AccountNumber4;
                entity.AccountNumber5 = model.AccountNumber5;
                entity.Iban = model.Iban;
                entity.Iban2 = model.Iban2;
                entity.Iban3 = model.Iban3;
                entity.Iban4 = model.Iban4;
                entity.Iban5 = model.Iban5;
                return;
            }

            // Levels 4 to 7 copy unit fields 2 up to their level number and carry no bank or tax
            // data. For example, a level-4 entity gets units 2, 3 and 4.
            if (model.Entity is CompanyOrganizationvalreZa4Entity)
            {
                var entity = (CompanyOrganizationvalreZa4Entity)model.Entity;
                entity.CompanyOrganizationalUnit2 = model.CompanyOrganizationalUnit2;
                entity.CompanyOrganizationalUnit3 = model.CompanyOrganizationalUnit3;
                entity.CompanyOrganizationalUnit4 = model.CompanyOrganizationalUnit4;
                return;
            }

            if (model.Entity is CompanyOrganizationvalreZa5Entity)
            {
                var entity = (CompanyOrganizationvalreZa5Entity)model.Entity;
                entity.CompanyOrganizationalUnit2 = model.CompanyOrganizationalUnit2;
                entity.CompanyOrganizationalUnit3 = model.CompanyOrganizationalUnit3;
                entity.CompanyOrganizationalUnit4 = model.CompanyOrganizationalUnit4;
                entity.CompanyOrganizationalUnit5 = model.CompanyOrganizationalUnit5;

                return;
            }

            if (model.Entity is CompanyOrganizationvalreZa6Entity)
            {
                var entity = (CompanyOrganizationvalreZa6Entity)model.Entity;
                entity.CompanyOrganizationalUnit2 = model.CompanyOrganizationalUnit2;
                entity.CompanyOrganizationalUnit3 = model.CompanyOrganizationalUnit3;
                entity.CompanyOrganizationalUnit4 = model.CompanyOrganizationalUnit4;
                entity.CompanyOrganizationalUnit5 = model.CompanyOrganizationalUnit5;
                entity.CompanyOrganizationalUnit6 = model.CompanyOrganizationalUnit6;
                return;
            }

            if (model.Entity is CompanyOrganizationvalreZa7Entity)
            {
                var entity = (CompanyOrganizationvalreZa7Entity)model.Entity;
                entity.CompanyOrganizationalUnit2 = model.CompanyOrganizationalUnit2;
                entity.CompanyOrganizationalUnit3 = model.CompanyOrganizationalUnit3;
                entity.CompanyOrganizationalUnit4 = model.CompanyOrganizationalUnit4;
                entity.CompanyOrganizationalUnit5 = model.CompanyOrganizationalUnit5;
                entity.CompanyOrganizationalUnit6 = model.CompanyOrganizationalUnit6;
                entity.CompanyOrganizationalUnit7 = model.CompanyOrganizationalUnit7;
                return;
            }
        }

        /// <summary>
        /// Mirror of FillEntityBase. It reads from the entity already attached to the model, so the
        /// model must be constructed with its entity before this runs.
        /// </summary>
        private static void FillCompanyLevelModelBase(CompanyOrganizationalUnitRowModel model)
        {
            // Copies the entity's ClientId as stored, so an entity written earlier from a null
            // model ClientId comes back as -1.
            model.ClientId = model.Entity.ClientId;
            model.City = model.Entity.City;
            model.Company = model.Entity.Company;
            model.CompanySynonyms = model.Entity.CompanySynonyms;
            model.Country = model.Entity.Country;
            model.Description = model.Entity.Description;
            model.DescriptionSynonyms = model.Entity.DescriptionSynonyms;
            model.Email = model.Entity.Email;
            model.FirstName = model.Entity.FirstName;
            model.Number = model.Entity.Number;
            model.StreetSynonyms = model.Entity.StreetSynonyms;
            model.Salutation = model.Entity.Salutation;
            model.Street = model.Entity.Street;
            model.Surname = model.Entity.Surname;
            model.Title = model.Entity.Title;
            model.Zipcode = model.Entity.Zipcode;
        }
        /// <summary>
        /// Each overload passes a string equal to its entity type name without the Entity suffix,
        /// together with the entity itself. The model keeps this entity, which is the object
        /// FillEntity later writes to.
        /// </summary>
        public static CompanyOrganizationalUnitRowModel Convert(CompanyOrganizationvalreZa2Entity entity)
        {
            var model = new CompanyOrganizationalUnitRowModel("CompanyOrganizationvalreZa2", entity);
            FillCompanyLevelModelBase(model);
            model.CompanyOrganizationalUnit2 = entity.CompanyOrganizationalUnit2;
            return model;
        }

        /// <summary>
        /// The level-3 overload copies the same tax and bank fields that FillEntity writes back, so
        /// converting an entity and filling it again leaves those values unchanged.
        /// </summary>
        public static CompanyOrganizationalUnitRowModel Convert(CompanyOrganizationvalreZa3Entity entity)
        {
            var model = new CompanyOrganizationalUnitRowModel("CompanyOrganizationvalreZa3", entity);
            FillCompanyLevelModelBase(model);
            model.CompanyOrganizationalUnit2 = entity.CompanyOrganizationalUnit2;
            model.CompanyOrganizationalUnit3 = entity.CompanyOrganizationalUnit3;
            model.Number2 = entity.Number2;
            model.TaxNumber = entity.TaxNumber;
            model.SalesTaxId = entity.SalesTaxId;
            model.BankCode = entity.BankCode;
            model.BankCode2 = entity.BankCode2;
            model.BankCode3 = entity.BankCode3;
            model.BankCode4 = entity.BankCode4;
            model.BankCode5 = entity.BankCode5;
            model.AccountNumber = entity.AccountNumber;
            model.AccountNumber2 = entity.AccountNumber2;
            model.AccountNumber3 = entity.AccountNumber3;
            model.AccountNumber4 = entity.AccountNumber4;
            model.AccountNumber5 = entity.AccountNumber5;
            model.Iban = entity.Iban;
            model.Iban2 = entity.Iban2;
            model.Iban3 = entity.Iban3;
            model.Iban4 = entity.Iban4;
            model.Iban5 = entity.Iban5;
            return model;
        }

        /// <summary>
        /// Levels 4 to 7 set unit fields 2 through their own level and leave the model's tax and
        /// bank fields untouched.
        /// </summary>
        public static CompanyOrganizationalUnitRowModel Convert(CompanyOrganizationvalreZa4Entity entity)
        {
            var model = new CompanyOrganizationalUnitRowModel("CompanyOrganizationvalreZa4", entity);
            FillCompanyLevelModelBase(model);
            model.CompanyOrganizationalUnit2 = entity.CompanyOrganizationalUnit2;
            model.CompanyOrganizationalUnit3 = entity.CompanyOrganizationalUnit3;
            model.CompanyOrganizationalUnit4 = entity.CompanyOrganizationalUnit4;
            return model;
        }

        public static CompanyOrganizationalUnitRowModel Convert(CompanyOrganizationvalreZa5Entity entity)
        {
            var model = new CompanyOrganizationalUnitRowModel("CompanyOrganizationvalreZa5", entity);
            FillCompanyLevelModelBase(model);
            model.CompanyOrganizationalUnit2 = entity.CompanyOrganizationalUnit2;
            model.CompanyOrganizationalUnit3 = entity.CompanyOrganizationalUnit3;
            model.CompanyOrganizationalUnit4 = entity.CompanyOrganizationalUnit4;
            model.CompanyOrganizationalUnit5 = entity.CompanyOrganizationalUnit5;
            return model;
        }

        public static CompanyOrganizationalUnitRowModel Convert(CompanyOrganizationvalreZa6Entity entity)
        {
            var model = new CompanyOrganizationalUnitRowModel("CompanyOrganizationvalreZa6", entity);
            FillCompanyLevelModelBase(model);
            model.CompanyOrganizationalUnit2 = entity.CompanyOrganizationalUnit2;
            model.CompanyOrganizationalUnit3 = entity.CompanyOrganizationalUnit3;
            model.CompanyOrganizationalUnit4 = entity.CompanyOrganizationalUnit4;
            model.CompanyOrganizationalUnit5 = entity.CompanyOrganizationalUnit5;
            model.CompanyOrganizationalUnit6 = entity.CompanyOrganizationalUnit6;
            return model;
        }

        /// <summary>
        /// Level 7 copies the most unit fields, 2 through 7, matching the level-7 branch of
        /// FillEntity.
        /// </summary>
        public static CompanyOrganizationalUnitRowModel Convert(CompanyOrganizationvalreZa7Entity entity)
        {
            var model = new CompanyOrganizationalUnitRowModel("CompanyOrganizationvalreZa7", entity);
            FillCompanyLevelModelBase(model);
            model.CompanyOrganizationalUnit2 = entity.CompanyOrganizationalUnit2;
            model.CompanyOrganizationalUnit3 = entity.CompanyOrganizationalUnit3;
            model.CompanyOrganizationalUnit4 = entity.CompanyOrganizationalUnit4;
            model.CompanyOrganizationalUnit5 = entity.CompanyOrganizationalUnit5;
            model.CompanyOrganizationalUnit6 = entity.CompanyOrganizationalUnit6;
            model.CompanyOrganizationalUnit7 = entity.CompanyOrganizationalUnit7;
            return model;
        }
    }
}
