using System;

namespace valreza.Learning.Domain.Entities.Recognition
{
	/// <summary>
	/// Zwischenspeicher-Feld
	/// </summary>
	[Serializable]
	public sealed class CacheField : FieldTableBase
	{
		private string fieldValue;
		private string originalFieldValue;
		private DateTime trainingDate;
		private int userId;

		/// <summary>
		/// Der Wert des Feldes
		/// </summary>
		public string FieldValue
		{
			get{ return fieldValue; }
			set{ fieldValue = value; }
		}

		/// <summary>
		/// Der ursprüngliche Wert des Feldes
		/// </summary>
		public string OriginalFieldValue
		{
			get{ return originalFieldValue; }
			set{ originalFieldValue = value; }
		}
		
		/// <summary>
		/// Trainingszeitpunkt
		/// </summary>
		public DateTime TrainingDate
		{
			get{ return trainingDate; }
			set{ trainingDate = value; }
		}
		
		/// <summary>
		/// Benutzer
		/// </summary>
		public int UserId
		{
			get{ return userId; }
			set{ userId = value; }
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		public CacheField(int id)
		{
			this.Id		= id;
		}
		

		/// <summary>
		/// Konstruktor
		/// </summary>
		public CacheField()
			: this(-1)
		{
		}


		public override string ToString()
		{
			// Shows only the field value. A null value gives "FieldValue: " with nothing after it.
			return string.Format("FieldValue: {0}",this.FieldValue);
		}
	}
}
