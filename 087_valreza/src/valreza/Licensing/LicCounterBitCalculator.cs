/*
 * Splits a document count into twelve binary flags, chk12 for 2048 down to chk1 for 1, and returns
 * what is left over after those weights are taken out.
 */
namespace valreza.Licensing {
    public static class LicCounterBitCalculator {

        /// <summary>
        /// Gibt die einzelnen Bits als boolscher Wert für eine Dokument-Anzahl zurück. ReturnValue ist die Anzahl im Tausenderbereich.
        /// Entspricht nicht der behandlung in QLM aufgrund der Trennung von Anzahl im tausender bereich, maximale Anzahl für das erste Bitchen ist 255!
        /// </summary>
        public static int GetBitFlags(int docValue, out bool chk1, out bool chk2, out bool chk3, out bool chk4, out bool chk5, out bool chk6, out bool chk7, out bool chk8, out bool chk9, out bool chk10, out bool chk11, out bool chk12) {

            // All out parameters are assigned first, as C# requires before returning, so the steps
            // below only ever switch flags on.
            chk1 = false;
            chk2 = false;
            chk3 = false;
            chk4 = false;
            chk5 = false;
            chk6 = false;
            chk7 = false;
            chk8 = false;
            chk9 = false;
            chk10 = false;
            chk11 = false;
            chk12 = false;

            // Greedy subtraction from the largest weight: 1300 sets chk11 (1024), chk9 (256), chk5
            // (16) and chk3 (4) and returns 0. Any value from 0 to 4095 leaves 0. Above that,
            // every flag is set and the surplus comes back, e.g. 5000 returns 905. A negative
            // value sets nothing and is returned unchanged.
            int x = docValue;

            if (!(x < 2048)) {
                chk12 = true; //2048
                x -= 2048;
            }
            if (!(x < 1024)) {
                chk11 = true; //1024
                x -= 1024;
            }
            if (!(x < 512)) {
                chk10 = true; //512
                x -= 512;
            }
            if (!(x < 256)) {
                chk9 = true; //256
                x -= 256;
            }
            if (!(x < 128)) {
                chk8 = true; //128
                x -= 128;
            }
            if (!(x < 64)) {
                chk7 = true; //64
                x -= 64;
            }
            if (!(x < 32)) {
                chk6 = true; //32
                x -= 32;
            }
            if (!(x < 16)) {
                chk5 = true; //16
                x -= 16;
            }
            if (!(x < 8)) {
                chk4 = true; //8
                x -= 8;
            }
            if (!(x < 4)) {
                chk3 = true; //4
                x -= 4;
            }
            if (!(x < 2)) {
                chk2 = true; //2
                x -= 2;
            }
            if (!(x < 1)) {
                chk1 = true; //1
                x -= 1;
            }
            return x;
        }




    }
}
