using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TokenKontrol.Tests
{
    public class Form1Tests : StandInTest
    {
        /// <summary>
        /// Single throws when no control or more than one has the name, so a renamed control fails
        /// the test at once; the search also covers nested containers.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// Showing the form raises Load, so Form1_Load has filled the list and restored settings
        /// before a test reads them.
        /// </summary>
        private static Form1 Open()
        {
            var form = new Form1();
            form.Show();
            return form;
        }

        private static void ClickAndWait(Form form, string button, string logText)
        {
            Find<Button>(form, button).PerformClick();
            var log = Find<TextBox>(form, "memoEditLog");
            // Awaited continuations are posted back to the UI thread and run only during DoEvents;
            // the loop polls every 20 ms for up to 20 seconds, and the Assert after it reports the
            // text still missing at the deadline.
            for (var deadline = DateTime.Now.AddSeconds(20); !log.Text.Contains(logText) && DateTime.Now < deadline; Thread.Sleep(20))
                Application.DoEvents();
            Assert.Contains(logText, log.Text);
        }

        [Fact]
        public void OpensWithItsLogAndListsTheSeededUsers()
        {
            using (var form = Open())
            {
                var log = Find<TextBox>(form, "memoEditLog").Text;
                Assert.Contains("Program başlatıldı.", log);
                // Two seeded users, admin then kasiyer, in that order, as the next assertion
                // checks.
                Assert.Contains("2 kullanıcı yüklendi.", log);
                var users = Find<ComboBox>(form, "comboBoxUsers");
                Assert.Equal(new[] { "admin", "kasiyer" }, users.Items.Cast<object>().Select(users.GetItemText));
            }
        }

        [Fact]
        public void OpensAndLogsWhenThePointOfSaleDatabaseIsMissing()
        {
            // The connection file is removed before opening; the base constructor writes it again
            // for the next test.
            File.Delete(ConnectionFile);
            using (var form = Open())
            {
                Assert.Contains("Bağlantı bilgi dosyası bulunamadı!", Find<TextBox>(form, "memoEditLog").Text);
                Assert.Empty(Find<ComboBox>(form, "comboBoxUsers").Items);
            }
        }

        [Fact]
        public void TokenCheckLogsTheRestaurantOrTheRefusal()
        {
            using (var form = Open())
            {
                Find<TextBox>(form, "textBoxToken").Text = "yok";
                ClickAndWait(form, "buttonCheckToken", "Geçersiz token!");
                // A refused token must leave no restaurant file behind.
                Assert.False(File.Exists(Beside("restaurantInfo.json")));

                Find<TextBox>(form, "textBoxToken").Text = "TK-DEMO-2026";
                ClickAndWait(form, "buttonCheckToken", "restaurantInfo.json kaydedildi!");
                Assert.Contains("Restoran: Lezzet Sofrası", Find<TextBox>(form, "memoEditLog").Text);
                // The user id from the token service is written as a JSON string.
                Assert.Contains("\"user_id\": \"42\"", File.ReadAllText(Beside("restaurantInfo.json")));
            }
        }

        [Fact]
        public void SaveWritesTheUserOnlyWithTheRightPassword()
        {
            using (var form = Open())
            {
                // Index 1 is kasiyer; admin123 is admin's password, so saving it for kasiyer must
                // be refused and write nothing.
                Find<ComboBox>(form, "comboBoxUsers").SelectedIndex = 1;
                Find<TextBox>(form, "textBoxToken").Text = "TK-DEMO-2026";
                Find<TextBox>(form, "textBoxPassword").Text = "admin123";
                ClickAndWait(form, "buttonSave", "Şifre hatalı!");
                Assert.False(Config.ConfigExists());

                Find<TextBox>(form, "textBoxPassword").Text = "kasa42";
                ClickAndWait(form, "buttonSave", "Bilgiler başarıyla kaydedildi!");
                dynamic saved = Config.LoadUserConfig();
                Assert.Equal("2", (string)saved.user.sub);
                Assert.Equal("TK-DEMO-2026", (string)saved.token);
                // The saved entry carries an expiry later than its issue time.
                Assert.True((long)saved.user.exp > (long)saved.user.iat);
                // The plain password must not appear in the saved file.
                Assert.DoesNotContain("kasa42", File.ReadAllText(Config.ConfigFilePath));
            }
        }

        [Fact]
        public void SavedSettingsComeBackAtStart()
        {
            // Settings are saved before the form opens, so Form1_Load is what brings them back.
            Config.SaveUserConfig(2, "kasiyer", "kasa42", "TK-DEMO-2026");
            using (var form = Open())
            {
                Assert.Equal("TK-DEMO-2026", Find<TextBox>(form, "textBoxToken").Text);
                Assert.Equal("kasiyer", Find<ComboBox>(form, "comboBoxUsers").Text);
            }
        }

        [Fact]
        public void DeleteRemovesTheSettingsAndVegaToken()
        {
            Config.SaveUserConfig(1, "admin", "admin123", "TK-DEMO-2026");
            // An old token file is laid beside the executable so the test can see Delete remove
            // it.
            File.WriteAllText(Beside("VegaToken"), "eski");
            using (var form = Open())
            {
                ClickAndWait(form, "buttonDelete", "VegaToken dosyası silindi.");
                Assert.False(File.Exists(Config.ConfigFilePath));
                Assert.False(File.Exists(Beside("VegaToken")));
            }
        }

        [Fact]
        public void DownloadLogsInWithTheSavedUserAndWritesTheMenu()
        {
            Config.SaveUserConfig(1, "admin", "admin123", "TK-DEMO-2026");
            using (var form = Open())
            {
                ClickAndWait(form, "buttonDownload", "Choice1.json kaydedildi.");
                // The login address comes from the Kestrel URL the base class writes into
                // appsettings.json.
                Assert.Contains("http://127.0.0.1:15080/api/User/login", Find<TextBox>(form, "memoEditLog").Text);
                Assert.Equal(64, File.ReadAllText(Beside("VegaToken")).Length);
                Assert.Contains("İçecekler", File.ReadAllText(Beside("ProductGroups.json")));
                Assert.Contains("Adana Kebap", File.ReadAllText(Beside("Products.json")));
                Assert.Contains("Büyük Boy", File.ReadAllText(Beside("Choice1.json")));
            }
        }

        [Fact]
        public void DownloadWithAWrongSavedPasswordLogsTheRefusal()
        {
            // The saved password is kasiyer's, not admin's, so the web login answers 401 and no
            // token or menu file is written.
            Config.SaveUserConfig(1, "admin", "kasa42", "TK-DEMO-2026");
            using (var form = Open())
            {
                ClickAndWait(form, "buttonDownload", "HTTP Hata: 401");
                Assert.False(File.Exists(Beside("VegaToken")));
                Assert.False(File.Exists(Beside("Products.json")));
            }
        }
    }
}
