/*
 * Maps each row of dbo.Batches to a Batch. Batchdetail, Fieldresult, Ignoringfield and
 * Testsetbatch rows point to a Batch by BatchId, and a Batch in turn belongs to a FileDirectory
 * through the nullable DirectoryId. Each of the four child sets is built with its own attach and
 * detach callbacks, which set or clear that child's Batch reference. The FileDirectory property
 * works from the other side: assigning it rewrites DirectoryId and moves this batch between
 * directories' Batch sets. Scalar setters raise PropertyChanging and PropertyChanged around each
 * real change so the edit can be tracked.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Batches")]
	public partial class Batch : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One changing argument with an empty property name, shared by all instances and reused
		/// for every change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BatchId;
		
		private System.Nullable<int> _DirectoryId;
		
		private System.Nullable<System.DateTime> _Date;
		
		private int _Lcid;
		
		private int _Page;
		
		private string _Batchname;
		
		/// <summary>
		/// Four child collections, each joined on this BatchId.
		/// </summary>
		private EntitySet<Batchdetail> _Batchdetail;
		
		private EntitySet<Fieldresult> _Fieldresult;
		
		private EntitySet<Ignoringfield> _Ignoringfield;
		
		private EntitySet<Testsetbatch> _Testsetbatch;
		
		/// <summary>
		/// The parent directory reference is unloaded and unassigned until it is read or set. Until
		/// then, DirectoryId can be written directly.
		/// </summary>
		private EntityRef<FileDirectory> _FileDirectory;
		
    #region Extensibility Method Definitions
    partial void OnCreated();
    partial void OnBatchIdChanging(int value);
    partial void OnBatchIdChanged();
    partial void OnDirectoryIdChanging(System.Nullable<int> value);
    partial void OnDirectoryIdChanged();
    partial void OnDateChanging(System.Nullable<System.DateTime> value);
    partial void OnDateChanged();
    partial void OnLcidChanging(int value);
    partial void OnLcidChanged();
    partial void OnPageChanging(int value);
    partial void OnPageChanged();
    partial void OnBatchnameChanging(string value);
    partial void OnBatchnameChanged();
    #endregion
		
		public Batch()
		{
			// The callbacks tie set membership to each child's Batch reference. For example,
			// adding a Batchdetail here sets its Batch to this object, which copies BatchId into
			// it.
			this._Batchdetail = new EntitySet<Batchdetail>(new Action<Batchdetail>(this.attach_Batchdetail), new Action<Batchdetail>(this.detach_Batchdetail));
			this._Fieldresult = new EntitySet<Fieldresult>(new Action<Fieldresult>(this.attach_Fieldresult), new Action<Fieldresult>(this.detach_Fieldresult));
			this._Ignoringfield = new EntitySet<Ignoringfield>(new Action<Ignoringfield>(this.attach_Ignoringfield), new Action<Ignoringfield>(this.detach_Ignoringfield));
			this._Testsetbatch = new EntitySet<Testsetbatch>(new Action<Testsetbatch>(this.attach_Testsetbatch), new Action<Testsetbatch>(this.detach_Testsetbatch));
			this._FileDirectory = default(EntityRef<FileDirectory>);
			OnCreated();
		}
		
		/// <summary>
		/// This is an identity key read back after an insert. Children attached before then copy
		/// whatever this field holds at that moment, which is 0 on a new Batch.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BatchId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.OnBatchIdChanging(value);
					this.SendPropertyChanging();
					this._BatchId = value;
					this.SendPropertyChanged("BatchId");
					this.OnBatchIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirectoryId", DbType="Int")]
		public System.Nullable<int> DirectoryId
		{
			get
			{
				return this._DirectoryId;
			}
			set
			{
				if ((this._DirectoryId != value))
				{
					// Once FileDirectory is loaded or assigned, a different DirectoryId throws
					// before any hook or event. After that, the key can only change by assigning
					// FileDirectory.
					if (this._FileDirectory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnDirectoryIdChanging(value);
					this.SendPropertyChanging();
					this._DirectoryId = value;
					this.SendPropertyChanged("DirectoryId");
					this.OnDirectoryIdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DateTime")]
		public System.Nullable<System.DateTime> Date
		{
			get
			{
				return this._Date;
			}
			set
			{
				// This is a nullable DateTime comparison: two nulls are equal, and two values are
				// equal when their ticks match.
				if ((this._Date != value))
				{
					this.OnDateChanging(value);
					this.SendPropertyChanging();
					this._Date = value;
					this.SendPropertyChanged("Date");
					this.OnDateChanged();
				}
			}
		}
		
		/// <summary>
		/// A new Batch holds 0 here, so assigning 0 first passes the equality test and raises
		/// nothing.
		/// </summary>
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
					this.OnLcidChanging(value);
					this.SendPropertyChanging();
					this._Lcid = value;
					this.SendPropertyChanged("Lcid");
					this.OnLcidChanged();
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
					this.OnPageChanging(value);
					this.SendPropertyChanging();
					this._Page = value;
					this.SendPropertyChanged("Page");
					this.OnPageChanged();
				}
			}
		}
		
		/// <summary>
		/// The setter compares strings by value, so assigning an equal string from another instance
		/// raises no events. A new object starts with null here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Batchname", DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
		public string Batchname
		{
			get
			{
				return this._Batchname;
			}
			set
			{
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Batchdetail", Storage="_Batchdetail", ThisKey="BatchId", OtherKey="BatchId")]
		public EntitySet<Batchdetail> Batchdetail
		{
			get
			{
				return this._Batchdetail;
			}
			set
			{
				// Assign replaces the contents but keeps this set object and its callbacks. The
				// other three collection setters work the same way.
				this._Batchdetail.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Fieldresult", Storage="_Fieldresult", ThisKey="BatchId", OtherKey="BatchId")]
		public EntitySet<Fieldresult> Fieldresult
		{
			get
			{
				return this._Fieldresult;
			}
			set
			{
				this._Fieldresult.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Ignoringfield", Storage="_Ignoringfield", ThisKey="BatchId", OtherKey="BatchId")]
		public EntitySet<Ignoringfield> Ignoringfield
		{
			get
			{
				return this._Ignoringfield;
			}
			set
			{
				this._Ignoringfield.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Testsetbatch", Storage="_Testsetbatch", ThisKey="BatchId", OtherKey="BatchId")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileDirectory_Batch", Storage="_FileDirectory", ThisKey="DirectoryId", OtherKey="DirectoryId", IsForeignKey=true)]
		public FileDirectory FileDirectory
		{
			get
			{
				return this._FileDirectory.Entity;
			}
			set
			{
				// Reading Entity may load the current directory if the reference is deferred and
				// not yet loaded.
				FileDirectory previousValue = this._FileDirectory.Entity;
				// The second test lets even an equal value through the first time, so that the
				// assignment marks the reference assigned and sets DirectoryId.
				if (((previousValue != value) 
							|| (this._FileDirectory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove and set before Add. Any call back
						// into this setter from a directory's set then sees the state already in
						// place; with an equal value and an assigned reference, it does nothing.
						this._FileDirectory.Entity = null;
						previousValue.Batch.Remove(this);
					}
					this._FileDirectory.Entity = value;
					if ((value != null))
					{
						value.Batch.Add(this);
						this._DirectoryId = value.DirectoryId;
					}
					else
					{
						// With no directory, DirectoryId becomes null, not 0.
						this._DirectoryId = default(Nullable<int>);
					}
					// Only "FileDirectory" is reported as changed; DirectoryId gets no event of
					// its own.
					this.SendPropertyChanged("FileDirectory");
				}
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
		
		/// <summary>
		/// Adding a Batchdetail points it here. Its Batch setter first removes it from any other
		/// batch's set, then copies this BatchId into it.
		/// </summary>
		private void attach_Batchdetail(Batchdetail entity)
		{
			this.SendPropertyChanging();
			entity.Batch = this;
		}
		
		/// <summary>
		/// Removing a Batchdetail clears its reference and resets its BatchId to 0.
		/// </summary>
		private void detach_Batchdetail(Batchdetail entity)
		{
			this.SendPropertyChanging();
			entity.Batch = null;
		}
		
		/// <summary>
		/// Fieldresult rows go through the same steps. This moves only the row's BatchId; its
		/// BatchDetailId stays as it was.
		/// </summary>
		private void attach_Fieldresult(Fieldresult entity)
		{
			this.SendPropertyChanging();
			entity.Batch = this;
		}
		
		private void detach_Fieldresult(Fieldresult entity)
		{
			this.SendPropertyChanging();
			entity.Batch = null;
		}
		
		/// <summary>
		/// Ignoringfield and Testsetbatch rows are linked the same way, through their own Batch
		/// properties.
		/// </summary>
		private void attach_Ignoringfield(Ignoringfield entity)
		{
			this.SendPropertyChanging();
			entity.Batch = this;
		}
		
		private void detach_Ignoringfield(Ignoringfield entity)
		{
			this.SendPropertyChanging();
			entity.Batch = null;
		}
		
		private void attach_Testsetbatch(Testsetbatch entity)
		{
			this.SendPropertyChanging();
			entity.Batch = this;
		}
		
		private void detach_Testsetbatch(Testsetbatch entity)
		{
			this.SendPropertyChanging();
			entity.Batch = null;
		}
	}
}
