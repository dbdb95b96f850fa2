/*
 * Changes a user's password on the REST server through a client that signs in with its own
 * credentials. A call first posts those credentials to authenticate, takes the token from the JSON
 * answer and sends it as a Bearer header on a PUT of the new password. The status text of
 * whichever answer ends the call is returned.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace LiveCaptureCommons.WebApiServices
{
    /// <summary>
    /// A client of the REST server signed in with its own credentials, apart from the app's
    /// session. Its calls report the server's status text ("OK", "Not Found", "Unauthorized").
    /// </summary>
    public class WebApiService
    {
        private readonly HttpClient client;
        private readonly string userName;
        private readonly string password;

        public WebApiService(string serverUrl, string userName, string password)
        {
            client = new HttpClient { BaseAddress = new Uri(serverUrl) };
            this.userName = userName;
            this.password = password;
        }

        public async Task<string> ChangePasswordAsync(string userId, string newPassword)
        {
            using (var login = await client.PostAsync("authenticate", Json(new JwtRequest { Username = userName, Password = password })))
            {
                // A refused login returns its status text, and the PUT is never sent.
                if (!login.IsSuccessStatusCode) return login.ReasonPhrase;
                var token = JsonHelper.FromJson<JwtResponse>(await login.Content.ReadAsStringAsync()).Token;
                // The user id is escaped so it stays one path segment.
                var request = new HttpRequestMessage(HttpMethod.Put, $"users/{Uri.EscapeDataString(userId)}/password")
                {
                    Content = Json(new { password = newPassword })
                };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                using (var response = await client.SendAsync(request))
                {
                    return response.ReasonPhrase;
                }
            }
        }

        private static HttpContent Json(object body) => new StringContent(JsonHelper.ToJson(body), Encoding.UTF8, "application/json");
    }
}
