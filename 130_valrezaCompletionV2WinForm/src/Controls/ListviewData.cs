/*
 * Holds one row of vehicle attributes as strings and gives the row value equality, so two
 * separately built instances with the same attribute strings count as the same entry. Both Equals
 * overloads and GetHashCode read the private fields directly and agree on the same five fields:
 * type, undertype, power, capacity and doors. rankPoints takes no part in any of them.
 */
using System;

namespace valreza.CompletionV2.WinForm.Controls
{
    class ListviewData : IEquatable<ListviewData>
    {
        private string type;
        private string undertype;
        private string power;
        private string capacity;
        private string doors;
        /// <summary>
        /// Not compared in Equals and not hashed, so two rows that differ only in RankPoints are
        /// equal and share a hash code.
        /// </summary>
        private string rankPoints;

        internal string RankPoints { get { return rankPoints; } set { rankPoints = value; } }
        internal string Type { get { return type; } set { type = value; } }
        internal string Undertype { get { return undertype; } set { undertype = value; } }
        internal string Power { get { return power; } set { power = value; } }
        internal string Capacity { get { return capacity; } set { capacity = value; } }
        internal string Doors { get { return doors; } set { doors = value; } }

        /// <summary>
        /// Returns false for null or for any object that is not a ListviewData or subclass;
        /// otherwise it applies the same field checks as the typed Equals below.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            ListviewData comp = obj as ListviewData;
            if(comp == null)
                return false;

            // The first pass rejects a pair where exactly one side is null for a field; two nulls
            // pass, so a row with all five fields null equals another such row.
            if((comp.type == null && type != null) || (comp.type != null && type == null))
                return false;

            if ((comp.power == null && power != null) || (comp.power != null && power == null))
                return false;

            if ((comp.undertype == null && undertype != null) || (comp.undertype != null && undertype == null))
                return false;

            if ((comp.capacity == null && capacity != null) || (comp.capacity != null && capacity == null))
                return false;

            if ((comp.doors == null && doors != null) || (comp.doors != null && doors == null))
                return false;

            // The second pass compares fields that are non-null on both sides with string.Equals,
            // which is ordinal and case-sensitive, so "Diesel" and "diesel" differ.
            if (comp.doors != null && doors != null && !doors.Equals(comp.doors))
                return false;

            if (comp.type != null && type != null && !type.Equals(comp.type))
                return false;

            if (comp.power != null && power != null && !power.Equals(comp.power))
                return false;

            if (comp.undertype != null && undertype != null && !undertype.Equals(comp.undertype))
                return false;

            if (comp.capacity != null && capacity != null && !capacity.Equals(comp.capacity))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            int typeHashCode = type != null ? type.GetHashCode() : 0;

            int undertypeHashCode = undertype != null ? undertype.GetHashCode() : 0;

            int powerHashCode = power != null ? power.GetHashCode() : 0;

            int capacityHashCode = capacity != null ? capacity.GetHashCode() : 0;

            int doorsHashCode = doors != null ? doors.GetHashCode() : 0;


            // Null fields add 0, which matches Equals treating two nulls as equal. Because XOR
            // ignores order and cancels itself, the same string in two fields adds nothing: type
            // and doors both "A" hash like both null. Such collisions only slow hash lookups,
            // since Equals still decides.
            return typeHashCode ^ undertypeHashCode ^ powerHashCode ^ capacityHashCode ^ doorsHashCode;
        }

        /// <summary>
        /// Reached by generic collections through IEquatable; repeats the null-side pass and the
        /// value pass on the other instance's fields.
        /// </summary>
        public bool Equals(ListviewData other)
        {
            if (other == null)
                return false;

            if ((other.type == null && type != null) || (other.type != null && type == null))
                return false;

            if ((other.power == null && power != null) || (other.power != null && power == null))
                return false;

            if ((other.undertype == null && undertype != null) || (other.undertype != null && undertype == null))
                return false;

            if ((other.capacity == null && capacity != null) || (other.capacity != null && capacity == null))
                return false;

            if ((other.doors == null && doors != null) || (other.doors != null && doors == null))
                return false;

            if (other.doors != null && doors != null && !doors.Equals(other.doors))
                return false;

            if (other.type != null && type != null && !type.Equals(other.type))
                return false;

            if (other.power != null && power != null && !power.Equals(other.power))
                return false;

            if (other.undertype != null && undertype != null && !undertype.Equals(other.undertype))
                return false;

            if (other.capacity != null && capacity != null && !capacity.Equals(other.capacity))
                return false;

            return true;
        }
    }
}
