/*
 * Declares a hook that initializes a working object passed as a plain object.
 */
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Programmability
{
    public interface IWorkingObjectInitialize
    {
        void InitializeWorkingObject(object workingObject);
    }
}
