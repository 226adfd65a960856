/*
 * Declares building text from a config string and IGetFieldText data, optionally with a linked
 * line item cell.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Programmability;

namespace valreza.Learning.Core.IServices.Recognition
{
    public interface IFieldTextBuilder
    {
        string CreateText(string config, IGetFieldText data, LineItemDataCell linkedDataCell = null);
    }
}
