/*
 * Sends a token to the configured token service and turns its JSON reply into a tuple of
 * restaurant details, a message and a success flag. Every outcome is returned as that tuple, so
 * callers check the flag rather than catching exceptions.
 */
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TokenKontrol
{
    public class ApiService
    {
        private readonly Logger _logger;
        /// <summary>
        /// Read once for the type from the "TokenServiceUrl" app setting and shared by every
        /// instance.
        /// </summary>
        private static readonly string ApiUrl = ConfigurationManager.AppSettings["TokenServiceUrl"];

        public ApiService(Logger logger)
        {
            _logger = logger;
        }

        public async Task<(string restaurantName, string userId, string logoUrl, string address, string phone, string email, string message, bool success)> CheckToken(string token)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var requestData = new { token = token };
                    var jsonContent = JsonConvert.SerializeObject(requestData);
                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");

                    // The HTTP status code is not checked, so a reply body is parsed whatever the
                    // status.
                    var response = await client.PostAsync(ApiUrl, content);
                    var responseString = await response.Content.ReadAsStringAsync();

                    dynamic jsonResponse = null;
                    try
                    {
                        // A body that fails to parse is ignored here and leaves jsonResponse null,
                        // which leads to the generic format message below.
                        jsonResponse = JsonConvert.DeserializeObject(responseString);
                    }
                    catch { }

                    // Only a reply whose success field equals true yields a true flag; a missing
                    // or false field takes the failure branch.
                    if (jsonResponse != null && jsonResponse.success == true)
                    {
                        // Each absent field becomes null, while a missing message falls back to
                        // the default success text.
                        return (
                            jsonResponse.restaurant_name != null ? jsonResponse.restaurant_name.ToString() : null,
                            jsonResponse.user_id != null ? jsonResponse.user_id.ToString() : null,
                            jsonResponse.logo_url != null ? jsonResponse.logo_url.ToString() : null,
                            jsonResponse.address != null ? jsonResponse.address.ToString() : null,
                            jsonResponse.phone != null ? jsonResponse.phone.ToString() : null,
                            jsonResponse.email != null ? jsonResponse.email.ToString() : null,
                            jsonResponse.message != null ? jsonResponse.message.ToString() : "Başarılı",
                            true
                        );
                    }
                    else
                    {
                        string errorMessage = "API yanıtı beklenen formatta değil!";
                        // A server-supplied message replaces the generic one even when success is
                        // false.
                        if (jsonResponse != null && jsonResponse.message != null)
                        {
                            errorMessage = jsonResponse.message.ToString();
                        }
                        return (null, null, null, null, null, null, errorMessage, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // This also catches errors from dynamic member access, such as when the parsed
                // JSON is an array rather than an object.
                return (null, null, null, null, null, null, $"API isteği sırasında hata oluştu: {ex.Message}", false);
            }
        }
    }
}
