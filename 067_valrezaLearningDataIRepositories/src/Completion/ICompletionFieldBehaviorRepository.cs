/*
 * Declares storage of doctype display setting containers: insert, update, read one or all, and
 * three delete forms.
 */
using valreza.Learning.Domain.Entities.FieldBehaviour;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Completion
{
    /// <summary>
    /// Contract of CompletionFieldBehaviorRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ICompletionFieldBehaviorRepository : IRepository, IDisposable
    {
        void InsertSettingContainer(DoctypeDisplaySettingContainer container);
        /// <summary>
        /// The deletes return an int, while insert and update return nothing; the tableId may be
        /// null.
        /// </summary>
        int DeleteSettingContainer(int fieldId, int? tableId);
        int DeleteAllSettingContainerForField(int fieldId);
        int DeleteSettingContainer(DoctypeDisplaySettingContainer container);
        void UpdateSettingContainer(DoctypeDisplaySettingContainer container);
        DoctypeDisplaySettingContainer GetSettingContainer(int id);
        List<DoctypeDisplaySettingContainer> GetSettingContainers();
    }
}
