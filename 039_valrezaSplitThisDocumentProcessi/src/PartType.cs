/*
 * Lists the kinds of parts, with explicit numeric values so that stored or serialized numbers keep
 * their meaning. The NeedsConfig extension tells which kinds require extra configuration.
 */
using System;

namespace valreza.SplitThis.DocumentProcessing
{
    [Serializable]
    public enum PartType
    {
        /// <summary>
        /// STPartType_Keine
        /// </summary>
        Keine = 0,
        /// <summary>
        /// STPartType_Barcode
        /// </summary>
        Barcode = 1,
        /// <summary>
        /// STPartType_OriginalName
        /// </summary>
        OriginalName = 2,
        /// <summary>
        /// STPartType_OrdnernameInput
        /// </summary>
        OrdnernameInput = 3,
        /// <summary>
        /// STPartType_OrdnernameOutput
        /// </summary>
        OrdnernameOutput = 4,
        /// <summary>
        /// STPartType_Freitext
        /// </summary>
        Freitext = 5,
        /// <summary>
        /// STPartType_Zähler
        /// </summary>
        Zähler = 6,
        /// <summary>
        /// Carries the explicit value 7 like its neighbours, so the numbering stays continuous.
        /// </summary>
        BarcodeZähler = 7,
        /// <summary>
        /// STPartType_Datum
        /// </summary>
        Datum = 8,
        /// <summary>
        /// STPartType_ErsteXZeichenVomBarcode
        /// </summary>
        ErsteXZeichenVomBarcode = 9,
        /// <summary>
        /// STPartType_LetzteXZeichenVomBarcode
        /// </summary>
        LetzteXZeichenVomBarcode = 10
    }
}

namespace valreza.SplitThis.DocumentProcessing
{
    public static class PartTypeExtensions
    {
        /// <summary>
        /// True only for Freitext, ErsteXZeichenVomBarcode and LetzteXZeichenVomBarcode; every
        /// other value, including Keine and undefined numbers, gives false.
        /// </summary>
        public static bool NeedsConfig(this PartType item)
        {
            return item == PartType.Freitext || item == PartType.ErsteXZeichenVomBarcode || item == PartType.LetzteXZeichenVomBarcode;
        }
    }
}
