/*
 * Declares create, read, update, delete and list operations for normalization containers; Create
 * returns an int, Update and Delete return a bool, and the repository is disposable.
 */
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Data.IRepositories
{
    public interface INormalizationRepository : IRepository, IDisposable
    {
        int Create(NormalizationContainer normalisationContainer);

        NormalizationContainer Read(int id);

        bool Update(NormalizationContainer normalisationContainer);

        bool Delete(int id);

        List<NormalizationContainer> GetAll();
    }
}
