namespace valreza.Learning.Domain.Entities.Licensing
{
    public enum IdCheckMethodEnum
    {
        /// <summary>
        /// This picks which identity a license is checked against.
        /// </summary>
        CheckByComputerName = 0,
        CheckByServerId = 1,
        // names of 030's DbIdentityService and LicensingHelper: the computer-name check (the sales
        // version's check over the connection to the server) and the check of the server's IP list
        ComputerName = CheckByComputerName,
        TcpConnection = ComputerName,
        IP = 2,
        IpList = IP
    }
}
