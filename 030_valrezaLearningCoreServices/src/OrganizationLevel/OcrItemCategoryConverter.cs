/*
 * Maps between the category strings used for recognised OCR items and ClassificationItemType
 * values, in both directions. The two methods use the same ten pairs, so a value converted one way
 * and back returns unchanged, except for unmapped inputs. Two names differ between sides:
 * "Firstname" pairs with FirstName and "Surname" with Name.
 */
using System;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.OrganizationLevel {
    public static class OcrItemCategoryConverter {

        /// <summary>
        /// Compares with the case-sensitive, ordinal string Equals, so "firstname" or "Zipcode"
        /// fall through to None. The category must not be null, because Equals is called on it.
        /// </summary>
        public static ClassificationItemType ToClassificationItemType(string category) {

            if (category.Equals("Description")) {
                return ClassificationItemType.Description;
            }
            else if (category.Equals("Company")) {
                return ClassificationItemType.Company;
            }
            else if (category.Equals("Salutation")) {
                return ClassificationItemType.Salutation;
            }
            else if (category.Equals("Firstname")) {
                return ClassificationItemType.FirstName;
            }
            else if (category.Equals("Surname")) {
                return ClassificationItemType.Name;
            }
            else if (category.Equals("Street")) {
                return ClassificationItemType.Street;
            }
            else if (category.Equals("City")) {
                return ClassificationItemType.City;
            }
            else if (category.Equals("Country")) {
                return ClassificationItemType.Country;
            }
            else if (category.Equals("Title")) {
                return ClassificationItemType.Title;
            }
            else if (category.Equals("ZipCode")) {
                return ClassificationItemType.ZipCode;
            }

            // Any unrecognised or empty string maps to None rather than throwing.
            return ClassificationItemType.None;
        }

        /// <summary>
        /// Reverse of ToClassificationItemType. Example: ClassificationItemType.Name returns
        /// "Surname", which converts back to Name.
        /// </summary>
        public static string ToCategory(ClassificationItemType itemType) {

            if (itemType.Equals(ClassificationItemType.Description)) {
                return "Description";
            }
            else if (itemType.Equals(ClassificationItemType.Company)) {
                return "Company";
            }
            else if (itemType.Equals(ClassificationItemType.Salutation)) {
                return "Salutation";
            }
            else if (itemType.Equals(ClassificationItemType.FirstName)) {
                return "Firstname";
            }
            else if (itemType.Equals(ClassificationItemType.Name)) {
                return "Surname";
            }
            else if (itemType.Equals(ClassificationItemType.Street)) {
                return "Street";
            }
            else if (itemType.Equals(ClassificationItemType.City)) {
                return "City";
            }
            else if (itemType.Equals(ClassificationItemType.Country)) {
                return "Country";
            }
            else if (itemType.Equals(ClassificationItemType.Title)) {
                return "Title";
            }
            else if (itemType.Equals(ClassificationItemType.ZipCode)) {
                return "ZipCode";
            }

            // None and any other unmapped value give an empty string, which the other method would
            // turn back into None.
            return string.Empty;
        }

    }
}
