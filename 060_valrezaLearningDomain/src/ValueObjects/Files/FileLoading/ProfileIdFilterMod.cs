/*
 * Filter mod named "ProfileId", with mod type ProfileId, carrying a profile id that is set in the
 * constructor and can still be changed through its property; it starts active.
 */
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;

namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading {
	public class ProfileIdFilterMod : IFileFilterMod {
		private bool active = true;
		private int profileId;

		public string Name {
			get {
				return "ProfileId";
			}
		}

		public bool Active {
			get {
				return this.active;
			}
			set {
				this.active = value;
			}
		}

		public FileLoadingModType modType {
			get {
				return FileLoadingModType.ProfileId;
			}
		}

		public int ProfileId {
			get {
				return this.profileId;
			}
			set {
				this.profileId = value;
			}
		}

		/// <summary>
		/// Any integer is stored here.
		/// </summary>
		public ProfileIdFilterMod(int profileId) {
			this.ProfileId = profileId;
		}

		public override string ToString() {
			return this.Name;
		}
	}
}
