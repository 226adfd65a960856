/*
 * Maps each row of the dbo.Batchdetails table to a Batchdetail object for LINQ to SQL, with one
 * property per column and three association properties. A Batchdetail points to a Batch through
 * BatchId and to a BatchdetailTypes row through BatchdetailType. It owns a set of Fieldresult rows
 * that point back to it by BatchDetailId. Every setter raises PropertyChanging before a real
 * change and PropertyChanged after it, so a change-tracking context can record the edit. The
 * association setters and the Fieldresult set's callbacks call each other, so both ends of a link
 * stay in step with the foreign key fields.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Batchdetails")]
	public partial class Batchdetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One argument object with an empty property name, shared by every PropertyChanging event
		/// of every instance. It says the object is about to change without naming the property, so
		/// no argument is allocated per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BatchDetailId;
		
		private int _BatchId;
		
		private System.Nullable<System.Int64> _Time;
		
		private System.Nullable<int> _Pages;
		
		private System.Nullable<bool> _Valid;
		
		private System.Nullable<int> _HistoryId;
		
		private System.Nullable<int> _TestsetId;
		
		private System.Nullable<int> _BatchdetailType;
		
		/// <summary>
		/// Holds the Fieldresult rows whose BatchDetailId equals this object's key. The constructor
		/// wires the add and remove callbacks that keep each row's back-reference in step.
		/// </summary>
		private EntitySet<Fieldresult> _Fieldresult;
		
		/// <summary>
		/// Both parent references start unloaded and unassigned. While they stay that way, the
		/// matching key field can be written directly.
		/// </summary>
		private EntityRef<BatchdetailTypes> _BatchdetailTypes;
		
		private EntityRef<Batch> _Batch;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// Another part of this partial class may give these hooks a body. Each Changing hook receives
    /// the new value before the field changes, and each Changed hook runs after the field and the
    /// events are updated. A hook with no body is a call that does nothing.
    /// </summary>
    partial void OnCreated();
    partial void OnBatchDetailIdChanging(int value);
    partial void OnBatchDetailIdChanged();
    partial void OnBatchIdChanging(int value);
    partial void OnBatchIdChanged();
    partial void OnTimeChanging(System.Nullable<System.Int64> value);
    partial void OnTimeChanged();
    partial void OnPagesChanging(System.Nullable<int> value);
    partial void OnPagesChanged();
    partial void OnValidChanging(System.Nullable<bool> value);
    partial void OnValidChanged();
    partial void OnHistoryIdChanging(System.Nullable<int> value);
    partial void OnHistoryIdChanged();
    partial void OnTestsetIdChanging(System.Nullable<int> value);
    partial void OnTestsetIdChanged();
    partial void OnBatchdetailTypeChanging(System.Nullable<int> value);
    partial void OnBatchdetailTypeChanged();
    #endregion
		
		public Batchdetail()
		{
			// Adding a Fieldresult to this set runs attach_Fieldresult, which points the row here,
			// and removing one runs detach_Fieldresult.
			this._Fieldresult = new EntitySet<Fieldresult>(new Action<Fieldresult>(this.attach_Fieldresult), new Action<Fieldresult>(this.detach_Fieldresult));
			this._BatchdetailTypes = default(EntityRef<BatchdetailTypes>);
			this._Batch = default(EntityRef<Batch>);
			// OnCreated runs last, after the set and the references exist, so a hook body can use
			// them.
			OnCreated();
		}
		
		/// <summary>
		/// This is an identity primary key: the database supplies the value, and it is read back
		/// into this field after an insert. A new object holds 0 until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BatchDetailId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int BatchDetailId
		{
			get
			{
				return this._BatchDetailId;
			}
			set
			{
				// The equality test makes an unchanged assignment a no-op with no hooks or events.
				// A real change runs the Changing hook, PropertyChanging, the store,
				// PropertyChanged and the Changed hook in that order, so the Changing hook still
				// sees the old field value.
				if ((this._BatchDetailId != value))
				{
					this.OnBatchDetailIdChanging(value);
					this.SendPropertyChanging();
					this._BatchDetailId = value;
					this.SendPropertyChanged("BatchDetailId");
					this.OnBatchDetailIdChanged();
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
					// Once the Batch reference is loaded or assigned, the key may only change
					// through the Batch property. A different BatchId then throws before any hook
					// or event runs. Assigning the current value still passes, because the
					// equality test comes first.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Time", DbType="BigInt")]
		public System.Nullable<System.Int64> Time
		{
			get
			{
				return this._Time;
			}
			set
			{
				// This is a lifted nullable comparison: null against null counts as equal and
				// skips the update, while null against 5 counts as different.
				if ((this._Time != value))
				{
					this.OnTimeChanging(value);
					this.SendPropertyChanging();
					this._Time = value;
					this.SendPropertyChanged("Time");
					this.OnTimeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pages", DbType="Int")]
		public System.Nullable<int> Pages
		{
			get
			{
				return this._Pages;
			}
			set
			{
				if ((this._Pages != value))
				{
					this.OnPagesChanging(value);
					this.SendPropertyChanging();
					this._Pages = value;
					this.SendPropertyChanged("Pages");
					this.OnPagesChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Valid", DbType="Bit")]
		public System.Nullable<bool> Valid
		{
			get
			{
				return this._Valid;
			}
			set
			{
				if ((this._Valid != value))
				{
					this.OnValidChanging(value);
					this.SendPropertyChanging();
					this._Valid = value;
					this.SendPropertyChanged("Valid");
					this.OnValidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HistoryId", DbType="Int")]
		public System.Nullable<int> HistoryId
		{
			get
			{
				return this._HistoryId;
			}
			set
			{
				if ((this._HistoryId != value))
				{
					this.OnHistoryIdChanging(value);
					this.SendPropertyChanging();
					this._HistoryId = value;
					this.SendPropertyChanged("HistoryId");
					this.OnHistoryIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TestsetId", DbType="Int")]
		public System.Nullable<int> TestsetId
		{
			get
			{
				return this._TestsetId;
			}
			set
			{
				if ((this._TestsetId != value))
				{
					this.OnTestsetIdChanging(value);
					this.SendPropertyChanging();
					this._TestsetId = value;
					this.SendPropertyChanged("TestsetId");
					this.OnTestsetIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BatchdetailType", DbType="Int")]
		public System.Nullable<int> BatchdetailType
		{
			get
			{
				return this._BatchdetailType;
			}
			set
			{
				if ((this._BatchdetailType != value))
				{
					// This follows the same rule as BatchId: after BatchdetailTypes is loaded or
					// assigned, a different BatchdetailType throws.
					if (this._BatchdetailTypes.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBatchdetailTypeChanging(value);
					this.SendPropertyChanging();
					this._BatchdetailType = value;
					this.SendPropertyChanged("BatchdetailType");
					this.OnBatchdetailTypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batchdetail_Fieldresult", Storage="_Fieldresult", ThisKey="BatchDetailId", OtherKey="BatchDetailId")]
		public EntitySet<Fieldresult> Fieldresult
		{
			get
			{
				return this._Fieldresult;
			}
			set
			{
				// Assign replaces the set's contents with the given sequence instead of swapping
				// the set object, so the callbacks wired in the constructor stay attached.
				this._Fieldresult.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BatchdetailTypes_Batchdetail", Storage="_BatchdetailTypes", ThisKey="BatchdetailType", OtherKey="BatchdetailType", IsForeignKey=true)]
		public BatchdetailTypes BatchdetailTypes
		{
			get
			{
				return this._BatchdetailTypes.Entity;
			}
			set
			{
				BatchdetailTypes previousValue = this._BatchdetailTypes.Entity;
				// The second test lets an equal value through while the reference has never been
				// loaded or assigned. For example, assigning null on a new object still runs the
				// body, marks the reference assigned and sets _BatchdetailType to null.
				if (((previousValue != value) 
							|| (this._BatchdetailTypes.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. Remove runs the old parent's
						// detach callback, which sets this property to null again; because Entity
						// is already null and the reference is assigned, that nested call changes
						// nothing.
						this._BatchdetailTypes.Entity = null;
						previousValue.Batchdetail.Remove(this);
					}
					this._BatchdetailTypes.Entity = value;
					if ((value != null))
					{
						// Add runs the new parent's attach callback, which assigns this property
						// the same value again, and that nested call does nothing. The key is then
						// copied straight into the field, bypassing the BatchdetailType setter and
						// its exception.
						value.Batchdetail.Add(this);
						this._BatchdetailType = value.BatchdetailType;
					}
					else
					{
						this._BatchdetailType = default(Nullable<int>);
					}
					// Only "BatchdetailTypes" is reported as changed; listeners get no separate
					// event for the BatchdetailType key.
					this.SendPropertyChanged("BatchdetailTypes");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Batchdetail", Storage="_Batch", ThisKey="BatchId", OtherKey="BatchId", IsForeignKey=true)]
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
						// This follows the same order as BatchdetailTypes: clear, then Remove,
						// then set, then Add, so the old and new parents' callbacks find nothing
						// left to change.
						this._Batch.Entity = null;
						previousValue.Batchdetail.Remove(this);
					}
					this._Batch.Entity = value;
					if ((value != null))
					{
						value.Batchdetail.Add(this);
						this._BatchId = value.BatchId;
					}
					else
					{
						// With no parent, the non-nullable key falls back to 0, whereas
						// BatchdetailType above becomes null.
						this._BatchId = default(int);
					}
					this.SendPropertyChanged("Batch");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Every scalar and association setter calls this before writing. The association setters
		/// write the key field directly and raise no event of their own for it.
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
				// Unlike the changing event, each changed event gets a new argument that names the
				// property.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The Fieldresult set calls this when a row is added. It marks this object as changing and
		/// points the row here, which also copies this BatchDetailId into the row.
		/// </summary>
		private void attach_Fieldresult(Fieldresult entity)
		{
			this.SendPropertyChanging();
			entity.Batchdetail = this;
		}
		
		/// <summary>
		/// The set calls this when a row leaves it. Clearing the row's reference also resets the
		/// row's BatchDetailId to 0.
		/// </summary>
		private void detach_Fieldresult(Fieldresult entity)
		{
			this.SendPropertyChanging();
			entity.Batchdetail = null;
		}
	}
}
