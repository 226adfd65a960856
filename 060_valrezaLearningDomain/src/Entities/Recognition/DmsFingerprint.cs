using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
	/// <summary>
	/// FP, der die Daten und den DMS-Namen beinhaltet
	/// </summary>
	[Serializable]
	public class DmsFingerprint : EntityBase, ICloneable
	{
		#region Member
		private string dmsName;
		private Fingerprint fingerprint;
		private int fingerprintId;
		private int fileId;
		#endregion

		#region public
        public override string ToString()
        {
            // A null or empty name shows the fixed text instead of an empty string.
            if(!string.IsNullOrEmpty(dmsName)) 
                return dmsName; 

            return "Kein Name definiert";
        }

        /// <summary>
        /// Der Dokumenttyp
        /// </summary>
        public string DmsName
		{
			get{ return dmsName; }
			set{ dmsName = value; }
		}

		/// <summary>
		/// Der Fingerprint
		/// </summary>
		public Fingerprint Data
		{
			get{ return fingerprint; }
			set{ fingerprint = value; }
		}

		/// <summary>
		/// Id des Fingerprints
		/// </summary>
		public int FingerprintId
		{
			get
			{
				return this.fingerprintId;
			}
			set
			{
				this.fingerprintId = value;
			}
		}
		
		/// <summary>
		/// Id der Datei am DMS-System
		/// </summary>
		public int FileId
		{
			get{ return fileId; }
			set{ fileId = value; }
		}

		/// <summary>
		/// Ist dieses DocType als unbekannt markiert
		/// </summary>
		public bool IsUnknownDms { get; set; }
		#endregion


		/// <summary>
		/// ctor
		/// </summary>
		public DmsFingerprint()
		{
		}


		#region ICloneable Members

		/// <summary>
		/// Copies Id, DmsName, FingerprintId, FileId and IsUnknownDms, and copies Data through its own Clone. A
		/// null Data stays null in the copy.
		/// </summary>
		public object Clone()
		{
			var target = new DmsFingerprint();

			if (fingerprint != null)
			{
				// Cloning gives the target its own Fingerprint object rather than the same
				// reference.
				target.fingerprint = (Fingerprint)fingerprint.Clone();
			}

			target.fingerprintId = this.fingerprintId;
			target.Id = this.Id;
			target.dmsName = this.dmsName;
			target.FileId = this.FileId;
			target.IsUnknownDms = this.IsUnknownDms;

			return target;
		}

		#endregion

	}
}
