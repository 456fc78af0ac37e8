using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Lantano.Server;
using MauiHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace Lantano.Tests;

/// <summary>
/// The server stand-in on a free loopback port with a fresh database, and a phone booted with an
/// app against it. Every test of the apps runs in the one collection "apps", so only one app runs
/// at a time (Application.Current is one per process).
/// </summary>
public sealed class ServerFixture : IDisposable
{
    public ServerFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}";
        Current = this;
        App = ServerHost.Start(Url, DataDir = NewFolder("server"));
    }

    public static ServerFixture? Current { get; private set; }

    public string Url { get; }
    public WebApplication App { get; private set; }
    public string DataDir { get; private set; }
    public string Lorbelia => Url + "/lorbelia";
    public string Pelrevo => Url + "/pelrevo";

    /// <summary>Starts the server again on a fresh database.</summary>
    public void Restart()
    {
        App.StopAsync().GetAwaiter().GetResult();
        App = ServerHost.Start(Url, DataDir = NewFolder("server"));
    }

    /// <summary>The first column of each row of <paramref name="sql"/>, read from the server's database.</summary>
    public List<string?> Sql(string sql)
    {
        using var db = new SqliteConnection($"Data Source={Path.Combine(DataDir, "lantano.db")};Pooling=False");
        db.Open();
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        using var reader = cmd.ExecuteReader();
        var rows = new List<string?>();
        while (reader.Read())
            rows.Add(reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture));
        return rows;
    }

    /// <summary>How many requests for <paramref name="member"/> the server took while <paramref name="action"/> ran.</summary>
    public int Calls(string member, Action action)
    {
        var requests = new Requests("/" + member);
        using (App.Services.GetRequiredService<DiagnosticListener>().Subscribe(requests))
            action();
        return requests.Count;
    }

    sealed class Requests(string path) : IObserver<KeyValuePair<string, object?>>
    {
        public int Count;
        public void OnNext(KeyValuePair<string, object?> e)
        {
            if (e.Key == "Microsoft.AspNetCore.Hosting.HttpRequestIn.Start" && e.Value is HttpContext http && http.Request.Path.Value!.EndsWith(path))
                Interlocked.Increment(ref Count);
        }
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    public static string NewFolder(string name) =>
        Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lantano-tests", name + "-" + Guid.NewGuid().ToString("N"))).FullName;

    public void Dispose() => App.StopAsync().GetAwaiter().GetResult();
}

[CollectionDefinition("apps")]
public class AppsCollection : ICollectionFixture<ServerFixture> { }

public static class Phones
{
    static readonly Dictionary<(string App, string User), string> loggedInDataDirs = [];

    /// <summary>A phone set up with the server stand-in's address, so no call leaves the machine.</summary>
    public static Phone Boot(AppProfile profile, string? dataDir = null, DeviceOptions? options = null)
    {
        options ??= new DeviceOptions();
        options.ServiceSite ??= ServerFixture.Current?.Url + (profile == AppProfile.Pelrevo ? "/pelrevo" : "/lorbelia");
        return DeviceHost.Boot(profile, dataDir ?? ServerFixture.NewFolder(profile.Name.ToLowerInvariant()), options);
    }

    /// <summary>
    /// A phone on a copy of the data folder where <paramref name="user"/> (whose password is the
    /// login) logged in once in this test run, so it starts where a stored user starts, without the
    /// login's round trips.
    /// </summary>
    public static Phone LoggedIn(AppProfile profile, string user, DeviceOptions? options = null)
    {
        lock (loggedInDataDirs)
        {
            if (!loggedInDataDirs.TryGetValue((profile.Name, user), out var loggedIn))
            {
                loggedIn = ServerFixture.NewFolder(profile.Name.ToLowerInvariant());
                using (var phone = Boot(profile, loggedIn))
                {
                    phone.LogIn(ServerFixture.Current!.Url + (profile == AppProfile.Pelrevo ? "/pelrevo" : "/lorbelia"), user, user);
                    while (phone.PendingDialog is not null)
                        phone.Answer("ok");
                }
                loggedInDataDirs[(profile.Name, user)] = loggedIn;
            }
            var copy = ServerFixture.NewFolder(profile.Name.ToLowerInvariant());
            foreach (var file in Directory.GetFiles(loggedIn, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(loggedIn, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                File.Copy(file, target);
            }
            return Boot(profile, copy, options);
        }
    }

    /// <summary>Types site, login and password on the login page and taps its Login button.</summary>
    public static void LogIn(this Phone phone, string site, string login, string password)
    {
        phone.Render();
        var entries = phone.Items.Where(i => i.Kind == ItemKind.Entry).ToList();
        phone.Type(entries[0], site);
        phone.Type(entries[1], login);
        phone.Type(entries[2], password);
        phone.Tap(phone.Items.First(i => i.Kind == ItemKind.Button && i.Text == "button Login"));
    }

    /// <summary>The text of the dialog waiting for an answer.</summary>
    public static string DialogText(this Phone phone) => phone.PendingDialog is { } d ? $"{d.Title}: {d.Message}" : "";

    public static string Screen(this Phone phone) => phone.Render();
}
