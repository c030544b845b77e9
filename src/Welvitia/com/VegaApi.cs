/*
 * Logs in to a local web API and downloads product catalog data into JSON files next to the
 * executable. The constructor calls LoadSettings. It takes the base URL from the service's
 * appsettings.json and the credentials from userConfig.json, and it decrypts the password. Errors
 * there are only written to the console, so fields may stay null. LoginAsync posts the credentials
 * and returns a LoginResponse carrying the token, and GetToken waits on it synchronously. Each
 * GetAndSave method sends that token as a Bearer header, GETs one endpoint and overwrites one
 * file; on failure it logs through the shared Logger and returns false.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Welvitia.com
{
    public class VegaApi
    {
        /// <summary>
        /// Built from the application's startup folder, so the credentials file is looked up next
        /// to the executable rather than in the working directory.
        /// </summary>
        private readonly string _userConfigPath;
        private readonly string _appsettingsPath = @"C:\Program Files (x86)\Vega\Sefim\sefimWebApp\appsettings.json";
        /// <summary>
        /// Kestrel URL with trailing slashes removed, so every endpoint path appended to it starts
        /// with "/". It stays null until LoadSettings succeeds, and the public methods reload when
        /// it is empty.
        /// </summary>
        private string _baseUrl;
        /// <summary>
        /// After a successful load its Password holds the decrypted plain text. LoginAsync
        /// serializes the object as it is for the login request body.
        /// </summary>
        private UserConfig _userConfig;

        private readonly TokenKontrol.Logger _logger;
        public VegaApi(TokenKontrol.Logger logger)
        {
            _logger = logger;
            _userConfigPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "userConfig.json");
            // LoadSettings catches its own exceptions, so construction succeeds even when both
            // files are missing.
            LoadSettings();
        }

        /// <summary>
        /// Reads appsettings first. Any throw inside the try, including the one for a missing
        /// appsettings.json, skips the rest, so _userConfig is then not loaded either. Each call
        /// re-reads the files and reassigns the fields, so the password is decoded from freshly
        /// read Base64 text and never from an already decrypted value.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                // appsettings.json'dan Kestrel Url'ini al
                if (File.Exists(_appsettingsPath))
                {
                    string appSettingsContent = File.ReadAllText(_appsettingsPath);
                    AppSettings appSettings = JsonConvert.DeserializeObject<AppSettings>(appSettingsContent);
                    if (appSettings?.Kestrel?.Endpoints?.Http?.Url != null)
                    {
                        _baseUrl = appSettings.Kestrel.Endpoints.Http.Url.TrimEnd('/');
                    }
                    else
                    {
                        throw new Exception("appsettings.json dosyasında Kestrel > Endpoints > Http > Url bilgisi bulunamadı.");
                    }
                }
                else
                {
                    throw new Exception("appsettings.json dosyası bulunamadı.");
                }

                // userConfig.json'dan kullanıcı bilgilerini al
                if (File.Exists(_userConfigPath))
                {
                    string userConfigContent = File.ReadAllText(_userConfigPath);
                    // A file in the wrapped shape still deserializes here, to a non-null object
                    // whose properties are all null because the top-level keys don't match. The
                    // empty-Password test below is what catches that case.
                    _userConfig = JsonConvert.DeserializeObject<UserConfig>(userConfigContent);
                    // ConfigManager.SaveUserConfig dosyayı {"user": {...}, "token": ...} biçiminde yazar
                    if (_userConfig == null || string.IsNullOrEmpty(_userConfig.Password))
                    {
                        var wrapper = JsonConvert.DeserializeObject<UserConfigWrapper>(userConfigContent);
                        if (wrapper != null && wrapper.User != null)
                        {
                            // If the wrapper has no "user" key, _userConfig keeps the all-null
                            // object from the flat attempt and passes the null check. The decode
                            // below then throws on the null password, and the outer catch reports
                            // it.
                            _userConfig = wrapper.User;
                        }
                    }
                    if (_userConfig == null)
                    {
                        throw new Exception("userConfig.json dosyası geçerli formatta değil.");
                    }
                    // ConfigManager.SaveUserConfig şifreyi kullanıcıya bağlı DPAPI ile korur
                    _userConfig.Password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(_userConfig.Password), null, DataProtectionScope.CurrentUser));
                }
                else
                {
                    throw new Exception("userConfig.json dosyası bulunamadı.");
                }
            }
            catch (Exception ex)
            {
                // Failures are reported only to the console, not to the Logger, and are not
                // rethrown. Callers see them only as null fields.
                Console.WriteLine("Ayarlar yüklenirken hata oluştu: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a LoginResponse on every path instead of throwing. Success is true only when the
        /// server answers 2xx and the body contains a non-empty "token" property.
        /// </summary>
        public async Task<LoginResponse> LoginAsync()
        {
            try
            {
                if (string.IsNullOrEmpty(_baseUrl) || _userConfig == null)
                {
                    // Reloading covers the case where the constructor's load failed and the files
                    // have appeared since. If it fails again, _baseUrl stays null and loginUrl
                    // becomes the relative "/api/User/login". PostAsync then throws for lack of an
                    // absolute URI, and the outer catch turns that into a failed response.
                    LoadSettings();
                }

                string loginUrl = _baseUrl + "/api/User/login";
                // The body uses the JsonProperty names, so it carries sub, name, iss, aud, exp,
                // iat and the plain-text password.
                string jsonContent = JsonConvert.SerializeObject(_userConfig);

                // A new client is created for each call and disposed when the request finishes.
                using (var client = new HttpClient())
                {
                    var content = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(loginUrl, content);
                    string responseString = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        try
                        {
                            // Parsed dynamically, so a missing "token" member gives null and a
                            // failed result. A body that can't be parsed or read this way throws
                            // into the catch below, which puts the raw body in the message.
                            var tokenObj = JsonConvert.DeserializeObject<dynamic>(responseString);
                            string token = tokenObj.token != null ? (string)tokenObj.token : null;
                            return new LoginResponse
                            {
                                Success = !string.IsNullOrEmpty(token),
                                Token = token,
                                Message = string.IsNullOrEmpty(token) ? "API yanıtında token bulunamadı!" : ""
                            };
                        }
                        catch
                        {
                            return new LoginResponse { Success = false, Message = "API yanıtı beklenmeyen formatta: " + responseString };
                        }
                    }
                    else
                    {
                        // Non-2xx answers keep the numeric code and the body, so a 401 with body X
                        // gives "HTTP Hata: 401 - X".
                        return new LoginResponse
                        {
                            Success = false,
                            Message = string.Format("HTTP Hata: {0} - {1}", (int)response.StatusCode, responseString)
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Login işlemi sırasında hata oluştu: " + ex.Message);
                return new LoginResponse { Success = false, Message = "Login işlemi sırasında hata oluştu: " + ex.Message };
            }
        }

        /// <summary>
        /// Reloads only when the URL is missing. If that reload also fails, it returns
        /// "/api/User/login" alone.
        /// </summary>
        public string GetLoginUrl()
        {
            if (string.IsNullOrEmpty(_baseUrl))
            {
                LoadSettings();
            }
            return _baseUrl + "/api/User/login";
        }

        /// <summary>
        /// Blocks the calling thread until LoginAsync completes and reduces the result to the token
        /// or null, writing any failure message to the console.
        /// </summary>
        public string GetToken()
        {
            try
            {
                var loginResult = LoginAsync().GetAwaiter().GetResult();
                if (loginResult.Success)
                {
                    return loginResult.Token;
                }
                else
                {
                    Console.WriteLine("Token alınamadı: " + loginResult.Message);
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Token alınırken hata: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Stores a 2xx body exactly as received, without checking that it is JSON. For non-2xx
        /// answers, neither the body nor the status code is stored or logged, only a fixed message.
        /// </summary>
        public async Task<bool> GetAndSaveAllProductGroupsAsync(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(_baseUrl)) {
                    LoadSettings();
                }
                string url = _baseUrl + "/api/Product/GetAllProductGroup";
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                    var response = await client.GetAsync(url);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "ProductGroups.json");
                        // Overwrites any earlier ProductGroups.json, including one written by
                        // GetAndSaveProductGroupOnlyAsync.
                        File.WriteAllText(path, responseString);
                        return true;
                    }
                    _logger.LogMessage("Ürün grupları alınamadı.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage("Ürün grupları alınırken hata: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls the same endpoint and writes the same file as GetAndSaveAllProductGroupsAsync, but
        /// parses the body and writes it back indented. Whichever of the two runs last decides the
        /// file's layout. A 2xx body that isn't valid JSON throws at the parse, so false is
        /// returned and nothing is written.
        /// </summary>
        public async Task<bool> GetAndSaveProductGroupOnlyAsync(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(_baseUrl)) { LoadSettings(); }
                string url = _baseUrl + "/api/Product/GetAllProductGroup";
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                    var response = await client.GetAsync(url);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "ProductGroups.json");
                        // Parsed into an untyped object only so it can be written back indented.
                        var json = JsonConvert.DeserializeObject(responseString);
                        string prettyJson = JsonConvert.SerializeObject(json, Formatting.Indented);
                        File.WriteAllText(path, prettyJson);
                        return true;
                    }
                    _logger.LogMessage("Ürün grupları alınamadı.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage("Ürün grupları alınırken hata: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the indented product-group download, for the product list written to
        /// Products.json.
        /// </summary>
        public async Task<bool> GetAndSaveAllProductsAsync(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(_baseUrl))
                {
                    LoadSettings();
                }
                string url = _baseUrl + "/api/Product/GetAllProduct";
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                    var response = await client.GetAsync(url);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "Products.json");
                        var json = JsonConvert.DeserializeObject(responseString);
                        string prettyJson = JsonConvert.SerializeObject(json, Formatting.Indented);
                        File.WriteAllText(path, prettyJson);
                        return true;
                    }
                    _logger.LogMessage("Ürünler alınamadı.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage("Ürünler alınırken hata: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Same pattern for the Choice1 list, written indented to Choice1.json, with errors going
        /// to the Logger like the product methods.
        /// </summary>
        public async Task<bool> GetAndSaveAllChoice1Async(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(_baseUrl)) { LoadSettings(); }
                string url = _baseUrl + "/api/Product/GetAllChoice1";
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                    var response = await client.GetAsync(url);
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "Choice1.json");
                        var json = JsonConvert.DeserializeObject(responseString);
                        string prettyJson = JsonConvert.SerializeObject(json, Formatting.Indented);
                        File.WriteAllText(path, prettyJson);
                        return true;
                    }
                    _logger.LogMessage("Choice1 listesi alınamadı.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage("Choice1 alınırken hata: " + ex.Message);
                return false;
            }
        }

        // LoginResponse modeli
        public class LoginResponse
        {
            /// <summary>
            /// Message is empty on success. On failure, Token is null or empty and Message holds
            /// the reason.
            /// </summary>
            public bool Success { get; set; }
            public string Token { get; set; }
            public string Message { get; set; }
        }

        // appsettings.json için model
        private class AppSettings
        {
            /// <summary>
            /// Only the path Kestrel &gt; Endpoints &gt; Http &gt; Url is mapped; other appsettings
            /// keys are ignored during deserialization.
            /// </summary>
            public KestrelSettings Kestrel { get; set; }
        }
        private class KestrelSettings
        {
            public EndpointsSettings Endpoints { get; set; }
        }
        private class EndpointsSettings
        {
            public HttpSettings Http { get; set; }
        }
        private class HttpSettings
        {
            public string Url { get; set; }
        }

        // userConfig.json için model
        private class UserConfig
        {
            /// <summary>
            /// The JSON names are the standard JWT claim names. They apply both when reading
            /// userConfig.json and when building the login body.
            /// </summary>
            [JsonProperty("sub")]
            public string UserId { get; set; }
            [JsonProperty("name")]
            public string UserName { get; set; }
            [JsonProperty("iss")]
            public string Issuer { get; set; }
            [JsonProperty("aud")]
            public string Audience { get; set; }
            [JsonProperty("exp")]
            public string ExpirationTime { get; set; }
            [JsonProperty("iat")]
            public string IssuedAt { get; set; }
            /// <summary>
            /// In the file this is Base64 text; after LoadSettings it holds the decrypted plain
            /// text.
            /// </summary>
            [JsonProperty("password")]
            public string Password { get; set; }
        }

        /// <summary>
        /// Shape written by ConfigManager.SaveUserConfig: the fields sit under a "user" key.
        /// </summary>
        private class UserConfigWrapper
        {
            /// <summary>
            /// Tried only when the flat read gives null or no password.
            /// </summary>
            [JsonProperty("user")]
            public UserConfig User { get; set; }
        }
    }
}
