namespace valreza.Learning.Domain.Entities.Licensing
{
    public enum IdCheckMethodEnum
    {
        /// <summary>
        /// This picks which identity a license is checked against.
        /// </summary>
        CheckByComputerName = 0,
        CheckByServerId = 1
    }
}
