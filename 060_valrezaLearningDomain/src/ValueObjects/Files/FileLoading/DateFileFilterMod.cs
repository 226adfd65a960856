/*
 * Date-range filter mod named "Date", with mod type Date, holding a start bound, an end bound and
 * an active flag; both constructors set it active.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading {
	using System;

	/// <summary>
	/// FileFilter contains ScanningDate Filtering restriction
	/// </summary>
	public class DateFileFilterMod : IFileFilterMod {
		private bool active;
		private DateTime startDate;
		private DateTime endDate;

		/// <summary>
		/// Name of the date mod
		/// </summary>
		public string Name {
			get {
				return "Date";
			}
		}

		public DateTime StartDate {
			get {
				return this.startDate;
			}
			set {
				this.startDate = value;
			}
		}

		public DateTime EndDate {
			get {
				return this.endDate;
			}
			set {
				this.endDate = value;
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
				return FileLoadingModType.Date;
			}
		}

		/// <summary>
		/// The default bounds run from that early date up to DateTime.MaxValue, so an instance that
		/// is never configured leaves the range wide open.
		/// </summary>
		public DateFileFilterMod() {
			this.active = true;
			this.endDate = DateTime.MaxValue;
			this.startDate = new DateTime(1753, 1, 1); // SQL min date
		}

		/// <summary>
		/// Both bounds are stored as given.
		/// </summary>
		public DateFileFilterMod(DateTime startDate, DateTime endDate) {
			this.active = true;
			this.endDate = endDate;
			this.startDate = startDate;
		}

		public override string ToString() {
			return this.Name;
		}
	}
}
