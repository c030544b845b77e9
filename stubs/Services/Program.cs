// Starts the stand-ins: the SQL Server stand-in (TDS) on the first port, and on the second the
// stand-ins for Sefim's web app and the token service, over one SQLite database seeded from seed.sql.
using Microsoft.Data.Sqlite;

const string db = "Data Source=sefim;Mode=Memory;Cache=Shared";
using var keepAlive = new SqliteConnection(db);
keepAlive.Open();
var seed = keepAlive.CreateCommand();
seed.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.sql"));
seed.ExecuteNonQuery();

_ = new SqlServer(db).RunAsync(int.Parse(args[0]));
var app = WebApplication.Create();
WebApp.Map(app, db);
TokenService.Map(app, Path.Combine(AppContext.BaseDirectory, "tokens.json"));
app.Run($"http://127.0.0.1:{args[1]}");
