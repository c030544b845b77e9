/*
 * Persists a user's login data as indented JSON in userConfig.json beside the executable, reads it
 * back either whole or as just its token, and deletes it together with a VegaToken file from the
 * same folder. No public method throws: every failure is caught and reported through the shared
 * Logger, and the method then either leaves the files as they were or returns null. Before it is
 * written, the password is encrypted with Windows DPAPI in current-user scope, so only that
 * Windows account can unprotect it; the token is stored exactly as passed in. SaveRestaurantInfo
 * writes a separate restaurantInfo.json that nothing here reads back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TokenKontrol
{
    public class ConfigManager
    {
        private readonly Logger _logger;
        /// <summary>
        /// Fixed at construction from the startup folder, so every method uses the same file
        /// whatever the current working directory is.
        /// </summary>
        private readonly string _configFilePath;

        public ConfigManager(Logger logger)
        {
            _logger = logger;
            _configFilePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "userConfig.json");
        }

        public string ConfigFilePath => _configFilePath;

        public bool ConfigExists()
        {
            return File.Exists(_configFilePath);
        }

        public void SaveUserConfig(int userId, string userName, string password, string token)
        {
            try
            {
                // sub, iat and exp are stored as strings, and exp is one hour after iat, taken
                // from two separate UtcNow reads. For example, iat 1700000000 gives exp
                // 1700003600. role and email are always the literal "admin".
                var userData = new
                {
                    sub = userId.ToString(),
                    name = userName,
                    role = "admin",
                    email = "admin",
                    iat = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
                    exp = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds().ToString(),
                    password = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser))
                };

                var jsonData = new { user = userData, token = token };
                string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonData, Newtonsoft.Json.Formatting.Indented);

                // WriteAllText replaces any existing config completely. A failure is only logged,
                // so callers cannot tell whether the save worked.
                File.WriteAllText(_configFilePath, jsonString);
                _logger.LogMessage("✅ Bilgiler başarıyla kaydedildi!");
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Yapılandırma kaydedilirken hata oluştu: {ex.Message}");
            }
        }

        public void SaveRestaurantInfo(string restaurantName, string user_id = null)
        {
            try
            {
                // A null user_id is still written, as a JSON null.
                var infoObj = new { restaurantName = restaurantName, user_id = user_id };
                string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(infoObj, Newtonsoft.Json.Formatting.Indented);
                string filePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "restaurantInfo.json");
                File.WriteAllText(filePath, jsonString);
                _logger.LogMessage("✅ restaurantInfo.json kaydedildi!");
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Restaurant bilgisi kaydedilirken hata oluştu: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns Newtonsoft's untyped parse tree, accessed dynamically. Returns null when the
        /// file is missing, cannot be read or parsed, or contains only a JSON null.
        /// </summary>
        public dynamic LoadUserConfig()
        {
            try
            {
                if (File.Exists(_configFilePath))
                {
                    string jsonString = File.ReadAllText(_configFilePath);
                    return Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString);
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Kaydedilmiş ayarlar yüklenirken hata oluştu: {ex.Message}");
            }
            return null;
        }

        public string ReadToken()
        {
            try
            {
                if (File.Exists(_configFilePath))
                {
                    string jsonString = File.ReadAllText(_configFilePath);
                    // Whitespace-only content is handled here because deserializing it yields
                    // null, which would otherwise be reported as a missing token.
                    if (!string.IsNullOrWhiteSpace(jsonString))
                    {
                        dynamic jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonString);
                        // A missing token property reads as null through dynamic access, so that
                        // case falls through to the log line below rather than throwing.
                        if (jsonData != null && jsonData.token != null)
                        {
                            return jsonData.token.ToString();
                        }
                        _logger.LogMessage("❌ userConfig.json mevcut ama token alanı yok!");
                    }
                    else
                    {
                        _logger.LogMessage("❌ userConfig.json dosyası boş!");
                    }
                }
                else
                {
                    _logger.LogMessage("❌ userConfig.json dosyası bulunamadı!");
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Token okuma hatası: {ex.Message}");
            }
            return null;
        }

        /// <summary>
        /// Each file is checked and deleted separately. A missing file is only logged, but an
        /// exception while deleting the config skips the VegaToken step.
        /// </summary>
        public void DeleteConfig()
        {
            try
            {
                if (File.Exists(_configFilePath))
                {
                    File.Delete(_configFilePath);
                    _logger.LogMessage("✅ JSON dosyası silindi.");
                }
                else
                {
                    _logger.LogMessage("❌ JSON dosyası bulunamadı.");
                }

                string tokenFile = Path.Combine(System.Windows.Forms.Application.StartupPath, "VegaToken");
                if (File.Exists(tokenFile))
                {
                    File.Delete(tokenFile);
                    _logger.LogMessage("✅ VegaToken dosyası silindi.");
                }
                else
                {
                    _logger.LogMessage("❌ VegaToken dosyası bulunamadı.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Dosya silinirken hata oluştu: {ex.Message}");
            }
        }
    }
}
