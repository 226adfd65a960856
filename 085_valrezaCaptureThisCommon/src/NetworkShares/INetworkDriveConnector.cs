/*
 * Maps and unmaps a network share on a local drive; MapDrive overloads take user and password,
 * password only, or neither.
 */
namespace valreza.CaptureThis.Common.NetworkShares
{
    public interface INetworkDriveConnector
    {
        void RestoreDrives();
        string LocalDrive { get; set; }
        bool Persistent { get; set; }
        string ShareName { get; set; }
        bool Force { get; set; }
        void UnMapDrive();
        void MapDrive(string userName, string password);
        void MapDrive(string password);
        void MapDrive();
    }
}
