// Stand-in for the service's device API, for running and testing the clients on this machine.
// It answers the paths that the clients call against the users file it is given (--users), and
// keeps the tokens it issues in memory: a token is issued at sign-in and a new one at refresh.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var users = JsonNode.Parse(File.ReadAllText(app.Configuration["users"] ?? "users.json"))!.AsArray();
var tokens = new ConcurrentDictionary<string, JsonNode>();

string Issue(JsonNode user)
{
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    tokens[token] = user;
    return token;
}

// The device API answers only requests that carry a device key; the rescue is read without one.
app.Use(async (context, next) =>
{
    var path = context.Request.Path;
    if (path.StartsWithSegments("/api/device") && !path.StartsWithSegments("/api/device/rescue") &&
        string.IsNullOrEmpty(context.Request.Headers["device-key"]))
    {
        context.Response.StatusCode = StatusCodes.Status403Forbidden;
        return;
    }
    await next();
});

// The rescue names this server itself as API domain, secret host and website.
app.MapGet("/api/device/rescue/", (HttpRequest request) =>
{
    var self = $"{request.Scheme}://{request.Host}/";
    return new { secret = self, website = self, domains = new[] { new { url = self, date_start = 0, is_blocked = false } } };
});

app.MapPost("/api/device/auth/", (JsonObject body) =>
{
    var user = users.FirstOrDefault(u => u!["email"]?.GetValue<string>() == body["email"]?.GetValue<string>() &&
                                         u!["password"]?.GetValue<string>() == body["password"]?.GetValue<string>());
    return user is null ? Results.BadRequest() : Results.Ok(new { token = Issue(user) });
});

app.MapPost("/api/device/refresh/", (JsonObject body) =>
    tokens.TryGetValue(body["token"]?.GetValue<string>() ?? "", out var user) ? Results.Ok(new { token = Issue(user) }) : Results.BadRequest());

// The user info is the file's user, less the password, for a "JWT <token>" it has issued.
app.MapGet("/api/device/userinfo/", (HttpRequest request) =>
{
    var authorization = request.Headers.Authorization.ToString();
    if (!authorization.StartsWith("JWT ") || !tokens.TryGetValue(authorization["JWT ".Length..], out var user))
    {
        return Results.Unauthorized();
    }
    var info = user.DeepClone().AsObject();
    info.Remove("password");
    return Results.Text(info.ToJsonString(), "application/json");
});

app.Run();
