/*
 * Exposes the learning services behind one disposable contract, among them forms, results, line
 * items, fingerprints, scripts, suppliers and profiles, together with the recognition parameters
 * and a shared entity cache. Initialize receives the cache instance plus an initializeCache flag,
 * and InitializeCi is a separate call. The cache can be cleared in full or through the
 * recognition-specific method. Reset and the IsDisposed and IsDisposing flags expose lifetime
 * state to consumers.
 */
using System;
using valreza.Learning.Core.IServices;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.VersionManagement;

namespace valreza.Learning
{
    public interface IMainManager : IDisposable
    {
        ICiRuleService CiClass { get; }
        IFreeFormFieldMapper FreeformFieldMapper { get; }
        LearningParameterConfiguration RecognitionParameters { get; }
        IFormService FormService { get; }
        IResultService ResultService { get; }
        ILineItemService LineItemService { get; }
        IAssemblyService AssemblyManager { get; }
        IMultiPageService MultipageManager { get; }
        ICIService CIService { get; }
        IDoctypeService DoctypeService { get; }
        ITestsetService TestsetService { get; }
        IReleaseService ReleaseManager { get; }
        IFileService FileManager { get; }
        IValueListService ValueListManager { get; }
        ICacheFieldService CacheFieldManager { get; }
        IFieldService FieldService { get; }
        ILearningFieldService LearningFieldService { get; }
        IFingerprintService FingerprintService { get; }
        IDmsFingerprintService DmsFingerprintService { get; }
        IScriptService ScriptManagement { get; }
        IStatisticService StatisticManagement { get; }
        ISupplierService SupplierManagement { get; }
        IProfileService ProfileService { get; }
        /// <summary>
        /// Unlike the other service members, VersionUpdater has a setter, so callers can assign the
        /// updater implementation.
        /// </summary>
        IVersionUpdater VersionUpdater { get; set; }
        IEntityCache EntityCache { get; }
        void ClearEntityCache();
        void ClearEntityCacheFromRecognition();
        void InitializeCache();

        /// <summary>
        /// Initializes the Learning manager with a cache via constructor Injection.
        /// </summary>
        /// <param name="entityCache">The cache instance to use as its business storage.</param>
        /// <param name="initializeCache"> </param>
        void Initialize(IEntityCache entityCache, bool initializeCache);

        /// <summary>
        /// Initializes Capture Intelligence.
        /// </summary>
        void InitializeCi();
        void Reset();
        /// <summary>
        /// Two separate flags let callers tell a manager that is still disposing from one whose
        /// disposal has finished.
        /// </summary>
        bool IsDisposed { get; }
        bool IsDisposing { get; }

    }
}
