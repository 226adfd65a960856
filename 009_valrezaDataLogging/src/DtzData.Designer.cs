using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System;

#pragma warning disable 1591

namespace valreza.Data.Logging {
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Fields")]
	public class Field : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _FieldId;
		
		private string _Fieldname;
		
		private bool _MultiField;
		
		private EntitySet<Fieldresult> _Fieldresult;
		
		private EntitySet<Ignoringfield> _Ignoringfield;
		
		private EntitySet<Scriptfield> _Scriptfield;
		
		public Field()
		{
			this._Fieldresult = new EntitySet<Fieldresult>(new Action<Fieldresult>(this.attach_Fieldresult), new Action<Fieldresult>(this.detach_Fieldresult));
			this._Ignoringfield = new EntitySet<Ignoringfield>(new Action<Ignoringfield>(this.attach_Ignoringfield), new Action<Ignoringfield>(this.detach_Ignoringfield));
			this._Scriptfield = new EntitySet<Scriptfield>(new Action<Scriptfield>(this.attach_Scriptfield), new Action<Scriptfield>(this.detach_Scriptfield));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FieldId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._FieldId = value;
					this.SendPropertyChanged("FieldId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Fieldname", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Fieldname
		{
			get
			{
				return this._Fieldname;
			}
			set
			{
				if ((this._Fieldname != value))
				{
					this.SendPropertyChanging();
					this._Fieldname = value;
					this.SendPropertyChanged("Fieldname");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MultiField", DbType="Bit NOT NULL")]
		public bool MultiField
		{
			get
			{
				return this._MultiField;
			}
			set
			{
				if ((this._MultiField != value))
				{
					this.SendPropertyChanging();
					this._MultiField = value;
					this.SendPropertyChanged("MultiField");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Field_Fieldresult", Storage="_Fieldresult", ThisKey="FieldId", OtherKey="FieldId")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Field_Ignoringfield", Storage="_Ignoringfield", ThisKey="FieldId", OtherKey="FieldId")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Field_Scriptfield", Storage="_Scriptfield", ThisKey="FieldId", OtherKey="FieldId")]
		public EntitySet<Scriptfield> Scriptfield
		{
			get
			{
				return this._Scriptfield;
			}
			set
			{
				this._Scriptfield.Assign(value);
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
		
		private void attach_Fieldresult(Fieldresult entity)
		{
			this.SendPropertyChanging();
			entity.Field = this;
		}
		
		private void detach_Fieldresult(Fieldresult entity)
		{
			this.SendPropertyChanging();
			entity.Field = null;
		}
		
		private void attach_Ignoringfield(Ignoringfield entity)
		{
			this.SendPropertyChanging();
			entity.Field = this;
		}
		
		private void detach_Ignoringfield(Ignoringfield entity)
		{
			this.SendPropertyChanging();
			entity.Field = null;
		}
		
		private void attach_Scriptfield(Scriptfield entity)
		{
			this.SendPropertyChanging();
			entity.Field = this;
		}
		
		private void detach_Scriptfield(Scriptfield entity)
		{
			this.SendPropertyChanging();
			entity.Field = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.FileDirectories")]
	public class FileDirectory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _DirectoryId;
		
		private string _Path;
		
		private EntitySet<Batch> _Batch;
		
		private EntitySet<ScriptConfiguration> _ScriptConfiguration;
		
		private EntitySet<Script> _Script;
		
		public FileDirectory()
		{
			this._Batch = new EntitySet<Batch>(new Action<Batch>(this.attach_Batch), new Action<Batch>(this.detach_Batch));
			this._ScriptConfiguration = new EntitySet<ScriptConfiguration>(new Action<ScriptConfiguration>(this.attach_ScriptConfiguration), new Action<ScriptConfiguration>(this.detach_ScriptConfiguration));
			this._Script = new EntitySet<Script>(new Action<Script>(this.attach_Script), new Action<Script>(this.detach_Script));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirectoryId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int DirectoryId
		{
			get
			{
				return this._DirectoryId;
			}
			set
			{
				if ((this._DirectoryId != value))
				{
					this.SendPropertyChanging();
					this._DirectoryId = value;
					this.SendPropertyChanged("DirectoryId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Path", DbType="NVarChar(500)")]
		public string Path
		{
			get
			{
				return this._Path;
			}
			set
			{
				if ((this._Path != value))
				{
					this.SendPropertyChanging();
					this._Path = value;
					this.SendPropertyChanged("Path");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileDirectory_Batch", Storage="_Batch", ThisKey="DirectoryId", OtherKey="DirectoryId")]
		public EntitySet<Batch> Batch
		{
			get
			{
				return this._Batch;
			}
			set
			{
				this._Batch.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileDirectory_ScriptConfiguration", Storage="_ScriptConfiguration", ThisKey="DirectoryId", OtherKey="DirectoryId")]
		public EntitySet<ScriptConfiguration> ScriptConfiguration
		{
			get
			{
				return this._ScriptConfiguration;
			}
			set
			{
				this._ScriptConfiguration.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileDirectory_Script", Storage="_Script", ThisKey="DirectoryId", OtherKey="DirectoryId")]
		public EntitySet<Script> Script
		{
			get
			{
				return this._Script;
			}
			set
			{
				this._Script.Assign(value);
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
		
		private void attach_Batch(Batch entity)
		{
			this.SendPropertyChanging();
			entity.FileDirectory = this;
		}
		
		private void detach_Batch(Batch entity)
		{
			this.SendPropertyChanging();
			entity.FileDirectory = null;
		}
		
		private void attach_ScriptConfiguration(ScriptConfiguration entity)
		{
			this.SendPropertyChanging();
			entity.FileDirectory = this;
		}
		
		private void detach_ScriptConfiguration(ScriptConfiguration entity)
		{
			this.SendPropertyChanging();
			entity.FileDirectory = null;
		}
		
		private void attach_Script(Script entity)
		{
			this.SendPropertyChanging();
			entity.FileDirectory = this;
		}
		
		private void detach_Script(Script entity)
		{
			this.SendPropertyChanging();
			entity.FileDirectory = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Ignoringfields")]
	public class Ignoringfield : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _IgnoringfieldId;
		
		private int _ScriptId;
		
		private int _BatchId;
		
		private int _FieldId;
		
		private EntityRef<Batch> _Batch;
		
		private EntityRef<Field> _Field;
		
		private EntityRef<Script> _Script;
		
		public Ignoringfield()
		{
			this._Batch = default(EntityRef<Batch>);
			this._Field = default(EntityRef<Field>);
			this._Script = default(EntityRef<Script>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IgnoringfieldId", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long IgnoringfieldId
		{
			get
			{
				return this._IgnoringfieldId;
			}
			set
			{
				if ((this._IgnoringfieldId != value))
				{
					this.SendPropertyChanging();
					this._IgnoringfieldId = value;
					this.SendPropertyChanged("IgnoringfieldId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptId", DbType="Int NOT NULL")]
		public int ScriptId
		{
			get
			{
				return this._ScriptId;
			}
			set
			{
				if ((this._ScriptId != value))
				{
					if (this._Script.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ScriptId = value;
					this.SendPropertyChanged("ScriptId");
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
					if (this._Field.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FieldId = value;
					this.SendPropertyChanged("FieldId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Batch_Ignoringfield", Storage="_Batch", ThisKey="BatchId", OtherKey="BatchId", IsForeignKey=true)]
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
						previousValue.Ignoringfield.Remove(this);
					}
					this._Batch.Entity = value;
					if ((value != null))
					{
						value.Ignoringfield.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Field_Ignoringfield", Storage="_Field", ThisKey="FieldId", OtherKey="FieldId", IsForeignKey=true)]
		public Field Field
		{
			get
			{
				return this._Field.Entity;
			}
			set
			{
				Field previousValue = this._Field.Entity;
				if (((previousValue != value) 
							|| (this._Field.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Field.Entity = null;
						previousValue.Ignoringfield.Remove(this);
					}
					this._Field.Entity = value;
					if ((value != null))
					{
						value.Ignoringfield.Add(this);
						this._FieldId = value.FieldId;
					}
					else
					{
						this._FieldId = default(int);
					}
					this.SendPropertyChanged("Field");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Script_Ignoringfield", Storage="_Script", ThisKey="ScriptId", OtherKey="ScriptId", IsForeignKey=true)]
		public Script Script
		{
			get
			{
				return this._Script.Entity;
			}
			set
			{
				Script previousValue = this._Script.Entity;
				if (((previousValue != value) 
							|| (this._Script.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Script.Entity = null;
						previousValue.Ignoringfield.Remove(this);
					}
					this._Script.Entity = value;
					if ((value != null))
					{
						value.Ignoringfield.Add(this);
						this._ScriptId = value.ScriptId;
					}
					else
					{
						this._ScriptId = default(int);
					}
					this.SendPropertyChanged("Script");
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
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ScriptConfigurations")]
	public class ScriptConfiguration : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ConfigurationId;
		
		private string _Filename;
		
		private int _DirectoryId;
		
		private int _ScriptId;
		
		private EntityRef<FileDirectory> _FileDirectory;
		
		private EntityRef<Script> _Script;
		
		public ScriptConfiguration()
		{
			this._FileDirectory = default(EntityRef<FileDirectory>);
			this._Script = default(EntityRef<Script>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigurationId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ConfigurationId
		{
			get
			{
				return this._ConfigurationId;
			}
			set
			{
				if ((this._ConfigurationId != value))
				{
					this.SendPropertyChanging();
					this._ConfigurationId = value;
					this.SendPropertyChanged("ConfigurationId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Filename", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Filename
		{
			get
			{
				return this._Filename;
			}
			set
			{
				if ((this._Filename != value))
				{
					this.SendPropertyChanging();
					this._Filename = value;
					this.SendPropertyChanged("Filename");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirectoryId", DbType="Int NOT NULL")]
		public int DirectoryId
		{
			get
			{
				return this._DirectoryId;
			}
			set
			{
				if ((this._DirectoryId != value))
				{
					if (this._FileDirectory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._DirectoryId = value;
					this.SendPropertyChanged("DirectoryId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptId", DbType="Int NOT NULL")]
		public int ScriptId
		{
			get
			{
				return this._ScriptId;
			}
			set
			{
				if ((this._ScriptId != value))
				{
					if (this._Script.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ScriptId = value;
					this.SendPropertyChanged("ScriptId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileDirectory_ScriptConfiguration", Storage="_FileDirectory", ThisKey="DirectoryId", OtherKey="DirectoryId", IsForeignKey=true)]
		public FileDirectory FileDirectory
		{
			get
			{
				return this._FileDirectory.Entity;
			}
			set
			{
				FileDirectory previousValue = this._FileDirectory.Entity;
				if (((previousValue != value) 
							|| (this._FileDirectory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._FileDirectory.Entity = null;
						previousValue.ScriptConfiguration.Remove(this);
					}
					this._FileDirectory.Entity = value;
					if ((value != null))
					{
						value.ScriptConfiguration.Add(this);
						this._DirectoryId = value.DirectoryId;
					}
					else
					{
						this._DirectoryId = default(int);
					}
					this.SendPropertyChanged("FileDirectory");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Script_ScriptConfiguration", Storage="_Script", ThisKey="ScriptId", OtherKey="ScriptId", IsForeignKey=true)]
		public Script Script
		{
			get
			{
				return this._Script.Entity;
			}
			set
			{
				Script previousValue = this._Script.Entity;
				if (((previousValue != value) 
							|| (this._Script.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Script.Entity = null;
						previousValue.ScriptConfiguration.Remove(this);
					}
					this._Script.Entity = value;
					if ((value != null))
					{
						value.ScriptConfiguration.Add(this);
						this._ScriptId = value.ScriptId;
					}
					else
					{
						this._ScriptId = default(int);
					}
					this.SendPropertyChanged("Script");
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
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Scriptfields")]
	public class Scriptfield : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ScriptfieldId;
		
		private int _FieldId;
		
		private int _ScriptId;
		
		private EntityRef<Field> _Field;
		
		private EntityRef<Script> _Script;
		
		public Scriptfield()
		{
			this._Field = default(EntityRef<Field>);
			this._Script = default(EntityRef<Script>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptfieldId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ScriptfieldId
		{
			get
			{
				return this._ScriptfieldId;
			}
			set
			{
				if ((this._ScriptfieldId != value))
				{
					this.SendPropertyChanging();
					this._ScriptfieldId = value;
					this.SendPropertyChanged("ScriptfieldId");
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
					if (this._Field.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FieldId = value;
					this.SendPropertyChanged("FieldId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptId", DbType="Int NOT NULL")]
		public int ScriptId
		{
			get
			{
				return this._ScriptId;
			}
			set
			{
				if ((this._ScriptId != value))
				{
					if (this._Script.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ScriptId = value;
					this.SendPropertyChanged("ScriptId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Field_Scriptfield", Storage="_Field", ThisKey="FieldId", OtherKey="FieldId", IsForeignKey=true)]
		public Field Field
		{
			get
			{
				return this._Field.Entity;
			}
			set
			{
				Field previousValue = this._Field.Entity;
				if (((previousValue != value) 
							|| (this._Field.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Field.Entity = null;
						previousValue.Scriptfield.Remove(this);
					}
					this._Field.Entity = value;
					if ((value != null))
					{
						value.Scriptfield.Add(this);
						this._FieldId = value.FieldId;
					}
					else
					{
						this._FieldId = default(int);
					}
					this.SendPropertyChanged("Field");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Script_Scriptfield", Storage="_Script", ThisKey="ScriptId", OtherKey="ScriptId", IsForeignKey=true)]
		public Script Script
		{
			get
			{
				return this._Script.Entity;
			}
			set
			{
				Script previousValue = this._Script.Entity;
				if (((previousValue != value) 
							|| (this._Script.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Script.Entity = null;
						previousValue.Scriptfield.Remove(this);
					}
					this._Script.Entity = value;
					if ((value != null))
					{
						value.Scriptfield.Add(this);
						this._ScriptId = value.ScriptId;
					}
					else
					{
						this._ScriptId = default(int);
					}
					this.SendPropertyChanged("Script");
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
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Scripts")]
	public class Script : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ScriptId;
		
		private string _Scriptname;
		
		private int _DirectoryId;
		
		private bool _OpenAtStartup;
		
		private EntitySet<Ignoringfield> _Ignoringfield;
		
		private EntitySet<ScriptConfiguration> _ScriptConfiguration;
		
		private EntitySet<Scriptfield> _Scriptfield;
		
		private EntityRef<FileDirectory> _FileDirectory;
		
		public Script()
		{
			this._Ignoringfield = new EntitySet<Ignoringfield>(new Action<Ignoringfield>(this.attach_Ignoringfield), new Action<Ignoringfield>(this.detach_Ignoringfield));
			this._ScriptConfiguration = new EntitySet<ScriptConfiguration>(new Action<ScriptConfiguration>(this.attach_ScriptConfiguration), new Action<ScriptConfiguration>(this.detach_ScriptConfiguration));
			this._Scriptfield = new EntitySet<Scriptfield>(new Action<Scriptfield>(this.attach_Scriptfield), new Action<Scriptfield>(this.detach_Scriptfield));
			this._FileDirectory = default(EntityRef<FileDirectory>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ScriptId
		{
			get
			{
				return this._ScriptId;
			}
			set
			{
				if ((this._ScriptId != value))
				{
					this.SendPropertyChanging();
					this._ScriptId = value;
					this.SendPropertyChanged("ScriptId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Scriptname", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string Scriptname
		{
			get
			{
				return this._Scriptname;
			}
			set
			{
				if ((this._Scriptname != value))
				{
					this.SendPropertyChanging();
					this._Scriptname = value;
					this.SendPropertyChanged("Scriptname");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirectoryId", DbType="Int NOT NULL")]
		public int DirectoryId
		{
			get
			{
				return this._DirectoryId;
			}
			set
			{
				if ((this._DirectoryId != value))
				{
					if (this._FileDirectory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._DirectoryId = value;
					this.SendPropertyChanged("DirectoryId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OpenAtStartup", DbType="Bit NOT NULL")]
		public bool OpenAtStartup
		{
			get
			{
				return this._OpenAtStartup;
			}
			set
			{
				if ((this._OpenAtStartup != value))
				{
					this.SendPropertyChanging();
					this._OpenAtStartup = value;
					this.SendPropertyChanged("OpenAtStartup");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Script_Ignoringfield", Storage="_Ignoringfield", ThisKey="ScriptId", OtherKey="ScriptId")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Script_ScriptConfiguration", Storage="_ScriptConfiguration", ThisKey="ScriptId", OtherKey="ScriptId")]
		public EntitySet<ScriptConfiguration> ScriptConfiguration
		{
			get
			{
				return this._ScriptConfiguration;
			}
			set
			{
				this._ScriptConfiguration.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Script_Scriptfield", Storage="_Scriptfield", ThisKey="ScriptId", OtherKey="ScriptId")]
		public EntitySet<Scriptfield> Scriptfield
		{
			get
			{
				return this._Scriptfield;
			}
			set
			{
				this._Scriptfield.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileDirectory_Script", Storage="_FileDirectory", ThisKey="DirectoryId", OtherKey="DirectoryId", IsForeignKey=true)]
		public FileDirectory FileDirectory
		{
			get
			{
				return this._FileDirectory.Entity;
			}
			set
			{
				FileDirectory previousValue = this._FileDirectory.Entity;
				if (((previousValue != value) 
							|| (this._FileDirectory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._FileDirectory.Entity = null;
						previousValue.Script.Remove(this);
					}
					this._FileDirectory.Entity = value;
					if ((value != null))
					{
						value.Script.Add(this);
						this._DirectoryId = value.DirectoryId;
					}
					else
					{
						this._DirectoryId = default(int);
					}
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
		
		private void attach_Ignoringfield(Ignoringfield entity)
		{
			this.SendPropertyChanging();
			entity.Script = this;
		}
		
		private void detach_Ignoringfield(Ignoringfield entity)
		{
			this.SendPropertyChanging();
			entity.Script = null;
		}
		
		private void attach_ScriptConfiguration(ScriptConfiguration entity)
		{
			this.SendPropertyChanging();
			entity.Script = this;
		}
		
		private void detach_ScriptConfiguration(ScriptConfiguration entity)
		{
			this.SendPropertyChanging();
			entity.Script = null;
		}
		
		private void attach_Scriptfield(Scriptfield entity)
		{
			this.SendPropertyChanging();
			entity.Script = this;
		}
		
		private void detach_Scriptfield(Scriptfield entity)
		{
			this.SendPropertyChanging();
			entity.Script = null;
		}
	}
}
#pragma warning restore 1591
