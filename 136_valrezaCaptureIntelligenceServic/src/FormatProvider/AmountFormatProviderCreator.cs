/*
 * Builds fixed lists of preconfigured AmountFormatProvider instances for number, quantity, amount,
 * percent and discount fields. Every entry is made the same way: it is constructed with sixteen
 * positional arguments, then Initialize is called, then InternalName is set to the caller's
 * prefix, an underscore and the provider's Name, and finally it is added to a new list.
 * RequestAllPreDefinedFormats picks the number, percent or amount list from a field type's
 * InternalName. The quantity and discount lists are reached only through their own public methods.
 * Each call creates new provider objects and a new list, so callers can change what they receive
 * without affecting later calls.
 */
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    using System.Collections.Generic;

    public static class AmountFormatProviderCreator
    {
        /// <summary>
        /// Returns eight providers, all with true as the first argument and "%" as the eighth. The
        /// first pair has "€" as the third argument and false as the fifth. The other six have an
        /// empty third argument and set the fourth argument to 2, 2, 1, 1, 0, 0. Within each pair
        /// only the sixth argument changes, from false to true or from true to false.
        /// </summary>
        public static List<IFormatProvider> RequestDiscountFormats(string internalName)
        {
            var amountFormatProviders = new List<IFormatProvider>();

            AmountFormatProvider afp = null;
            string percentageSign = "%";
            afp = new AmountFormatProvider(true, 1031, "€", 2, false, false, "-", percentageSign, true, false, null, true, true, true, 0, 2);

            // Initialize runs before Name is read on the lines below, so InternalName is built
            // from the Name the provider holds after initialization. For example, the prefix
            // "Amount" and a Name of "N" give "Amount_N".
            afp.Initialize();
            string name = afp.Name;
            // The prefix is the caller's internalName, so the same setup under two prefixes gives
            // two different InternalName values. A null prefix concatenates as an empty string,
            // which gives "_" followed by the Name.
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            // The variable is reused for the next entry. The previous instance is already in the
            // list, so reassigning the variable neither removes nor changes that entry.
            afp = new AmountFormatProvider(true, 1031, "€", 2, false, true, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            name = afp.ToString();

            afp = new AmountFormatProvider(true, 1031, "", 2, true, true, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 2, true, false, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 1, true, true, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 1, true, false, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 0, true, true, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 0, true, false, "-", percentageSign, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            return amountFormatProviders;
        }

        /// <summary>
        /// Returns two providers with false as the first argument, empty third and eighth arguments
        /// and 0 as the fourth. They differ only in the sixth argument.
        /// </summary>
        public static List<IFormatProvider> RequestNumberFormats(string internalName)
        {
            var amountFormatProviders = new List<IFormatProvider>();
            var afp = new AmountFormatProvider(false, 1031, "", 0, true, true, "-", "", true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 0, true, false, "-", "", true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);
            return amountFormatProviders;
        }

        /// <summary>
        /// Returns nine providers, all with false as the first argument and empty third and eighth
        /// arguments. The fourth argument runs 0, 3, 0, 2, 2, 3, 1, 1, 2. Only the fourth entry has
        /// false as the fifth argument. The last entry repeats the fifth entry's arguments but also
        /// sets NoDigitsBeforeSeperator.
        /// </summary>
        public static List<IFormatProvider> RequestQuantityFormats(string internalName)
        {
            var amountFormatProviders = new List<IFormatProvider>();
            AmountFormatProvider afp = null;
            string percent = "";
            afp = new AmountFormatProvider(false, 1031, "", 0, true, true, "-", "", true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 3, true, false, "-", "", true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 0, true, false, "-", "", true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 2, false, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 2, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            // The seventh argument here is empty instead of "-". No other entry in these lists
            // does this.
            afp = new AmountFormatProvider(false, 1031, "", 3, true, false, "", "", true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 1, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 1, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 2, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            // NoDigitsBeforeSeperator is set after construction and before Initialize. Initialize
            // therefore runs with the flag in place, and so does the Name read for InternalName.
            // Without the flag this entry would be set up exactly like the fifth one.
            afp.NoDigitsBeforeSeperator = true;
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);
            return amountFormatProviders;
        }

        /// <summary>
        /// Returns thirteen providers. This is also the list RequestAllPreDefinedFormats returns
        /// for any unrecognized field type. The first eight have false as the first argument and 2,
        /// 2, 2, 2, 1, 1, 1, 1 as the fourth, with "€" on the first pair and on the first pair that
        /// uses 1. The next four switch the first argument to true and use 0 as the fourth: first a
        /// "€" pair, then an empty pair. The last entry matches the third but sets
        /// NoDigitsBeforeSeperator.
        /// </summary>
        public static List<IFormatProvider> RequestAmountFormats(string internalName)
        {
            var amountFormatProviders = new List<IFormatProvider>();
            AmountFormatProvider afp = null;
            string percent = "";
            afp = new AmountFormatProvider(false, 1031, "€", 2, false, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "€", 2, false, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 2, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 2, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "€", 1, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "€", 1, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 1, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 1, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            // From here the first argument is true, as in the percent and discount lists, while
            // the eighth argument stays empty.
            afp = new AmountFormatProvider(true, 1031, "€", 0, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "€", 0, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 0, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(true, 1031, "", 0, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            afp = new AmountFormatProvider(false, 1031, "", 2, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            // As in the quantity list, the flag must be set before Initialize and before Name is
            // read, so that both see it.
            afp.NoDigitsBeforeSeperator = true;
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            return amountFormatProviders;
        }

        /// <summary>
        /// Dispatches on the field type's InternalName using exact, case-sensitive matching.
        /// "Number" and "Percent" get their own lists. Every other value gets the amount list,
        /// including a null InternalName, because a string switch sends null to default. The same
        /// InternalName becomes the prefix of each returned provider's InternalName. A null
        /// fieldType throws NullReferenceException when InternalName is read.
        /// </summary>
        public static List<IFormatProvider> RequestAllPreDefinedFormats(FieldType fieldType)
        {
            switch (fieldType.InternalName)
            {
                case "Number":
                    return RequestNumberFormats(fieldType.InternalName);

                case "Percent":
                    return RequestPercentFormats(fieldType.InternalName);

                default:
                    return RequestAmountFormats(fieldType.InternalName);
            }
        }

        /// <summary>
        /// Returns six providers with true as the first argument, an empty third argument and "%"
        /// as the eighth. The fourth argument steps 2, 2, 1, 1, 0, 0, and the sixth alternates true
        /// and false. Each entry uses its own variable, but the steps are the same as elsewhere:
        /// initialize, name, then add.
        /// </summary>
        private static List<IFormatProvider> RequestPercentFormats(string internalName)
        {
            var amountFormatProviders = new List<IFormatProvider>();
            string percent = "%";
            var afp = new AmountFormatProvider(true, 1031, "", 2, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp.Initialize();
            afp.InternalName = internalName + "_" + afp.Name;
            amountFormatProviders.Add(afp);

            var afp1 = new AmountFormatProvider(true, 1031, "", 2, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp1.Initialize();
            afp1.InternalName = internalName + "_" + afp1.Name;
            amountFormatProviders.Add(afp1);

            var afp2 = new AmountFormatProvider(true, 1031, "", 1, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp2.Initialize();
            afp2.InternalName = internalName + "_" + afp2.Name;
            amountFormatProviders.Add(afp2);

            var afp3 = new AmountFormatProvider(true, 1031, "", 1, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp3.Initialize();
            afp3.InternalName = internalName + "_" + afp3.Name;
            amountFormatProviders.Add(afp3);

            var afp4 = new AmountFormatProvider(true, 1031, "", 0, true, true, "-", percent, true, false, null, true, true, true, 0, 2);
            afp4.Initialize();
            afp4.InternalName = internalName + "_" + afp4.Name;
            amountFormatProviders.Add(afp4);

            var afp5 = new AmountFormatProvider(true, 1031, "", 0, true, false, "-", percent, true, false, null, true, true, true, 0, 2);
            afp5.Initialize();
            afp5.InternalName = internalName + "_" + afp5.Name;
            amountFormatProviders.Add(afp5);

            return amountFormatProviders;
        }
    }
}
