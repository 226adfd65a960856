namespace valreza.Data
{
    /// <summary>
    /// How often and how long a command is tried again after a transient SQL Server error
    /// (see <see cref="IDbCommandRetryHelper"/>).
    /// </summary>
    public class RetryOptions
    {
        /// <summary>Retries after the first attempt.</summary>
        public int MaxRetries { get; set; } = 3;

        /// <summary>No retry starts once this much time has passed since the first attempt.</summary>
        public int MaxTimeoutInMS { get; set; } = 30000;

        /// <summary>Wait before each retry.</summary>
        public int RetryMinCooldownInMs { get; set; } = 500;

        /// <summary>Back to the values above; returns this options object for chaining.</summary>
        public RetryOptions SetDefaults()
        {
            MaxRetries = 3;
            MaxTimeoutInMS = 30000;
            RetryMinCooldownInMs = 500;
            return this;
        }

        public RetryOptions SetMaxTimeoutInMS(int maxTimeoutInMS)
        {
            MaxTimeoutInMS = maxTimeoutInMS;
            return this;
        }
    }
}
