/*
 * Reads a SQL Server connection string from a fixed text file when the object is created. It then
 * uses that string to list users and to check a user's password against the [User] table. Errors
 * are logged through the Logger instead of being thrown, so callers get an empty table or false.
 * Each query opens its own connection and relies on ReadConnectionString having set the field
 * first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace TokenKontrol
{
    public class DatabaseManager
    {
        private readonly Logger _logger;
        /// <summary>
        /// Set to null when reading the file or the test open fails. If the file is missing, the
        /// field keeps its previous value, which is null on the first load.
        /// </summary>
        private string _connectionString;

        public DatabaseManager(Logger logger)
        {
            _logger = logger;
            ReadConnectionString();
        }

        public string ConnectionString => _connectionString;

        public void ReadConnectionString()
        {
            try
            {
                string filePath = @"C:\Program Files (x86)\Vega\Sefim\connectionstring.txt";
                if (File.Exists(filePath))
                {
                    // The whole file text becomes the connection string, with no trimming.
                    _connectionString = File.ReadAllText(filePath);
                    // Test connection
                    using (SqlConnection conn = new SqlConnection(_connectionString)) { conn.Open(); }
                }
                else
                {
                    _logger.LogMessage("❌ Bağlantı bilgi dosyası bulunamadı!");
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Bağlantı bilgileri okunurken hata oluştu: {ex.Message}");
                _connectionString = null;
            }
        }

        public DataTable GetUsers()
        {
            DataTable dt = new DataTable();
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    conn.Open();
                    string query = "SELECT Id, UserName FROM [User]";
                    SqlCommand cmd = new SqlCommand(query, conn);
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    adapter.Fill(dt);
                    // An empty result is only logged, and the empty table is still returned.
                    if (dt.Rows.Count == 0)
                    {
                        _logger.LogMessage("⚠️ Kullanıcılar bulunamadı!");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Kullanıcılar yüklenirken hata oluştu: {ex.Message}");
            }
            // This is returned after an error too, so callers cannot tell a failure from having no
            // users.
            return dt;
        }

        public bool ValidateUserPassword(int userId, string password)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    conn.Open();
                    string query = "SELECT COUNT(1) FROM [User] WHERE Id = @Id AND Password = @Password";
                    SqlCommand cmd = new SqlCommand(query, conn);
                    cmd.Parameters.AddWithValue("@Id", userId);
                    cmd.Parameters.AddWithValue("@Password", password);
                    // COUNT returns an int, so the cast holds. One matching row gives 1, which
                    // yields true.
                    int count = (int)cmd.ExecuteScalar();
                    return count > 0;
                }
            }
            catch (Exception ex)
            {
                _logger.LogMessage($"❌ Kullanıcı doğrulama hatası: {ex.Message}");
                // Any error, including a null connection string, gives the same false as a wrong
                // password.
                return false;
            }
        }
    }
}
