using Newtonsoft.Json;

namespace Ralleza.Windows.ApiModels
{
    /// <summary>
    /// The JSON names match an OAuth-style token response. The properties with a leading dot hold
    /// the issue and expiry times as raw strings.
    /// </summary>
    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty(".issued")]
        public string Issued { get; set; }

        [JsonProperty(".expires")]
        public string Expires { get; set; }

    }
}
