/*
 * Holds one login record: user, Windows user and computer name, plus nullable last login, logout
 * and activity times, null meaning not set.
 */
using System;

namespace valreza.Learning.Domain.Entities.Login
{
    [Serializable]
    public class LoginLog : EntityBase
    {

        public string CTUser { get; set; }

        public string WindowsUser { get; set; }

        public string ComputerName { get; set; }

        public DateTime? LastLogin { get; set; }

        public DateTime? LastLogout { get; set; }

        public DateTime? LastActivity { get; set; }
    }
}
