/*
 * Holds the description of one VistaDB column (its name, VistaDBType, length and whether it is
 * indexed) as a plain mutable object whose chained constructors each set one more field.
 */
using System;

using VistaDB;

namespace brivaria.VistaDB
{
    internal class VistaDBColumnDefinition
    {
        #region Variables and Properties

        private VistaDBType type;
        private String name;
        private Int32 lenght;
        private bool indexed;
        

        public VistaDBType Type
        {
            get { return type; }
            set { type = value; }
        }

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public Int32 Lenght
        {
            get { return lenght; }
            set { lenght = value; }
        }

        public bool Indexed
        {
            get { return indexed; }
            set { indexed = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves name null, length 0 and indexed false until the properties are assigned.
        /// </summary>
        public VistaDBColumnDefinition()
        {
        }

        public VistaDBColumnDefinition(String name, VistaDBType type)
        {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so name and type are set before the length.
        /// </summary>
        public VistaDBColumnDefinition(String name, VistaDBType type, Int32 lenght)
            : this (name, type)
        {
            this.lenght = lenght;
        }

        /// <summary>
        /// Chains through the three-argument constructor, then stores isIndex as Indexed.
        /// </summary>
        public VistaDBColumnDefinition(String name, VistaDBType type, Int32 lenght, bool isIndex)
            : this(name, type, lenght)
        {
            this.indexed = isIndex;
        }

        #endregion
    }
}
