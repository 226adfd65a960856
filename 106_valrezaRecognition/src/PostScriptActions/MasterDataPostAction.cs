/*
 * Decides which master data still needs updating and stores the answer as a flags value in
 * Results.Variables under MasterDataUpdateType. The flags are OR-ed together starting from None.
 */
using System;
using System.Windows.Forms;
using valreza.Data.ScriptDB;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data.MasterData;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    public class MasterDataPostAction : PostScriptActionBase
    {
        bool initialized = false;
        public override string ToString()
        {
            return "Checks the Supplier Client relation";
        }

        private void Initialize()
        {
            
        }

        public override void Process()
        {
            MasterDataUpdateType updateType = MasterDataUpdateType.None;

            if (_results != null)
            {
                Initialize();

                RecognitionResult cliRefId = _results.GetResult("ClientId");

                RecognitionResult cliComp = _results.GetResult("RecCompany");

                if (cliRefId == null || cliComp == null)
                {
                    // The client flag is set only when there is no configuration or the
                    // configuration is multi-client.
                    if (this.Configuration == null || (this.Configuration != null && this.Configuration.MultiClient))
                    {
                        updateType = MasterDataUpdateType.Client;
                    }
                }

                RecognitionResult supRefId = _results.GetResult("SupplierRefId");


                RecognitionResult supComp = _results.GetResult("BillCompany");

                if (supRefId == null || supComp == null)
                {
                    updateType |= MasterDataUpdateType.Supplier;
                }

                RecognitionResult invoiceNo = _results.GetResult("InvoiceNo");

                // Also set when the invoice number exists but its validity state orders below
                // Verified. Example: ClientId and RecCompany present, BillCompany missing and
                // InvoiceNo verified gives Supplier alone.
                if (invoiceNo == null || invoiceNo.Validity.State < ValidityState.Verified)
                {
                    updateType |= MasterDataUpdateType.InvoiceNo;
                }
            }
            
            Results.Variables.Add("MasterDataUpdateType", updateType);
        }
    }
}
