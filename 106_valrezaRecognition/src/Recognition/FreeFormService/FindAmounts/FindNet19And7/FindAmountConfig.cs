/*
 * Settings for the amount search, with defaults of 2 for FirstPages and LastPages, MinAmount 1,
 * MaxAmount 99999 and MaxTimeInSeconds 0. The two nullable gross-equals-net flags start null,
 * meaning not set, and their backing fields are hidden from debugger views.
 */
using System.Diagnostics;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts.FindNet19And7;

public class FindAmountConfig
{
    public int FirstPages { get; set; } = 2;

    public int LastPages { get; set; } = 2;

    public decimal MinAmount { get; set; } = 1;

    public decimal MaxAmount { get; set; } = 99999;

    public double MaxTimeInSeconds { get; set; } = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? _searchGrossEqualNet = null;

    public bool? SearchGrossEqualNet
    {
        get => _searchGrossEqualNet;
        set => _searchGrossEqualNet = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? _grossEqualsNet = null;

    public bool? GrossEqualsNet
    {
        get => _grossEqualsNet;
        set => _grossEqualsNet = value;
    }
}
