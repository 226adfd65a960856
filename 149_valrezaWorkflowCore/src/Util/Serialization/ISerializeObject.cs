/*
 * Turns an object into an object array and back again.
 */
using System;

namespace valreza.Workflow.Core.Util.Serialization
{
    public interface ISerializeObject
    {
        object[] Serialize (Object target);
        object Deserialize(object[] data);
    }     

}
