using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Import;

namespace valreza.Learning.Data.IRepositories.Converter
{
    /// <summary>
    /// Contract of ConversationRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IConversationRepository : IRepository, IDisposable
    {
        List<ImportConfiguration> GetConfigurations();
    }
}
