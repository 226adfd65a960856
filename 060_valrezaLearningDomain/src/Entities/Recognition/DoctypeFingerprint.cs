using System;
using valreza.CaptureThis.Common.Fingerprints;


namespace valreza.Learning.Domain.Entities.Recognition
{
	/// <summary>
	/// Dokumenttyp-Fingerprint, der die Daten (Merkmale) und den Dokumenttyp beinhaltet
	/// </summary>
	[Serializable]
	public class DoctypeFingerprint : ICloneable
	{
		#region Member
		private string name;
		private int doctypeId;
		private IFingerprint fingerprint;
		private bool inDatabase;
		private int fingerprintId;
		private int variantId;
		#endregion

		#region public
        public override string ToString()
        {
            // A null or empty name shows the fixed text instead of an empty string.
            if(!string.IsNullOrEmpty(name))
                return name;

            return "Kein Name definiert";
        }

        /// <summary>
        /// Der Dokumenttyp
        /// </summary>
        public string Name
		{
			get{ return name; }
			set{ name = value; }
		}

		/// <summary>
		/// Der Dokumenttyp
		/// </summary>
		public int DoctypeId
		{
			get{ return doctypeId; }
			set{ doctypeId = value; }
		}
		
		/// <summary>
		/// Der Fingerprint
		/// </summary>
		public IFingerprint Fingerprint
		{
			get{ return fingerprint; }
			set{ fingerprint = value; }
		}
		
		/// <summary>
		/// Gibt an, ob Fingerprint in der Datenbank gespeichert ist
		/// </summary>
		public bool InDatabase
		{
			get{ return inDatabase; }
			set{ inDatabase = value; }
		}

		/// <summary>
		/// Id des Fingerprints
		/// </summary>
		public int FingerprintId
		{
			get{ return fingerprintId; }
			set{ fingerprintId = value; }
		}

		/// <summary>
		/// Id der Variante
		/// </summary>
		public int VariantId
		{
			get{ return variantId; }
			set{ variantId = value; }
		}
		#endregion


		#region ICloneable Members

		/// <summary>
		/// Copies the ids, the name and InDatabase, and clones the fingerprint so the copy does not
		/// hold the same reference.
		/// </summary>
		public object Clone()
		{
			var target = new DoctypeFingerprint();

			target.doctypeId = this.doctypeId;
			target.fingerprintId = this.fingerprintId;
			target.InDatabase = this.InDatabase;

			// A null fingerprint stays null in the copy.
			if( fingerprint != null )
				target.fingerprint = (Fingerprint)((ICloneable)this.fingerprint).Clone();
			
			target.variantId = this.variantId;
			target.name = this.name;

			return target;
		}

		#endregion
	}
}
