#pragma warning disable 1591

namespace valreza.Data.Logging
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Testsetbatches")]
	public class Testsetbatch : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _TestsetbatchId;
		
		private int _BatchId;
		
		private int _TestsetId;
		
		private int _Lcid;
		
		private bool _Active;
		
		private int _Page;

		private bool _setLcid;

		private EntityRef<Batch> _Batch;
		
		private EntityRef<Testset> _Testset;
		
		public Testsetbatch()
		{
			this._Batch = default(EntityRef<Batch>);
			this._Testset = default(EntityRef<Testset>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TestsetbatchId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int TestsetbatchId
		{
			get
			{
				return this._TestsetbatchId;
			}
			set
			{
				if ((this._TestsetbatchId != value))
				{
					this.SendPropertyChanging();
					this._TestsetbatchId = value;
					this.SendPropertyChanged("TestsetbatchId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BatchId", DbType="Int NOT NULL")]
		public int BatchId
		{
			get
			{
				return this._BatchId;
			}
			set
			{
				if ((this._BatchId != value))
				{
					if (this._Batch.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._BatchId = value;
					this.SendPropertyChanged("BatchId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TestsetId", DbType="Int NOT NULL")]
		public int TestsetId
		{
			get
			{
				return this._TestsetId;
			}
			set
			{
				if ((this._TestsetId != value))
				{
					if (this._Testset.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TestsetId = value;
					this.SendPropertyChanged("TestsetId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Lcid", DbType="Int NOT NULL")]
		public int Lcid
		{
			get
			{
				return this._Lcid;
			}
			set
			{
				if ((this._Lcid != value))
				{
					this.SendPropertyChanging();
					this._Lcid = value;
					this.SendPropertyChanged("Lcid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit NOT NULL")]
		public bool Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Page", DbType="Int NOT NULL")]
		public int Page
		{
			get
			{
				return this._Page;
			}
			set
			{
				if ((this._Page != value))
				{
					this.SendPropertyChanging();
					this._Page = value;
					this.SendPropertyChanged("Page");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_setLcid", DbType="Bit NOT NULL")]
		public bool setLcid
		{
			get
			{
				return this._setLcid;
			}
			set
			{
				if ((this._setLcid != value))
				{
					this.SendPropertyChanging();
					this._setLcid = value;
					this.SendPropertyChanged("setLcid");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Testsetbatch", Storage="_Batch", ThisKey="BatchId", OtherKey="BatchId", IsForeignKey=true)]
		public Batch Batch
		{
			get
			{
				return this._Batch.Entity;
			}
			set
			{
				Batch previousValue = this._Batch.Entity;
				if (((previousValue != value) 
							|| (this._Batch.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Batch.Entity = null;
						previousValue.Testsetbatch.Remove(this);
					}
					this._Batch.Entity = value;
					if ((value != null))
					{
						value.Testsetbatch.Add(this);
						this._BatchId = value.BatchId;
					}
					else
					{
						this._BatchId = default(int);
					}
					this.SendPropertyChanged("Batch");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Testset_Testsetbatch", Storage="_Testset", ThisKey="TestsetId", OtherKey="TestsetId", IsForeignKey=true)]
		public Testset Testset
		{
			get
			{
				return this._Testset.Entity;
			}
			set
			{
				Testset previousValue = this._Testset.Entity;
				if (((previousValue != value) 
							|| (this._Testset.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Testset.Entity = null;
						previousValue.Testsetbatch.Remove(this);
					}
					this._Testset.Entity = value;
					if ((value != null))
					{
						value.Testsetbatch.Add(this);
						this._TestsetId = value.TestsetId;
					}
					else
					{
						this._TestsetId = default(int);
					}
					this.SendPropertyChanged("Testset");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Testsets")]
	public class Testset : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _TestsetId;
		
		private string _Name;

		private bool _isDefault;

		private bool _setLcid;

		private int _HistoryId;

		private EntitySet<Testsetbatch> _Testsetbatch;
		
		public Testset()
		{
			this._Testsetbatch = new EntitySet<Testsetbatch>(new Action<Testsetbatch>(this.attach_Testsetbatch), new Action<Testsetbatch>(this.detach_Testsetbatch));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TestsetId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int TestsetId
		{
			get
			{
				return this._TestsetId;
			}
			set
			{
				if ((this._TestsetId != value))
				{
					this.SendPropertyChanging();
					this._TestsetId = value;
					this.SendPropertyChanged("TestsetId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NChar(200) NOT NULL", CanBeNull=false)]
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
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isDefault", DbType="Bit NOT NULL")]
		public bool isDefault
		{
			get
			{
				return this._isDefault;
			}
			set
			{
				if ((this._isDefault != value))
				{
					this.SendPropertyChanging();
					this._isDefault = value;
					this.SendPropertyChanged("isDefault");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_setLcid", DbType="Bit NOT NULL")]
		public bool setLcid
		{
			get
			{
				return this._setLcid;
			}
			set
			{
				if ((this._setLcid != value))
				{
					this.SendPropertyChanging();
					this._setLcid = value;
					this.SendPropertyChanged("setLcid");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HistoryId", DbType="Int NOT NULL")]
		public int HistoryId
		{
			get
			{
				return this._HistoryId;
			}
			set
			{
				if ((this._HistoryId != value))
				{
					this.SendPropertyChanging();
					this._HistoryId = value;
					this.SendPropertyChanged("HistoryId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Testset_Testsetbatch", Storage="_Testsetbatch", ThisKey="TestsetId", OtherKey="TestsetId")]
		public EntitySet<Testsetbatch> Testsetbatch
		{
			get
			{
				return this._Testsetbatch;
			}
			set
			{
				this._Testsetbatch.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_Testsetbatch(Testsetbatch entity)
		{
			this.SendPropertyChanging();
			entity.Testset = this;
		}
		
		private void detach_Testsetbatch(Testsetbatch entity)
		{
			this.SendPropertyChanging();
			entity.Testset = null;
		}
	}
}
#pragma warning restore 1591
