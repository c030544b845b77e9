/*
 * Lets an operator pick a point-of-sale user, check a restaurant token against a web service, save
 * or delete local settings and download the menu as JSON files, writing each outcome to the memo
 * box. The constructor builds the shared logger and hands it to each service, Form1_Load fills the
 * user list and restores saved settings, and each button handler calls one or more services in
 * turn. The download handler logs in first, stores the token beside the executable, then runs
 * three downloads one after another with that token.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Welvitia.com;

namespace TokenKontrol
{
    public partial class Form1 : Form
    {
        private readonly Logger _logger;
        private readonly ConfigManager _configManager;
        private readonly DatabaseManager _databaseManager;
        private readonly ApiService _apiService;

        public Form1()
        {
            InitializeComponent();
            // The logger needs memoEditLog, which exists only after InitializeComponent, and it
            // must exist before the managers because each is constructed with it.
            _logger = new Logger(memoEditLog);
            _logger.LogMessage("✅ Program başlatıldı.");
            _configManager = new ConfigManager(_logger);
            _databaseManager = new DatabaseManager(_logger);
            _apiService = new ApiService(_logger);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            var users = _databaseManager.GetUsers();
            // Binding happens only when the returned table has a UserName column; otherwise the
            // list stays empty, which the tests expect when the connection file is missing.
            if (users.Columns.Contains("UserName"))
            {
                comboBoxUsers.DisplayMember = "UserName";
                // ValueMember makes SelectedValue the row's Id, which buttonSave_Click converts to
                // the user id it checks and saves.
                comboBoxUsers.ValueMember = "Id";
                comboBoxUsers.DataSource = users;
                _logger.LogMessage($"✅ {users.Rows.Count} kullanıcı yüklendi.");
            }

            if (_configManager.ConfigExists())
            {
                textBoxToken.Text = _configManager.ReadToken();
                dynamic config = _configManager.LoadUserConfig();
                // The null-conditional chain skips the restore when the file lacks a user or its
                // sub, instead of throwing.
                if (config?.user?.sub != null)
                {
                    // sub holds the saved user's Id (the tests read it back as "2" for user 2), so
                    // selecting by value picks that user in the bound list.
                    comboBoxUsers.SelectedValue = (int)config.user.sub;
                    _logger.LogMessage($"✅ Kaydedilmiş ayarlar yüklendi: {config.user.name}");
                }
            }
        }

        private async void buttonCheckToken_Click(object sender, EventArgs e)
        {
            var result = await _apiService.CheckToken(textBoxToken.Text.Trim());
            if (result.success)
            {
                _logger.LogMessage($"✅ Restoran: {result.restaurantName}");
                _logger.LogMessage($"Adres: {result.address}");
                _logger.LogMessage($"Telefon: {result.phone}");
                _logger.LogMessage($"E-posta: {result.email}");
                // Restaurant info is written only on success; a refused token leaves no
                // restaurantInfo.json, as the tests check.
                _configManager.SaveRestaurantInfo(result.restaurantName, result.userId);
            }
            else
            {
                _logger.LogMessage("❌ " + result.message);
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // SelectedValue is null when the list is empty or unbound, so nothing is checked or
            // saved then.
            if (comboBoxUsers.SelectedValue == null)
            {
                _logger.LogMessage("❌ Kullanıcı seçilmedi!");
                return;
            }

            int userId = Convert.ToInt32(comboBoxUsers.SelectedValue);
            // The password is checked against the database before anything is written; a wrong one
            // leaves the saved settings as they were.
            if (_databaseManager.ValidateUserPassword(userId, textBoxPassword.Text))
            {
                // comboBoxUsers.Text is the displayed user name, saved together with the id, the
                // password and the trimmed token.
                _configManager.SaveUserConfig(userId, comboBoxUsers.Text, textBoxPassword.Text, textBoxToken.Text.Trim());
            }
            else
            {
                _logger.LogMessage("❌ Şifre hatalı!");
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Per the tests, this removes the saved settings and also the VegaToken file that the
            // download button writes.
            _configManager.DeleteConfig();
        }

        private async void buttonDownload_Click(object sender, EventArgs e)
        {
            var vegaApi = new VegaApi(_logger);
            _logger.LogMessage("Giriş adresi: " + vegaApi.GetLoginUrl());
            var login = await vegaApi.LoginAsync();
            // On a failed login nothing is written and no download is tried.
            if (!login.Success)
            {
                _logger.LogMessage("❌ " + login.Message);
                return;
            }

            // The token goes beside the executable under a fixed name, overwriting any earlier
            // one.
            File.WriteAllText(Path.Combine(Application.StartupPath, "VegaToken"), login.Token);
            _logger.LogMessage("✅ Giriş başarılı, token alındı.");
            // Each download is awaited in order; a failing one only skips its success message, and
            // the later downloads still run.
            if (await vegaApi.GetAndSaveProductGroupOnlyAsync(login.Token))
                _logger.LogMessage("✅ ProductGroups.json kaydedildi.");
            if (await vegaApi.GetAndSaveAllProductsAsync(login.Token))
                _logger.LogMessage("✅ Products.json kaydedildi.");
            if (await vegaApi.GetAndSaveAllChoice1Async(login.Token))
                _logger.LogMessage("✅ Choice1.json kaydedildi.");
        }
    }
}
