/*
 * Declares barcode creation, optionally scoped by external client number, scope and barcode config
 * id. It also covers reading a barcode from a document's file name into its container and upkeep
 * of BarcodeConfig records.
 */
using System.Collections.Generic;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Barcode;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices
{
    public interface IBarcodeService
    {
        /// <summary>
        /// Every overload takes an optional IGetFieldText source, null by default.
        /// </summary>
        string CreateBarcode(IGetFieldText data = null);
        string CreateBarcode(string externalClientNumber, string scope, IGetFieldText data = null);
        string CreateBarcode(string externalClientNumber, string scope, int barcodeId, IGetFieldText data = null);
        string LoadBarcodeFromFileNameAndSetToContainer(DocumentContainer documentContainer);
        List<BarcodeConfig> GetBarcodeConfigsWithEmailGroup();
        bool Create(BarcodeConfig config);
        bool Update(BarcodeConfig barcodeConfig);
        bool Delete(int barcodeConfigId);
        List<BarcodeConfig> GetAll();
    }
}
