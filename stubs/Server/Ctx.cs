// Stand-in for the ERP back end that cannot be had: what a handler gets for one call (the JSON
// body, the caller, the database) and small helpers to read arguments and run SQL.
using System.Text;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace Lantano.Server;

public sealed class Ctx(HttpContext http, string member, JsonElement body, SqliteConnection db, IConfiguration config)
{
    /// <summary>Returned by handlers of Task members: status 200 with an empty body.</summary>
    public static readonly object NoBody = new();

    public HttpContext Http => http;
    public string Member => member;
    public JsonElement Body => body;
    public SqliteConnection Db => db;
    public IConfiguration Config => config;

    /// <summary>Set by the app's Authenticate; null when no user is logged in.</summary>
    public string? UserId { get; set; }
    public string? UserLogin { get; set; }

    public string? Header(string name) => http.Request.Headers[name].FirstOrDefault();

    /// <summary>The body property of that name (any case), or default when missing.</summary>
    public T? Arg<T>(string name)
    {
        foreach (var p in body.EnumerateObject())
            if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                return p.Value.Deserialize<T>(ServerHost.Json);
        return default;
    }

    public string? Str(string name) => Arg<string>(name);

    public string RequireUser() => UserId ?? throw new AuthException("No user is logged in.");

    /// <summary>The pair of the Basic Authorization header, or empty strings.</summary>
    public (string User, string Pass) BasicAuth()
    {
        string? value = Header("Authorization");
        if (value == null || !value.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return ("", "");
        try
        {
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(value[6..].Trim()));
            int colon = pair.IndexOf(':');
            return colon < 0 ? (pair, "") : (pair[..colon], pair[(colon + 1)..]);
        }
        catch (FormatException) { return ("", ""); }
    }

    public async Task<List<Dictionary<string, object?>>> Rows(string sql, params (string Name, object? Value)[] args)
    {
        await using var cmd = Command(sql, args);
        await using var reader = await cmd.ExecuteReaderAsync();
        var rows = new List<Dictionary<string, object?>>();
        while (await reader.ReadAsync())
        {
            var row = new Dictionary<string, object?>();
            for (int i = 0; i < reader.FieldCount; i++)
                row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rows.Add(row);
        }
        return rows;
    }

    public async Task<Dictionary<string, object?>?> Row(string sql, params (string Name, object? Value)[] args) =>
        (await Rows(sql, args)).FirstOrDefault();

    public async Task<object?> Scalar(string sql, params (string Name, object? Value)[] args)
    {
        await using var cmd = Command(sql, args);
        object? value = await cmd.ExecuteScalarAsync();
        return value is DBNull ? null : value;
    }

    public async Task<int> Exec(string sql, params (string Name, object? Value)[] args)
    {
        await using var cmd = Command(sql, args);
        return await cmd.ExecuteNonQueryAsync();
    }

    SqliteCommand Command(string sql, (string Name, object? Value)[] args)
    {
        var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        foreach (var (name, value) in args)
            cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
        return cmd;
    }

    /// <summary>Now, as stored in the database (ISO 8601, local time).</summary>
    public static string Now() => DateTime.Now.ToString("s");
}
