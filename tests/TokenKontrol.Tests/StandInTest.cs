using System;
using System.IO;
using DevExpress.XtraEditors;
using TokenKontrol;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TokenKontrol.Tests
{
    /// <summary>
    /// Lays the point-of-sale files that point at the stand-ins started by run.sh, and removes
    /// what the program writes beside the executable.
    /// </summary>
    public abstract class StandInTest : IDisposable
    {
        protected const string ConnectionFile = @"C:\Program Files (x86)\Vega\Sefim\connectionstring.txt";
        /// <summary>
        /// A separate log box, so messages from Config go here and not into the form's log.
        /// </summary>
        protected readonly MemoEdit Log = new MemoEdit();
        protected readonly Logger Logger;
        protected readonly ConfigManager Config;

        protected StandInTest()
        {
            File.WriteAllText(ConnectionFile, "Data Source=127.0.0.1,14330;User ID=sa;Password=sa");
            File.WriteAllText(@"C:\Program Files (x86)\Vega\Sefim\sefimWebApp\appsettings.json",
                "{\"Kestrel\":{\"Endpoints\":{\"Http\":{\"Url\":\"http://127.0.0.1:15080\"}}}}");
            Logger = new Logger(Log);
            Config = new ConfigManager(Logger);
        }

        /// <summary>
        /// Files are looked for in the folder of the config file, where the program also writes its
        /// token and menu files.
        /// </summary>
        protected string Beside(string name) => Path.Combine(Path.GetDirectoryName(Config.ConfigFilePath), name);

        public void Dispose()
        {
            foreach (var name in new[] { "userConfig.json", "VegaToken", "restaurantInfo.json", "ProductGroups.json", "Products.json", "Choice1.json" })
                File.Delete(Beside(name));
        }
    }
}
