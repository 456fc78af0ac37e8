// Stand-in for the ERP back end that cannot be had. It serves the REST interfaces of the LORBELIA
// app under /lorbelia and of the PELREVO app under /pelrevo, as PROTOCOL.md describes, from a
// SQLite database made fresh at each start from schema.sql and seed.sql.
using System.Diagnostics;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Data.Sqlite;

namespace Lantano.Server;

public static class ServerHost
{
    /// <summary>Property names as declared (PascalCase), read case-insensitively.</summary>
    public static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true };

    /// <summary>
    /// Makes a fresh database in dataDir (a new temp folder when null), starts the server on url
    /// and returns the running app; stop it with StopAsync. args are passed on as configuration
    /// (e.g. --BaseAuthUser, --BaseAuthPass).
    /// </summary>
    public static WebApplication Start(string url, string? dataDir = null, string[]? args = null)
    {
        var builder = WebApplication.CreateBuilder(args ?? []);
        builder.WebHost.UseUrls(url);
        var app = builder.Build();

        dataDir ??= Path.Combine(Path.GetTempPath(), "lantano-server-" + Guid.NewGuid().ToString("N"));
        string connectionString = CreateDatabase(dataDir);

        AddAreas("Lorbelia", Lorbelia.Handlers);
        AddAreas("Pelrevo", Pelrevo.Handlers);
        Map(app, "lorbelia", Lorbelia.Handlers, Lorbelia.Authenticate, connectionString);
        Map(app, "pelrevo", Pelrevo.Handlers, Pelrevo.Authenticate, connectionString);

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static void Main(string[] args)
    {
        var config = new ConfigurationBuilder().AddCommandLine(args).Build();
        var app = Start(config["urls"] ?? "http://127.0.0.1:5080", config["data"], args);
        app.WaitForShutdown();
    }

    static string CreateDatabase(string dataDir)
    {
        Directory.CreateDirectory(dataDir);
        string file = Path.Combine(dataDir, "lantano.db");
        File.Delete(file);
        string connectionString = new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString();

        string sqlDir = Path.GetDirectoryName(typeof(ServerHost).Assembly.Location)!;
        using var db = new SqliteConnection(connectionString);
        db.Open();
        // The tables and rows of each app area follow in sql/*.sql, in name order.
        var files = new[] { "schema.sql", "seed.sql" }.Select(name => Path.Combine(sqlDir, name))
            .Concat(Directory.GetFiles(Path.Combine(sqlDir, "sql"), "*.sql").Order(StringComparer.Ordinal));
        foreach (string name in files)
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = File.ReadAllText(name);
            cmd.ExecuteNonQuery();
        }
        return connectionString;
    }

    /// <summary>
    /// The handlers of an app's areas live in classes named after the app (LorbeliaContacts ...),
    /// each with a static Register(handlers) that sets its members.
    /// </summary>
    static void AddAreas(string app, Dictionary<string, Func<Ctx, Task<object?>>> handlers)
    {
        foreach (var type in typeof(ServerHost).Assembly.GetTypes().Where(t => t.Name.StartsWith(app, StringComparison.Ordinal) && t.Name != app))
            type.GetMethod("Register")?.Invoke(null, [handlers]);
    }

    /// <summary>POST /{prefix}/{member}: runs the member's handler and writes its result.</summary>
    static void Map(WebApplication app, string prefix, Dictionary<string, Func<Ctx, Task<object?>>> handlers,
        Func<Ctx, Task> authenticate, string connectionString)
    {
        app.MapPost("/" + prefix + "/{member}", async (HttpContext http, string member) =>
        {
            try
            {
                if (!handlers.TryGetValue(member, out var handler))
                {
                    await Problem(http, 404, $"Unknown member {member}");
                    return;
                }

                await using var db = new SqliteConnection(connectionString);
                await db.OpenAsync();
                var ctx = new Ctx(http, member, await ReadBody(http.Request), db, app.Configuration);
                await authenticate(ctx);

                object? result = await handler(ctx);
                if (result != Ctx.NoBody)
                    await http.Response.WriteAsJsonAsync(result, result?.GetType() ?? typeof(object), Json);
            }
            catch (DomainException ex) { await Problem(http, 400, ex.Message); }
            catch (AuthException ex) { await Problem(http, 401, ex.Message); }
            catch (Exception ex) { await Problem(http, 500, ex.Message); }
        });
    }

    static async Task<JsonElement> ReadBody(HttpRequest request)
    {
        string text = await new StreamReader(request.Body).ReadToEndAsync();
        using var doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text);
        return doc.RootElement.Clone();
    }

    static Task Problem(HttpContext http, int status, string detail)
    {
        string section = status switch { 400 => "15.5.1", 401 => "15.5.2", 404 => "15.5.5", _ => "15.6.1" };
        http.Response.StatusCode = status;
        var problem = new Dictionary<string, object?>
        {
            ["type"] = "https://tools.ietf.org/html/rfc9110#section-" + section,
            ["title"] = ReasonPhrases.GetReasonPhrase(status),
            ["status"] = status,
            ["detail"] = detail,
            ["traceId"] = Activity.Current?.Id ?? http.TraceIdentifier,
        };
        return http.Response.WriteAsJsonAsync(problem, Json, "application/problem+json");
    }
}

/// <summary>A handler's refusal; answered with 400 and the message as detail.</summary>
public class DomainException(string message) : Exception(message);

/// <summary>Missing or wrong credentials; answered with 401.</summary>
public class AuthException(string message) : Exception(message);
