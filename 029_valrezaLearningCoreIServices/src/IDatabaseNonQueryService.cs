/*
 * Runs a raw SQL string, returning either a scalar object or an int.
 */
namespace valreza.Learning.Core.IServices
{
    public interface IDatabaseNonQueryService
    {
        object ExecuteScalarWithRetry(string sqlQuery);
        int ExecuteNonQueryWithRetry(string sqlQuery);
    }
}
