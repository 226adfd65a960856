/*
 * Serializable list of the kinds of parts a generated name can be built from. The explicit numbers
 * fix the value stored for each member.
 */
using System;

namespace valreza.BarcodeRecognition {

    [Serializable]
	public enum PartType {
		Keine = 0,
		Barcode = 1,
		OriginalName = 2, //dateiname
		OrdnernameInput = 3, 
		OrdnernameOutput = 4, //orndner ist das von oberhalb
		Freitext = 5,
		Zähler = 6,
		BarcodeZähler = 7,
        Datum = 8,
        ErsteXZeichenVomBarcode = 9,
        LetzteXZeichenVomBarcode = 10
	}
}
