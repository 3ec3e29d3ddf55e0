using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Ralleza.Windows.ApiModels;
using Ralleza.Windows.ApiModels.V2;
using Ralleza.Windows.Models;
using Newtonsoft.Json;

namespace Ralleza.Windows.Core.Services
{
    /// <summary>
    /// The calls to the server at the AppPath setting. The static ones need no sign-in; an instance
    /// sends its access token with each call.
    /// </summary>
    public class WebService
    {
        private static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["AppPath"]) };

        private readonly string _accessToken;

        public WebService(string accessToken)
        {
            _accessToken = accessToken;
        }

        /// <summary>
        /// False when the server can't be reached or does not answer OK.
        /// </summary>
        public static async Task<bool> TestConnection()
        {
            try
            {
                var response = await Client.GetAsync("api/ping");
                return response.IsSuccessStatusCode;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        /// <summary>
        /// Null when the server refuses the credentials.
        /// </summary>
        public static async Task<Token> GetToken(string login, string password)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" },
                { "username", login },
                { "password", password }
            });
            var response = await Client.PostAsync("Token", form);
            if (!response.IsSuccessStatusCode)
                return null;
            return JsonConvert.DeserializeObject<Token>(await response.Content.ReadAsStringAsync());
        }

        public async Task<ProjectsInfoModel> GetProjects()
        {
            var response = await Send(new HttpRequestMessage(HttpMethod.Get, "api/v2/projects"));
            return JsonConvert.DeserializeObject<ProjectsInfoModel>(await response.Content.ReadAsStringAsync());
        }

        public Task SendPeriods(List<PeriodV2> periods)
        {
            return Post("api/v2/periods", periods);
        }

        public Task SendScreenshots(List<Screenshot> screenshots)
        {
            return Post("api/v2/screenshots", screenshots);
        }

        private Task<HttpResponseMessage> Post(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = content });
        }

        /// <summary>
        /// Throws HttpRequestException when the server can't be reached or does not take the call.
        /// </summary>
        private async Task<HttpResponseMessage> Send(HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            var response = await Client.SendAsync(request);
            return response.EnsureSuccessStatusCode();
        }
    }
}
