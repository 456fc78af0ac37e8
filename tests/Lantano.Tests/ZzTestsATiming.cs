using System.Diagnostics;
using Lantano.LORBELIA.MAUI;
using MauiHost;
namespace Lantano.Tests;
[Collection("apps")]
public class ZzTestsATiming(ServerFixture server)
{
    [Fact]
    public void Timing()
    {
        var log = new List<string>();
        var sw = Stopwatch.StartNew();
        void Mark(string s) { log.Add($"{sw.ElapsedMilliseconds,6} {s}"); sw.Restart(); }
        server.Restart(); Mark("restart");
        using var phone = Phones.Boot(AppProfile.Lorbelia); Mark("boot");
        phone.LogIn(server.Lorbelia, "admin", "admin"); Mark("login");
        while (phone.PendingDialog is not null) phone.Answer("ok"); Mark("answers");
        phone.Screen(); phone.Tap("Claim Search"); Mark("claim search");
        phone.Tap("Search"); Mark("search");
        phone.Tap("CL-2024-0001"); Mark("claim");
        phone.Tap("add.png"); Mark("add");
        phone.Tap("New Document"); Mark("new doc");
        var path = Path.Combine(ServerFixture.NewFolder("t"), "a.txt"); File.WriteAllText(path, "x");
        phone.Tap("Import"); Mark("import");
        phone.File(path); Mark("file");
        phone.Tap("Save"); Mark("save");
        phone.Screen(); phone.Tap("Contact Search"); Mark("x");
        File.WriteAllLines("/tmp/testsA-timing.txt", log);
    }
}
