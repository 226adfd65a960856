/*
 * Looks up, inserts and deletes CustomObject records, each call inside its own Learning unit of
 * work that is created, used for one repository call, committed and disposed. The methods share no
 * state, so they can be called in any order.
 */
namespace valreza.Learning.Core.Services
{
    using valreza.AF.Data.UnitOfWork;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Domain.Entities.CustomObjects;
    using System.Collections.Generic;

    public class CustomObjectService : valreza.Learning.Core.ServiceBase.ServiceBase, ICustomObjectService
    {
        public List<CustomObject> GetByName(string name)
        {
            // The unit of work is opened as UnitOfWorkType.Learning with a null second argument,
            // the same as in the other two methods.
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Learning, null))
            {
                List<CustomObject> customObjects = RepositoryFactory.Get<ICustomObjectRepository>(unitOfWork).GetByName(name);

                // Commit runs even for this read. If the repository throws, Commit is skipped and
                // the using block still disposes the unit of work.
                unitOfWork.Commit();

                return customObjects;
            }
        }

        public void Insert(CustomObject customObject)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Learning, null))
            {
                RepositoryFactory.Get<ICustomObjectRepository>(unitOfWork).Insert(customObject);

                unitOfWork.Commit();
            }
        }

        public void Delete(CustomObject customObject)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.Learning, null))
            {
                RepositoryFactory.Get<ICustomObjectRepository>(unitOfWork).Delete(customObject);

                unitOfWork.Commit();
            }
        }
    }
}
