/*
 * Describes a release with an id, a date and a description. Both constructors run the
 * parameterless one, which stamps the current local time and sets the id to -1, and ToString shows
 * only the short date.
 */
using System;

namespace valreza.Learning.Domain.Entities.Release
{
    [Serializable]
    public class Release
    {
        private int id;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        private DateTime releaseDate;
        public DateTime ReleaseDate
        {
            get { return releaseDate; }
            set { releaseDate = value; }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Release(string description)
            : this()
        {
            this.description = description;
        }
        public Release()
        {
            this.releaseDate = DateTime.Now;
            // Both constructors leave Id at -1 until a caller sets it.
            id = -1;
        }

        public void ActivateRelease()
        {
        }

        public override string ToString()
        {
            return "Release - " + releaseDate.ToShortDateString();
        }



    }
}
