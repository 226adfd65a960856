/*
 * Event data carrying one value of type T, which handlers can both read and replace through Data.
 */
using System;

namespace valreza.Data.MasterData.Contracts
{
    public class UpdateMasterDataEventArgs<T> : EventArgs
    {
        public UpdateMasterDataEventArgs(T data)
        {
            this.data = data;
        }

        private T data;

        public T Data
        {
            get { return data; }
            set { data = value; }
        }

    }
}
