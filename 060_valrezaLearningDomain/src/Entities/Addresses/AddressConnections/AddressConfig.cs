using System;

using valreza.CaptureThis.Common;

namespace valreza.Learning.Domain.Entities.Addresses.AddressConnections
{
    /// <summary>
    /// Variables
    /// AdrDefFehlt
    /// AdrDefFehltDatum
    /// AdrDefFehltZeit
    /// Adrdoc
    /// Adrdv
    /// AdrdverfDatum
    /// AdrErfassungDurch
    /// AdrErfassungVon
    /// AdrErkFehlt
    /// AdrErkFehltDatum
    /// AdrErkFehltZeit
    /// AdrLieferant
    /// AdrMandant
    /// AdrPlan
    /// AdrPlanGNummer
    /// AdrPlanID
    /// AdrPlanNummer
    /// AdrPosten
    /// AdrPruefFehlt
    /// AdrPruefFehltDatum
    /// AdrPruefFehltZeit
    /// AdrRechaendDatum
    /// AdrRechaendDurch
    /// AdrRechaendVon
    /// AdrRechdatum
    /// AdrRegelung
    /// AdrRegelungDatum
    /// AdrRegISIN
    /// AdrSyrmetat1..250
    /// AdrSyrmetdd1..250
    /// AdrSyrmetddT1..250
    /// AdrSyrmetkg1..250
    /// AdrSyrmetkgT1..250
    /// AdrSyrmetoehj1..250
    /// AdrSyrmetst1..250
    /// AdrSyrmettf1..250
    /// AdrSyrmettg1..250
    /// AdrTitelfarbe
    /// AdrTitelfarbqueue
    /// AdrTransfdoca
    /// AdrTransfdocp
    /// AdrTraufdd
    /// AdrTrdvgualt
    /// AdrTremet
    /// AdrTrvrud
    /// AdrUmsatz
    /// AdrVerfahrensnummer
    /// AdrWaehrung
    /// AdrZerlegProbNeu
    /// AdrZerlegprobneustueckid
    /// 
    /// zAdrLand
    /// zAdrLstEps
    /// zAdrMsg
    /// zAdrMsgDatum
    /// zAdrMsgWriteBarcode
    /// zAdrMsgWriteColor
    /// </summary>
    [Serializable]
    public class AddressConfig : EntityBase, ICloneable
    {
        /// <summary>
        /// remote configuration are loaded and reloaded.
        /// This is fatal if one is edited fpor example and loaded again.
        /// More elegant and/or flexible would be:
        /// max age of local copy; confirmation before reloading...
        /// 
        /// Or disabling at training...
        /// </summary>
        public static bool? DisableAutomaticReload { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This replaces any existing Data, so earlier connection settings are lost.
        /// </summary>
        public void CreateDefaultAddressConnectionConfiguration()
        {
            Data = new AddressConnectionConfiguration();
            Data.UseValrezaConnection = true;
            Data.AccessRights = AccessRights.READ;
        }

        /// <summary>
        /// <see cref="valreza.Learning.Domain.Entities.Supplier.SupplierConfig"/> are directly stored in XML.
        /// There is no need to introduce a group clip: it is only the objektliste where they report as a string list.
        /// Not for the communication with the system.
        /// This can be used to indicate whether a confguration can be used in CT (=enabled)
        /// </summary>
        public AddressConnectionConfiguration Data { get; set; }

        /// <summary>
        /// If this it not 'Database' then no database connection will be established.
        /// If no workflow is active then we are required to configure it when configuring the application.
        /// </summary>
        public AddressConfigurationType AddressConfigurationType
        {
            get { return _addressConfigurationType; }
            set { _addressConfigurationType = value; }
        }

        public string Name { get; set; }

        /// <summary>
        /// A new AddressConfig defaults to Database.
        /// </summary>
        private AddressConfigurationType _addressConfigurationType = AddressConfigurationType.Database;

        /// <summary>
        /// Clone the entity, so it doesn't reference any of the child objects of the old one.
        /// </summary>
        /// <returns>Clone of this address config.</returns>
        public object Clone()
        {
            // Data is cloned deeply through WriteDataTo, so editing the clone's Data never touches
            // the original.
            var clone = new AddressConfig();
            this.WriteDataTo(clone);
            return clone;
        }

        /// <summary>
        /// Writes the data from this object into another address config instance.
        /// </summary>
        /// <param name="target">The target instance where the data from this instance is written to.</param>
        public void WriteDataTo(AddressConfig target)
        {
            target.Id = Id;
            target.Name = Name;
            target.AddressConfigurationType = AddressConfigurationType;
            target.LastChangeOn = LastChangeOn;
            target.IsDefault = IsDefault;
            // A null Data stays null in the target instead of getting a default configuration.
            target.Data = Data != null ? (AddressConnectionConfiguration)Data.Clone() : null;
        }

        /// <summary>
        /// Compares the values of two instances, not the memberwise hash.
        /// </summary>
        /// <param name="other">The other instance.</param>
        /// <returns>True if the two objects are equal.</returns>
        public bool CompareTo(AddressConfig other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.Id != other.Id)
            {
                return false;
            }

            if (this.LastChangeOn != other.LastChangeOn)
            {
                return false;
            }

            // The two checks on null Data make sure the Data.CompareTo call below is only reached
            // when both sides have Data.
            if (this.Data == null && other.Data != null)
            {
                return false;
            }

            if (this.Data != null && other.Data == null)
            {
                return false;
            }

            if (this.Name != other.Name)
            {
                return false;
            }

            if (this._addressConfigurationType != other._addressConfigurationType)
            {
                return false;
            }

            if (this.IsDefault != other.IsDefault)
            {
                return false;
            }

            if (this.Data != null && !this.Data.CompareTo(other.Data))
            {
                return false;
            }

            return true;
        }

        public bool IsDefault { get; set; }
    }
}
