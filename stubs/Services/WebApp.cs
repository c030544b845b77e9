// Stand-in for Sefim's web app (Kestrel): POST /api/User/login checks the user against [User]
// and issues a random token; the three GET /api/Product/... calls answer a table's rows as JSON
// to a bearer of an issued token.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;

static class WebApp
{
    record Login(string? Name, string? Password);

    static readonly ConcurrentDictionary<string, bool> Issued = new();

    public static void Map(WebApplication app, string db)
    {
        app.MapPost("/api/User/login", (Login login) =>
        {
            using var connection = new SqliteConnection(db);
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = "SELECT COUNT(1) FROM [User] WHERE UserName = @UserName AND Password = @Password";
            command.Parameters.AddWithValue("@UserName", (object?)login.Name ?? DBNull.Value);
            command.Parameters.AddWithValue("@Password", (object?)login.Password ?? DBNull.Value);
            if ((long)command.ExecuteScalar()! == 0)
                return Results.Json(new { message = "Kullanıcı adı veya şifre hatalı." }, statusCode: 401);
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            Issued[token] = true;
            return Results.Json(new { token });
        });

        foreach (var (path, table) in new[] { ("GetAllProductGroup", "ProductGroup"), ("GetAllProduct", "Product"), ("GetAllChoice1", "Choice1") })
        {
            app.MapGet("/api/Product/" + path, (HttpRequest request) =>
            {
                var authorization = request.Headers.Authorization.ToString();
                if (!authorization.StartsWith("Bearer ") || !Issued.ContainsKey(authorization[7..]))
                    return Results.Json(new { message = "Yetkisiz erişim." }, statusCode: 401);
                using var connection = new SqliteConnection(db);
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = $"SELECT * FROM [{table}]";
                using var reader = command.ExecuteReader();
                var rows = new List<Dictionary<string, object>>();
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue));
                return Results.Json(rows);
            });
        }
    }
}
