/*
 * Internal contract taking output, a script data connection, address data and a vatEnough flag,
 * exposing Succeed.
 */
using valreza.Recognition.ScriptDataConnection;
using valreza.Core.DataConnection;

namespace valreza.Recognition.ImproveAndNormalize
{
    internal interface IAddressImprover
    {
        bool Succeed { get; set;}

        void Improve(DataOutput output, IScriptDataConnection dataCon , AddressData addressData, bool vatEnough);
    }
}
