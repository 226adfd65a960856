/*
 * Holds the settings for one file load: profile, client, supplier, address type, archive ids and a
 * maximum count. The constructor fixes profile, client and address type, and it rejects an address
 * type that is not defined in the enum or a profile id of zero or below. Supplier id, archive ids
 * and the maximum can still be changed afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading {
	[System.Runtime.InteropServices.GuidAttribute("4AB458A6-F634-4E4D-93F9-B44CCFDD4892")]
	public class FileFilterCollection {
		private readonly int _profileId;
		private readonly int _clientId;
		private readonly AddressType _addressType;
		/// <summary>
		/// Stays 15 until a caller sets another value; the setter refuses zero and negatives.
		/// </summary>
		private int _maxCountAll = 15;
		private int _supplierId;

		public int ProfileId {
			get {
				return _profileId;
			}
		}
		public int MaxCountAll {
			get {
				return _maxCountAll;
			}
			set {
				if(value <= 0)
					throw new ArgumentOutOfRangeException("value", value, "Must be greater 0");
				_maxCountAll = value;
			}
		}

		public int ClientId {
			get {
				return _clientId;
			}
		}

		public FileFilterCollection(int profileId, int clientId, int supplierId, AddressType addressType) 
		{
			if (!Enum.IsDefined(typeof(AddressType), addressType))
				throw new InvalidEnumArgumentException("addressType", (int)addressType, typeof(AddressType));

			if(profileId <= 0)
				throw new ArgumentOutOfRangeException("profileId");

			// Client and supplier ids are stored as given, so zero or negative values pass.
			this._clientId = clientId;
			_profileId = profileId;
			_addressType = addressType;
			_supplierId = supplierId;
		}

		public AddressType AddressType {
			get {
				return _addressType;
			}
		}

		/// <summary>
		/// Stays null until a caller assigns a list.
		/// </summary>
		public List<string> ArchiveIds { get; set; }

		public int SupplierId {
			get { return _supplierId; }
			set { _supplierId = value; }
		}
	}
}
