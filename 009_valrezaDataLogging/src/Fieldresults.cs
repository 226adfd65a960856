/*
 * Maps each row of dbo.Fieldresults to a Fieldresult, a leaf row that refers to three parents: a
 * Batch by BatchId, a Batchdetail by BatchDetailId and a Field by FieldId. All three are
 * non-nullable int keys. The row owns no child sets, so its constructor only leaves the three
 * references unloaded. For each parent, the key can be set directly while the reference is
 * untouched, or set through the reference property, which also moves the row between the parents'
 * Fieldresult sets. Once a reference is loaded or assigned, setting a different key throws. Every
 * real change is announced through PropertyChanging before it and PropertyChanged after it.
 */
namespace valreza.Data.Logging
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Fieldresults")]
	public partial class Fieldresult : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One changing argument with an empty name, shared across instances, so no allocation
		/// happens per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// This is a 64-bit key, unlike the int keys of the other mapped tables.
		/// </summary>
		private long _FieldresultId;
		
		private int _BatchId;
		
		private int _FieldId;
		
		private string _Fieldname;
		
		private string _Fieldvalue;
		
		private bool _Multifield;
		
		private string _Arrayname;
		
		private System.Nullable<int> _Arrayindex;
		
		private System.Nullable<System.Guid> _Identifier;
		
		private int _BatchDetailId;
		
		private string _Region;
		
		private int _Page;
		
		private string _Batchname;
		
		private string _AlternativeFieldvalue;
		
		/// <summary>
		/// The three parent references are independent. Assigning Batchdetail changes only
		/// BatchDetailId and assigning Batch changes only BatchId, so no code here makes the two
		/// agree.
		/// </summary>
		private EntityRef<Batchdetail> _Batchdetail;
		
		private EntityRef<Batch> _Batch;
		
		private EntityRef<Field> _Field;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnFieldresultIdChanging(long value);
    partial void OnFieldresultIdChanged();
    partial void OnBatchIdChanging(int value);
    partial void OnBatchIdChanged();
    partial void OnFieldIdChanging(int value);
    partial void OnFieldIdChanged();
    partial void OnFieldnameChanging(string value);
    partial void OnFieldnameChanged();
    partial void OnFieldvalueChanging(string value);
    partial void OnFieldvalueChanged();
    partial void OnMultifieldChanging(bool value);
    partial void OnMultifieldChanged();
    partial void OnArraynameChanging(string value);
    partial void OnArraynameChanged();
    partial void OnArrayindexChanging(System.Nullable<int> value);
    partial void OnArrayindexChanged();
    partial void OnIdentifierChanging(System.Nullable<System.Guid> value);
    partial void OnIdentifierChanged();
    partial void OnBatchDetailIdChanging(int value);
    partial void OnBatchDetailIdChanged();
    partial void OnRegionChanging(string value);
    partial void OnRegionChanged();
    partial void OnPageChanging(int value);
    partial void OnPageChanged();
    partial void OnBatchnameChanging(string value);
    partial void OnBatchnameChanged();
    partial void OnAlternativeFieldvalueChanging(string value);
    partial void OnAlternativeFieldvalueChanged();
    #endregion
		
		/// <summary>
		/// Leaving the references at their defaults lets the three key setters run on a new object
		/// without throwing.
		/// </summary>
		public Fieldresult()
		{
			this._Batchdetail = default(EntityRef<Batchdetail>);
			this._Batch = default(EntityRef<Batch>);
			this._Field = default(EntityRef<Field>);
			OnCreated();
		}
		
		/// <summary>
		/// The database generates this identity key and it is read back after an insert. A new
		/// object holds 0 until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FieldresultId", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long FieldresultId
		{
			get
			{
				return this._FieldresultId;
			}
			set
			{
				if ((this._FieldresultId != value))
				{
					this.OnFieldresultIdChanging(value);
					this.SendPropertyChanging();
					this._FieldresultId = value;
					this.SendPropertyChanged("FieldresultId");
					this.OnFieldresultIdChanged();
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
				// For example, after fr.Batch = b with b.BatchId 7, setting fr.BatchId = 7 passes
				// the equality test and does nothing. Setting fr.BatchId = 8 throws
				// ForeignKeyReferenceAlreadyHasValueException.
				if ((this._BatchId != value))
				{
					if (this._Batch.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBatchIdChanging(value);
					this.SendPropertyChanging();
					this._BatchId = value;
					this.SendPropertyChanged("BatchId");
					this.OnBatchIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FieldId", DbType="Int NOT NULL")]
		public int FieldId
		{
			get
			{
				return this._FieldId;
			}
			set
			{
				if ((this._FieldId != value))
				{
					// The same rule applies to the Field reference: once it is loaded or assigned,
					// FieldId changes only through Field.
					if (this._Field.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnFieldIdChanging(value);
					this.SendPropertyChanging();
					this._FieldId = value;
					this.SendPropertyChanged("FieldId");
					this.OnFieldIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Fieldname", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string Fieldname
		{
			get
			{
				return this._Fieldname;
			}
			set
			{
				// Strings compare by value with !=. A new object starts with null in every string
				// field, including those whose column is NOT NULL.
				if ((this._Fieldname != value))
				{
					this.OnFieldnameChanging(value);
					this.SendPropertyChanging();
					this._Fieldname = value;
					this.SendPropertyChanged("Fieldname");
					this.OnFieldnameChanged();
				}
			}
		}
		
		/// <summary>
		/// The setter does not check the 1000-character column limit; AlternativeFieldvalue below
		/// has the same size.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Fieldvalue", DbType="NVarChar(1000) NOT NULL", CanBeNull=false)]
		public string Fieldvalue
		{
			get
			{
				return this._Fieldvalue;
			}
			set
			{
				if ((this._Fieldvalue != value))
				{
					this.OnFieldvalueChanging(value);
					this.SendPropertyChanging();
					this._Fieldvalue = value;
					this.SendPropertyChanged("Fieldvalue");
					this.OnFieldvalueChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Multifield", DbType="Bit NOT NULL")]
		public bool Multifield
		{
			get
			{
				return this._Multifield;
			}
			set
			{
				// This is a plain bool that is false on a new object, so assigning false first
				// raises nothing.
				if ((this._Multifield != value))
				{
					this.OnMultifieldChanging(value);
					this.SendPropertyChanging();
					this._Multifield = value;
					this.SendPropertyChanged("Multifield");
					this.OnMultifieldChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Arrayname", DbType="NVarChar(200)")]
		public string Arrayname
		{
			get
			{
				return this._Arrayname;
			}
			set
			{
				if ((this._Arrayname != value))
				{
					this.OnArraynameChanging(value);
					this.SendPropertyChanging();
					this._Arrayname = value;
					this.SendPropertyChanged("Arrayname");
					this.OnArraynameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Arrayindex", DbType="Int")]
		public System.Nullable<int> Arrayindex
		{
			get
			{
				return this._Arrayindex;
			}
			set
			{
				// Nullable comparison: moving from null to 0 counts as a change and fires the
				// events.
				if ((this._Arrayindex != value))
				{
					this.OnArrayindexChanging(value);
					this.SendPropertyChanging();
					this._Arrayindex = value;
					this.SendPropertyChanged("Arrayindex");
					this.OnArrayindexChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Identifier", DbType="UniqueIdentifier")]
		public System.Nullable<System.Guid> Identifier
		{
			get
			{
				return this._Identifier;
			}
			set
			{
				// A nullable Guid compares by value. Null and Guid.Empty differ, so replacing one
				// with the other fires the events.
				if ((this._Identifier != value))
				{
					this.OnIdentifierChanging(value);
					this.SendPropertyChanging();
					this._Identifier = value;
					this.SendPropertyChanged("Identifier");
					this.OnIdentifierChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BatchDetailId", DbType="Int NOT NULL")]
		public int BatchDetailId
		{
			get
			{
				return this._BatchDetailId;
			}
			set
			{
				if ((this._BatchDetailId != value))
				{
					// Once the Batchdetail reference is loaded or assigned, BatchDetailId can only
					// change by assigning Batchdetail.
					if (this._Batchdetail.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBatchDetailIdChanging(value);
					this.SendPropertyChanging();
					this._BatchDetailId = value;
					this.SendPropertyChanged("BatchDetailId");
					this.OnBatchDetailIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Region", DbType="NVarChar(100)")]
		public string Region
		{
			get
			{
				return this._Region;
			}
			set
			{
				if ((this._Region != value))
				{
					this.OnRegionChanging(value);
					this.SendPropertyChanging();
					this._Region = value;
					this.SendPropertyChanged("Region");
					this.OnRegionChanged();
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
				// This is the row's own required page number. No setter here reads Batch.Page or
				// keeps the two equal.
				if ((this._Page != value))
				{
					this.OnPageChanging(value);
					this.SendPropertyChanging();
					this._Page = value;
					this.SendPropertyChanged("Page");
					this.OnPageChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Batchname", DbType="NVarChar(200)")]
		public string Batchname
		{
			get
			{
				return this._Batchname;
			}
			set
			{
				// This is a nullable 200-character column of its own. No setter here reads or
				// writes Batch.Batchname.
				if ((this._Batchname != value))
				{
					this.OnBatchnameChanging(value);
					this.SendPropertyChanging();
					this._Batchname = value;
					this.SendPropertyChanged("Batchname");
					this.OnBatchnameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlternativeFieldvalue", DbType="NVarChar(1000)")]
		public string AlternativeFieldvalue
		{
			get
			{
				return this._AlternativeFieldvalue;
			}
			set
			{
				if ((this._AlternativeFieldvalue != value))
				{
					this.OnAlternativeFieldvalueChanging(value);
					this.SendPropertyChanging();
					this._AlternativeFieldvalue = value;
					this.SendPropertyChanged("AlternativeFieldvalue");
					this.OnAlternativeFieldvalueChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batchdetail_Fieldresult", Storage="_Batchdetail", ThisKey="BatchDetailId", OtherKey="BatchDetailId", IsForeignKey=true)]
		public Batchdetail Batchdetail
		{
			get
			{
				return this._Batchdetail.Entity;
			}
			set
			{
				Batchdetail previousValue = this._Batchdetail.Entity;
				// Moving a row from detail A to detail B works like this. The reference is cleared
				// and the row is removed from A's set; A's detach callback sets this property to
				// null and changes nothing. The reference is then set to B and the row is added to
				// B's set, whose attach callback also finds nothing to change. Finally,
				// BatchDetailId takes B's key.
				if (((previousValue != value) 
							|| (this._Batchdetail.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Batchdetail.Entity = null;
						previousValue.Fieldresult.Remove(this);
					}
					this._Batchdetail.Entity = value;
					if ((value != null))
					{
						value.Fieldresult.Add(this);
						// The key is copied at this moment, so a B that has not been inserted yet
						// gives 0 here.
						this._BatchDetailId = value.BatchDetailId;
					}
					else
					{
						// The value is 0 rather than null because the key is a non-nullable int.
						this._BatchDetailId = default(int);
					}
					this.SendPropertyChanged("Batchdetail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Fieldresult", Storage="_Batch", ThisKey="BatchId", OtherKey="BatchId", IsForeignKey=true)]
		public Batch Batch
		{
			get
			{
				return this._Batch.Entity;
			}
			set
			{
				Batch previousValue = this._Batch.Entity;
				// This follows the same steps as the Batchdetail property, acting on
				// Batch.Fieldresult and BatchId.
				if (((previousValue != value) 
							|| (this._Batch.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Batch.Entity = null;
						previousValue.Fieldresult.Remove(this);
					}
					this._Batch.Entity = value;
					if ((value != null))
					{
						value.Fieldresult.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Field_Fieldresult", Storage="_Field", ThisKey="FieldId", OtherKey="FieldId", IsForeignKey=true)]
		public Field Field
		{
			get
			{
				return this._Field.Entity;
			}
			set
			{
				Field previousValue = this._Field.Entity;
				// This follows the same steps for Field, moving the row between the Field objects'
				// Fieldresult sets and copying FieldId.
				if (((previousValue != value) 
							|| (this._Field.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Field.Entity = null;
						previousValue.Fieldresult.Remove(this);
					}
					this._Field.Entity = value;
					if ((value != null))
					{
						value.Fieldresult.Add(this);
						this._FieldId = value.FieldId;
					}
					else
					{
						this._FieldId = default(int);
					}
					// This is raised after the key copy, so a listener already sees the new
					// FieldId.
					this.SendPropertyChanged("Field");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Every setter above funnels through here. From the empty name, a listener can tell only
		/// that the object is about to change, not which property.
		/// </summary>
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
				// The event names the property. After a reference change it is "Field", "Batch" or
				// "Batchdetail", never the key's name.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
