/*
 * Maps one address to an external number, a client, an address-config mapping and a supplier, plus
 * organisational-unit strings. The class controls its own binary serialization. GetObjectData
 * writes each non-public instance field of EntityBase and of this class, except [NonSerialized]
 * ones, under the field's name. The serialization constructor reads entries back by those same
 * names. Auto-properties store their values in such backing fields, so the properties travel as
 * those fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace valreza.Learning.Domain.Entities.Addresses
{
    [Serializable]
    public class AddressMapping : EntityBase, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddressMapping"/> class.
        /// </summary>
        /// <param name="info">
        /// The serialization info  <see cref="SerializationInfo"/>.
        /// </param>
        /// <param name="context">
        /// The streaming context.
        /// </param>
        public AddressMapping(SerializationInfo info, StreamingContext context)
        {
            // Field lookup by name. EntityBase's private fields must be read from
            // typeof(EntityBase), because reflection on the derived type does not return a base
            // class's private fields. [NonSerialized] fields are left out, so an entry with such a
            // name is ignored. If a name repeats, the first field found is kept.
            var dict = new Dictionary<string, FieldInfo>();

            var fields1 = typeof(EntityBase).GetFields(
                BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var fieldInfo in fields1)
            {
                if (fieldInfo.GetCustomAttribute<NonSerializedAttribute>() == null && !dict.ContainsKey(fieldInfo.Name))
                {
                    dict.Add(fieldInfo.Name, fieldInfo);
                }
            }

            var fields2 = typeof(AddressMapping).GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var fieldInfo in fields2)
            {
                if (fieldInfo.GetCustomAttribute<NonSerializedAttribute>() == null && !dict.ContainsKey(fieldInfo.Name))
                {
                    dict.Add(fieldInfo.Name, fieldInfo);
                }
            }

            // Entries with no matching field are skipped. Fields with no entry keep their initial
            // values; for example, ObjectCreation keeps the DateTime.Now set by EntityBase's
            // initializer.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                if (!dict.TryGetValue(entry.Name, out var fieldInfo))
                {
                    continue;
                }

                // The CompanyOrganizationalUnit3 backing field is set only when the stored value's
                // type is string. An entry of any other type is dropped, and the property stays
                // null.
                if (entry.Name == "<CompanyOrganizationalUnit3>k__BackingField")
                {
                    if (entry.ObjectType == typeof(string))
                    {
                        fieldInfo.SetValue(this, entry.Value);
                    }
                }
                else
                {
                    // SetValue needs the stored value to fit the field's type; a mismatch throws
                    // ArgumentException.
                    fieldInfo.SetValue(this, entry.Value);
                }
            }
        }

        /// <summary>
        /// Writes the same field set the constructor looks up, in the same order: EntityBase first,
        /// then this class. Each name may appear only once in a SerializationInfo, because AddValue
        /// throws on a repeated name.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var enumerable1 = typeof(EntityBase).GetFields(
                    BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var fieldInfo in enumerable1)
            {
                if (fieldInfo.GetCustomAttribute<NonSerializedAttribute>() == null)
                {
                    info.AddValue(fieldInfo.Name, fieldInfo.GetValue(this));
                }
            }

            var enumerable2 = typeof(AddressMapping).GetFields(
                    BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var fieldInfo in enumerable2)
            {
                if (fieldInfo.GetCustomAttribute<NonSerializedAttribute>() == null)
                {
                    info.AddValue(fieldInfo.Name, fieldInfo.GetValue(this));
                }
            }
        }

        /// <summary>
        /// Sets the five identifying values; ExternalNumber2 and the organisational-unit strings
        /// stay null.
        /// </summary>
        public AddressMapping(int addressId, string externalNumber, int clientId, int addressConfigMappingId, int supplierId)
        {
            AddressId = addressId;
            ExternalNumber = externalNumber;
            ClientId = clientId;
            AddressConfigMappingId = addressConfigMappingId;
            SupplierId = supplierId;
        }

        public AddressMapping()
        {
        }

        public int AddressId { get; set; }
        public string ExternalNumber { get; set; }
        public string ExternalNumber2 { get; set; }
        public int ClientId { get; set; }
        public string CompanyOrganizationalUnit2 { get; set; }
        public string CompanyOrganizationalUnit3 { get; set; }
        public string CompanyOrganizationalUnit4 { get; set; }
        public string CompanyOrganizationalUnit5 { get; set; }
        public string CompanyOrganizationalUnit6 { get; set; }
        public string CompanyOrganizationalUnit7 { get; set; }
        public int AddressConfigMappingId { get; set; }
        public int SupplierId { get; set; }

        public override string ToString()
        {
            return string.Format("ExternalNumber: {0}, ClientId: {1}, AddressId: {2}, SupplierId: {3}",
                this.ExternalNumber, this.ClientId, this.AddressId, this.SupplierId);
        }
    }
}
