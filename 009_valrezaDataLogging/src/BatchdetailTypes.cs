/*
 * Maps rows of dbo.BatchdetailTypes, each an identity key and a required name, to objects whose
 * Batchdetail set holds the detail rows that use that key. Adding a Batchdetail to the set assigns
 * its BatchdetailTypes property, and removing one clears it, through the callbacks wired in the
 * constructor. Setters raise the changing and changed events around each real change.
 */
namespace valreza.Data.Logging
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.BatchdetailTypes")]
	public partial class BatchdetailTypes : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BatchdetailType;
		
		private string _Name;
		
		private EntitySet<Batchdetail> _Batchdetail;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnBatchdetailTypeChanging(int value);
    partial void OnBatchdetailTypeChanged();
    partial void OnNameChanging(string value);
    partial void OnNameChanged();
    #endregion
		
		public BatchdetailTypes()
		{
			this._Batchdetail = new EntitySet<Batchdetail>(new Action<Batchdetail>(this.attach_Batchdetail), new Action<Batchdetail>(this.detach_Batchdetail));
			OnCreated();
		}
		
		/// <summary>
		/// The key is an int here, while Batchdetail.BatchdetailType is nullable, so a detail may
		/// have no type at all. The value is generated by the database and read back after an
		/// insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BatchdetailType", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int BatchdetailType
		{
			get
			{
				return this._BatchdetailType;
			}
			set
			{
				if ((this._BatchdetailType != value))
				{
					this.OnBatchdetailTypeChanging(value);
					this.SendPropertyChanging();
					this._BatchdetailType = value;
					this.SendPropertyChanged("BatchdetailType");
					this.OnBatchdetailTypeChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false marks the name as non-nullable in the mapping. The setter itself accepts
		/// null and does not check the 100-character limit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.OnNameChanging(value);
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
					this.OnNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BatchdetailTypes_Batchdetail", Storage="_Batchdetail", ThisKey="BatchdetailType", OtherKey="BatchdetailType")]
		public EntitySet<Batchdetail> Batchdetail
		{
			get
			{
				return this._Batchdetail;
			}
			set
			{
				// Assign keeps the same set object, so the attach and detach callbacks stay wired
				// to it.
				this._Batchdetail.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_Batchdetail(Batchdetail entity)
		{
			this.SendPropertyChanging();
			// Setting the detail's reference copies this key into the detail's nullable
			// BatchdetailType. Detaching sets that field to null.
			entity.BatchdetailTypes = this;
		}
		
		private void detach_Batchdetail(Batchdetail entity)
		{
			this.SendPropertyChanging();
			entity.BatchdetailTypes = null;
		}
	}
}
