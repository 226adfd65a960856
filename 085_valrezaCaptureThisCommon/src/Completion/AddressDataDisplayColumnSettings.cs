/*
 * Serializable, cloneable list of address column display settings that admits only column names
 * from a fixed set. InitializeByValueNames fills it from a list of names, translating each new
 * name through the translation service resolved from the Ninject kernel and leaving existing
 * entries untouched. The other methods read or change the Selected flags, and Clone builds a new
 * list from item clones through the same filtering Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CaptureThis.Common.Completion
{
    [Serializable]
    public class AddressDataDisplayColumnSettings : List<AddressDataDisplayColumnSetting>, ICloneable
    {
        /// <summary>
        /// This hides List&lt;T&gt;.Add, which is not virtual, so the filter applies only to calls
        /// made through this type; AddRange, Insert or calls through a List reference skip it.
        /// </summary>
        public void Add(AddressDataDisplayColumnSetting setting)
        {
            // Names outside the allowed set are dropped silently: "Iban 2" is added, "Iban 6" is
            // ignored. A null setting throws NullReferenceException.
            if (!IsAllowedColumnName(setting.ValueListColumnName))
            {
                return;
            }

            base.Add(setting);
        }

        public bool IsSelected(string valueListColumnName)
        {
            // Case-sensitive match where the first entry found wins; a name with no entry counts
            // as not selected.
            AddressDataDisplayColumnSetting result = Find(item => item.ValueListColumnName.Equals(valueListColumnName));

            if (result == null)
            {
                return false;
            }

            return result.Selected;
        }

        public bool HasAnySelected()
        {
            return this.Any(item => item.Selected);
        }

        public void SetSelectedOnAllItemsTo(bool newSelectedValue)
        {
            ForEach(item => item.Selected = newSelectedValue);
        }

        /// <summary>
        /// Exact, case-sensitive match against the case labels; a null name falls to default and
        /// returns false, so entries added through Add never have a null name.
        /// </summary>
        private static bool IsAllowedColumnName(string valueListColumnName)
        {
            switch (valueListColumnName)
            {
                case "AccountNumber 2":
                case "AccountNumber 3":
                case "AccountNumber 5":
                case "AccountNumber 4":
                case "AccountNumber":
                case "BankCode 2":
                case "BankCode 3":
                case "BankCode 5":
                case "BankCode 4":
                case "BankCode":
                case "City":
                case "Company":
                case "Country":
                case "Department":
                case "Description":
                case "Email":
                case "Fax":
                case "FirstName":
                case "Iban 2":
                case "Iban 3":
                case "Iban 5":
                case "Iban 4":
                case "Iban":
                case "Phone":
                case "SalesTaxId":
                case "Salutation":
                case "Street":
                case "Surname":
                case "TaxNumber":
                case "Title":
                case "Workflowschritt 1 Benutzer":
                case "Workflowschritt 2 Benutzer":
                case "Workflowschritt 3 Benutzer":
                case "Workflowschritt 4 Benutzer":
                case "Workflowschritt 5 Benutzer":
                case "Zipcode":
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Checks the Value names against an internal list which is allowed to display. Adds only missing items to the list.
        /// </summary>
        public void InitializeByValueNames(List<string> names)
        {
            // Returning early on an empty list avoids resolving the translation service; a null
            // list throws ArgumentNullException.
            if (!names.Any())
            {
                return;
            }

            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            foreach (var name in names)
            {
                // Existing names are skipped, so repeated calls keep earlier Selected values.
                if (Exists(item=>item.ValueListColumnName == name))
                {
                    continue;
                }

                // Translation runs before Add filters the name, so disallowed names are translated
                // and then discarded.
                var toAdd = new AddressDataDisplayColumnSetting
                {
                    Selected = false,
                    ValueListColumnName = name,
                    Translation = translationService.Translate(name, name)
                };

                Add(toAdd);
                
            }
        }

        public object Clone()
        {
            var newSettings = new AddressDataDisplayColumnSettings();
            ForEach(item => newSettings.Add((AddressDataDisplayColumnSetting)item.Clone()));

            return newSettings;
        }
    }
}
