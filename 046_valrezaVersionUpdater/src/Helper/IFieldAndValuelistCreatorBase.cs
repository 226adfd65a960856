namespace valreza.VersionUpdater.Helper
{
    /// <summary>
    /// A single creation entry point. The interface itself prescribes no order and no idempotence.
    /// </summary>
    public interface IFieldAndValuelistCreatorBase
    {
        /// <summary>Create Fields and Valuelists</summary>
        void Create();
    }
}
