/*
 * An address control that additionally exposes a read-write validity container.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;

namespace valreza.CompletionV2.WinForm.Supplier;

public interface IClientControl : IAddressControl
{
    ValidityContainer Validity { get; set;}
}
