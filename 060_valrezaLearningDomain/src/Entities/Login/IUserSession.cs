namespace valreza.Learning.Domain.Entities.Login
{
    /// <summary>
    /// Each UI has its own IUserSession (statefull).
    /// Contains the <see cref="User"/> for which the Session has been established.
    /// Offers Convenience services for subordinate <see cref="UnitOfWork"/>s.
    /// </summary>
    public interface IUserSession
    {
        /// <summary>
        /// This is the login the session was established for.
        /// </summary>
        Login Login { get; set; }
    }
}
