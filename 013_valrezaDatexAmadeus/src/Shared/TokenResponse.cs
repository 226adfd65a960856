/*
 * Reply from Authenticate: Token becomes the Bearer header value, and UserId and ExpirationTime
 * are written to the log.
 */
using System;

namespace valreza.DatexAmadeus.Shared
{
    public class TokenResponse
    {
        public string UserId { get; set; }
        public string Token { get; set; }
        public DateTime ExpirationTime { get; set; }
    }
}
