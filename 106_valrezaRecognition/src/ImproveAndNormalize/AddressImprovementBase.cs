using valreza.Core.DataConnection;
using System;
using valreza.Recognition.ScriptDataConnection;

namespace valreza.Recognition.ImproveAndNormalize
{
    /// <summary>
    /// Die Basis-Klasse für die Adressimprover
    /// </summary>
    [Serializable]
    public class AddressImprovementBase : IAddressImprover
    {
        /// <summary>
        /// Reset to false by the base Improve; derived improvers set it when they succeed.
        /// </summary>
        private bool succed = false;
        public bool Succeed
        {
            set
            {
                succed = value;
            }
            get
            {
                return succed;
            }
        }
        /// <summary>
        /// Macht virtuell nichts
        /// </summary>
        /// <param name="output"></param>
        /// <param name="dataCon"></param>
        /// <param name="addressData"></param>
        /// <param name="vatEnough"></param>
        public virtual void Improve(DataOutput output ,IScriptDataConnection dataCon, AddressData addressData, bool vatEnough)
        {
            //jetzt machen wir nix!
            succed = false;


        }
    }
}
