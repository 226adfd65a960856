/*
 * Permission pairs a numeric id with a name and converts the id into a Permissions value through a
 * fixed switch; the name plays no part in that conversion.
 */
using System;

namespace valreza.Learning.Domain.Entities.Login
{
    [Serializable]
    public class Permission
    {
        private int _id;
        private string _name;

        /// <summary>
        /// The parameterless constructor leaves Id at 0 and Name null, and an Id of 0 maps to
        /// Unknown in ToPermissions.
        /// </summary>
        public Permission()
		{
		}

		public Permission(int id, string name)
		{
			Id = id ;
			Name = name ;
		}
        #region public properties
        
        public int Id
		{
			get { return _id; }
			set { _id = value; }
		}
        
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion

        #region public methods      
        //public methods
        public Permissions ToPermissions()
        {
            // Several ids share a result: 2 and 16 give Learn, 4, 15 and 17 give Completion, and
            // 12 gives Unknown like the default; ids 5, 6 and 7, anything below 1 and anything
            // above 18 also fall to Unknown.
            switch (_id)
            {
                case 1:
                    return Permissions.Admin;

                case 2:
                    return Permissions.Learn;

                case 3:
                    return Permissions.DeleteRule;

                case 4:
                    return Permissions.Completion;

                case 8:
                    return Permissions.CanDeletePermanent;

                case 9:
                    return Permissions.CanDelete;

                case 10:
                    return Permissions.CanChangeState;

                case 11:
                    return Permissions.CanChangeStation;

                case 12:
                    return Permissions.Unknown;

                case 13:
                    return Permissions.Root;

                case 14:
                    return Permissions.CanMoveDocToRec;

                case 15:
                    return Permissions.Completion;
                case 16:
                    return Permissions.Learn;
                case 17:
                    return Permissions.Completion;
                case 18:
                    return Permissions.PreCompletion;

                default:
                    return Permissions.Unknown;
            }
        }
        #endregion

    }
}
