// Stand-in for the token service (check_token.php): a token listed in tokens.json answers
// success with its restaurant; any other token answers failure with a message.
using System.Text.Json;
using System.Text.Json.Nodes;

static class TokenService
{
    record Check(string? Token);

    public static void Map(WebApplication app, string dataFile)
    {
        var known = JsonSerializer.Deserialize<Dictionary<string, JsonObject>>(File.ReadAllText(dataFile))!;
        app.MapPost("/api/check_token.php", (Check check) =>
        {
            if (check.Token == null || !known.TryGetValue(check.Token, out var restaurant))
                return Results.Json(new { success = false, message = "Geçersiz token!" });
            var answer = (JsonObject)restaurant.DeepClone();
            answer["success"] = true;
            return Results.Json(answer);
        });
    }
}
