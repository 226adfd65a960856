/*
 * Carries an id, a configuration Guid and a byte array. The constructor fixes Id and
 * ConfigurationGuid, while MsalV3State stays settable so the stored bytes can be replaced.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Mail
{
    public class AzureUserTokenCacheEntity
    {
        //ctor
        public AzureUserTokenCacheEntity(int id, Guid configurationGuid, byte[] msalV3State)
        {
            this.Id = id;
            this.ConfigurationGuid = configurationGuid;
            this.MsalV3State = msalV3State;
        }

        public int Id { get; }
        public byte[] MsalV3State { get; set; }
        public Guid ConfigurationGuid { get; }
    }
}
