/*
 * Filter mod named "Completed", with mod type Completed, that carries no criteria of its own, only
 * an on/off flag that starts active.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading {
	public class CompletedFilterMod : IFileFilterMod {
		private bool active = true;

		public string Name {
			get {
				return "Completed";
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
				return FileLoadingModType.Completed;
			}
		}

		public override string ToString() {
			return this.Name;
		}
	}
}
