/*
 * Ties a non-null User to the local time the login object was created and reports the elapsed
 * session time, measured against DateTime.Now on each read.
 */
using System;

namespace valreza.Learning.Domain.Entities.Login
{
    public class Login
    {
        private readonly User user;
        private readonly DateTime _created;

        public Login(User user)
        {
            if (user == null) throw new ArgumentNullException("user");
            this.user = user;
            _created = DateTime.Now;
        }

        public User User
        {
            get { return user; }
        }

        public DateTime Created
        {
            get { return _created; }
        }

        public TimeSpan SessionTime
        {
            get { return DateTime.Now - _created; }
        }
    }
}
