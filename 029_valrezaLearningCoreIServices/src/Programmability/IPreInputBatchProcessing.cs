using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// <para>
    /// Old Category name: conversion -> input conditions
    /// </para>
    /// <para>
    /// This programmability is used to manipulate or to check the files from a batch.
    /// </para>
    /// </summary>
    public interface IPreInputBatchProcessing
    {
        #region methods

        /// <summary>
        /// Runs on the directory that holds the batch files before they are imported.
        /// </summary>
        void Process(string targetDirectoryName, Profile profile);

        #endregion
    }
}
