/*
 * Maps a group of learned fields to and from the learning database through LearningDBAdapter.
 * LoadGroups reads every group and attaches its fields through FieldInternal.GetFields. Add,
 * Update and Delete process the fields before the group row itself. Id is read-only and is set
 * only by Fill or Add.
 */
using System.Collections.Generic;
using System.Data;
using System;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Learning
{
    public class GroupInternal
    {
        private List<FieldInternal> fields;
        /// <summary>
        /// Starts as an empty list; no method here loads or saves it.
        /// </summary>
        private List<IGroupValidator> validators;
        private GroupType type;
        private string name;
        private int id;

        public int Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public GroupType Type
        {
            get { return type; }
            set { type = value; }
        }

        public List<FieldInternal> Fields
        {
            get { return fields; }
        }

        public List<IGroupValidator> Validators
        {
            get { return validators; }
        }

        public GroupInternal()
        {
            name = "Neue Gruppe";
            validators = new List<IGroupValidator>();
            fields = new List<FieldInternal>();
            type = GroupType.Root;
            id = -1;
        }

        public void Delete(IDbConnection connection)
        {
            // Each field's link to the group is removed before the field itself, and the group row
            // goes last.
            foreach (FieldInternal field in fields)
            {
                LearningDBAdapter.DeleteFieldGroupRelation(field.Id, id, connection);
                field.Delete(connection);
            }

            LearningDBAdapter.DeleteGroup(id, connection);
        }

        public void Update(IDbConnection connection)
        {
            foreach (FieldInternal f in fields)
            {
                f.Update(connection);
            }
            LearningDBAdapter.UpdateGroup(id, name, type, connection);
        }

        public void Add(IDbConnection connection)
        {
            // Fields are stored first so that their new ids can go to CreateNewGroup, which
            // returns the group id.
            var fIds = new List<int>();
            foreach (FieldInternal f in fields)
            {
                fIds.Add(f.Add(connection));
            }
            id = LearningDBAdapter.CreateNewGroup(name, type, fIds, connection);
        }

        public static List<GroupInternal> LoadGroups(IDbConnection connection)
        {
            var groups = new List<GroupInternal>();
            var reader = LearningDBAdapter.GetAllGroups(connection);
            while (reader.Read())
            {
                var group = new GroupInternal();
                group.Fill(reader);
                // Fields becomes null when the group's Id column was null or DBNull, because Fill
                // then leaves -1 and GetFields returns null for ids at or below zero.
                group.fields = FieldInternal.GetFields(group.id, connection);
                groups.Add(group);
                group = null;
            }
            reader.Dispose();
            return groups;
        }

        /// <summary>
        /// Reads the current row and leaves the reader open, so LoadGroups can keep reading.
        /// </summary>
        private void Fill(IDataReader reader)
        {
            if (reader != null)
            {
                object value = reader["Groupname"];
                this.name = (null == value || (value as System.DBNull) != null) ? null : value.ToString();

                value = reader["Type"];
                this.type = (null == value || (value as System.DBNull) != null) ? GroupType.Root : (GroupType)Enum.Parse(typeof(GroupType), value.ToString());

                value = reader["Id"];
                this.id = (null == value || (value as System.DBNull) != null) ? -1 : (int)value;
            }
        }

        public override string ToString() => name;
    }
}
