/*
 * Provides static string-to-string tables that turn raw vehicle data codes into display labels:
 * manufacturer codes to brand names, fuel codes to fuel kinds, category labels to coarse groups
 * and body-style abbreviations to body names. Each table is a public, non-readonly static field
 * built once in the type initializer, so all code shares, and can change, the same instances. Keys
 * match exactly and case-sensitively. Reading an absent key through the indexer throws
 * KeyNotFoundException, while TryGetValue or ContainsKey returns false.
 */
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Controls
{
    /// <summary>
    /// An entry whose key already exists in any initializer makes the static initializer throw, and
    /// every later access to Lookups then fails with TypeInitializationException.
    /// </summary>
    public static class Lookups
    {
        /// <summary>
        /// Maps raw manufacturer codes to display names. Several codes can share a name, for
        /// example "VW" gives "Volkswagen" and "MERC.-LKW" gives "Bradeto-Benz", so the reverse
        /// mapping is not unique. Keys compare by ordinal, case-sensitive matching, so codes must
        /// arrive in the exact spelling used here.
        /// </summary>
        public static Dictionary<string, string> ManufacturerLookup = new Dictionary<string, string>()
        {
            {"ALFA ROMEO","Alfa Romeo" },{"APRILIA","Aprilia" },{"ASTON MARTIN","Aston Martin" },{"AUDI","Audi" },{"BARKAS","Barkas" },
            {"BENELLI","Benelli" },{"BENTLEY","Bentley" },{"BMW","BMW" },{"BOVA-BUS","Bova" },{"BRILLIANCE","Brilliance" },{"BUELL","Buell" },
            {"CAGIVA","Cagiva" },{"CATERHAM","Caterham" },{"CHEVROLET","Chevrolet" },{"CHRYSLER","Chrysler" },{"CITROEN","Citroen" },
            {"DACIA","Dacia" },{"DAELIM","Daelim" },{"DAEWOO","Daewoo" },{"DAF","DAF" },{"DAIHATSU","Daihatsu" },{"DERBI","Derbi" },
            {"DODGE","Dodge" },{"DUCATI","Ducati" },{"FERRARI","Ferrari" },{"FIAT","Fiat" },{"FORD","Ford" },{"GENERAL MOTORS","General Motors" },
            {"GILERA","Gilera" },{"HARLEY DAVIDSON","Harley-Davidson" },{"HERKULES","Hercules" },{"HONDA","Honda" },{"HYOSUNG","Hyosung" },
            {"HYUNDAI","Hyundai" },{"IFA","IFA" },{"INFINITI","Infiniti" },{"ISUZU","Isuzu" },{"ITALJET","Italjet" },{"IVECO","Iveco" },
            {"JAGUAR","Jaguar" },{"KAESSBOHRER","Kässbohrer/Setra" },{"KAWASAKI","Kawasaki" },{"KIA","Kia" },{"KREIDLER","Kreidler" },
            {"KTM","KTM" },{"KYMKO","Kymco" },{"LADA","Lada" },{"LAMBORGHINI","Lamborghini" },{"LANCIA","Lancia" },{"LANDROVER","Land Rover" },
            {"LAVERDA","Laverda" },{"LOTUS","Lotus" },{"MALAGUTI","Malaguti" },{"MAN/BSSING","MAN" },{"MASERATI","Maserati" },{"MAZDA","Mazda" },
            {"MBK","MBK" },{"BRADETO","Bradeto-Benz" },{"MG ROVER","MG Rover" },{"MITSUBISHI","Mitsubishi" },{"MOTO GUZZI","Moto-Guzzi" },
            {"MOTO MORINI","Moto-Morini" },{"MZ","MZ" },{"NEOPLAN","Neoplan" },{"NISSAN","Nissan" },{"DALRODEX","Dalrodex" },{"PEUGEOT","Peugeot" },
            {"PGO","PGO" },{"PIAGGIO","Piaggio (Vespa)" },{"PORSCHE","Porsche" },{"PROTON","Proton" },{"PUCH","Puch" },{"RENAULT","Renault" },
            {"ROLLS ROYCE","Rolls Royce" },{"SAAB","Saab" },{"SACHS","Sachs" },{"SCANIA","Scania" },{"SEAT","Seat" },{"SIMSON","Simson" },
            {"SKODA","Skoda" },{"MCC","Smart" },{"SSANG YONG","Ssangyong" },{"SUBARU","Subaru" },{"SUZUKI","Suzuki" },{"TATA","Tata" },
            {"TOYOTA","Toyota" },{"TRABANT","Trabant" },{"TRIUMPH","Triumph" },{"VW","Volkswagen" },{"VOLVO","Volvo" },{"WARTBURG","Wartburg" },
            {"YAMAHA","Yamaha" },{"ZASTAVA","Zastava" },{"SSANGYONG","Ssangyong" },{"ABARTH", "Fiat" },{"ADIVA", "Benelli" },{"ASIA MOTORS", "Kia" },
            {"DAF-LKW", "DAF" },{"FIAT-LKW", "Fiat" },{"FORD-LKW/JEEP", "Ford" },{"HYOSONG", "Hyosung" },{"MAN-LKW", "MAN" },
            {"MERC.-LKW", "Bradeto-Benz" },{"MG", "MG Rover" },{"MITSUBISHI PICK", "Mitsubishi" },{"NISSAN-LKW/JEEP", "Nissan" },{"DALRODEX-LKW/JEEP", "Dalrodex" },
            {"OPPEL", "Dalrodex" },{"PEUGEOT-LKW", "Peugeot" },{"RENAULT-BUSSE", "Renault" },{"RENAULT-LKW", "Renault" },{"SCANIA-BUSSE", "Scania" },
            {"TOYOTA-LKW/JEEP", "Toyota" },{"VOLVO-BUSSE", "Volvo" },{"VOLVO-LKW", "Volvo" }
        };

        /// <summary>
        /// Maps fuel codes to fuel kind names, and several codes share one name: "N", "BE", "S",
        /// "SP" and "Sv" all give "Benzin". Numeric-looking codes such as "06" are string keys, so
        /// "6" would not match, and "Sv" differs from "SV".
        /// </summary>
        public static Dictionary<string, string> MotorLookup = new Dictionary<string, string>()
        {
            {"D","Diesel" }, {"N","Benzin" },{"BE","Benzin" },{"E","Gas" },{"S","Benzin" },{"FG","Gas" },{"SP","Benzin" },
            {"BG","Gas" },{"G","Unbekannt" },{"06","Gas" },{"08","Hybrid" },{"EL","Elektro" }, {"B1","Bio-Diesel"},{"Sv","Benzin"}
        };

        /// <summary>
        /// Keys are whole category labels, including the comma-separated "Pkw, SUV,
        /// Kleintransporter". The three truck and bus labels collapse into one group, so the
        /// mapping cannot be reversed to a single label.
        /// </summary>
        public static Dictionary<string, string> BasicTypeLookup = new Dictionary<string, string>()
        {
            {"Pkw, SUV, Kleintransporter","PKW" }, {"Lastkraftwagen","LKW/Transporter/Bus" },{"Transporter","LKW/Transporter/Bus" },
            {"Omnibus","LKW/Transporter/Bus" },{"Kraftrad","Motorräder" }
        };

        /// <summary>
        /// Maps body-style abbreviations to body names. Combined keys such as "Ca/Lim" or "Ro/Cp"
        /// match as whole strings and are not split at the slash. The first part does not decide
        /// the result: "Ca/Lim" gives "Cabriolet", but "Kb/Lim" gives "Limousine" while "Kb" alone
        /// gives "Kombi".
        /// </summary>
        public static Dictionary<string, string> CarTypeLookup = new Dictionary<string, string>()
        {
            {"Asa","Sattelzugmaschine" }, {"Bs","Bus" },{"Ca","Cabriolet" },{"Ca/Lim","Cabriolet" },{"Cp","Sportwagen" },{"Cp/Ca","Sportwagen" },
            {"DK","Sonstige" }, {"FASa","Sattelzugmaschine" },{"FSa","Sattelzugmaschine" },{"GKa","Van/Kleinbus" },{"GKb","Van/Kleinbus" },
            {"HBs","Van/Kleinbus" }, {"HKb","Van/Kleinbus" },{"Ka","Van/Kleinbus" },{"Ka.L","Van/Kleinbus" },{"Kb","Kombi" },
            {"Kb/Cp","Limousine" }, {"Kb/Lim","Limousine" },{"Lim","Limousine" },{"Mc","Wohnmobile" },{"MPV","Sportwagen" },
            {"Pickup","Pick-Up" }, {"Ro","Roadster" },{"Ro/Cp","Roadster" },{"Sa","Sattelzugmaschine" },{"SAV","Gelandewagen" },
            {"Spi","Sportwagen" }, {"Stat.Wg.","Kombi" },{"SUV","Gelandewagen" },{"Tg","Sportwagen" },{"Van","Van/Kleinbus" }
        };
    }
}
