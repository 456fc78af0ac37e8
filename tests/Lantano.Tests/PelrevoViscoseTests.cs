using Lantano.PELREVO.Mobile.Resources;
using Lantano.PELREVO.Mobile.Views;
using MauiHost;

namespace Lantano.Tests;

[Collection("apps")]
public class PelrevoViscoseTests(ServerFixture server)
{
    static ScreenItem FirstEntry(Phone phone) { phone.Screen(); return phone.Items.First(i => i.Kind == ItemKind.Entry); }

    static void TapExactly(Phone phone, string text)
    {
        phone.Screen();
        phone.Tap(phone.Items.First(i => i.Text == text));
    }

    [Fact]
    public void Explore()
    {
        var log = new StringWriter();
        void Dump(Phone p, string what) { log.WriteLine("==== " + what + " (" + p.CurrentPage?.GetType().Name + ")"); log.WriteLine(p.Screen()); log.WriteLine(string.Join("\n", p.TakeNotes())); }
        server.Restart();
        using var phone = PelrevoPhones.Boot();
        phone.EnterLogin(server.Pelrevo, "foreman", "foreman");
        phone.Answer("ok");
        TapExactly(phone, "tap: Viscose");
        Dump(phone, "menu");
        try
        {
            TapExactly(phone, "tap: Receipt");
            Dump(phone, "receipt");
            phone.Scan("200013"); phone.Scan("200010"); phone.Scan("299999");
            Dump(phone, "receipt scanned");
            phone.Back();
            Dump(phone, "receipt back");
            phone.Answer("yes");
            TapExactly(phone, "tap: Transfer to issued material stock");
            phone.Scan("200010"); phone.Scan("200013");
            Dump(phone, "vti");
            phone.Back(); phone.Answer("yes");
            TapExactly(phone, "tap: Transfer to viscose stock");
            Dump(phone, "vts");
            phone.Scan("200006");
            Dump(phone, "vts scanned");
            phone.Back(); Dump(phone, "vts back"); phone.Answer("yes");
            TapExactly(phone, "tap: Unstocking");
            Dump(phone, "vus");
            phone.Back(); if (phone.PendingDialog != null) phone.Answer("yes");
            TapExactly(phone, "tap: Insertion to carding machine");
            Dump(phone, "insertion");
            phone.Back(); if (phone.PendingDialog != null) phone.Answer("yes");
            TapExactly(phone, "tap: Error log");
            Dump(phone, "errorlog");
        }
        finally { File.WriteAllText("/tmp/testsF/explore.txt", log.ToString()); }
    }

    [Fact]
    public void Explore2()
    {
        var log = new StringWriter();
        var sw = System.Diagnostics.Stopwatch.StartNew();
        void Dump(Phone p, string what) { log.WriteLine("==== " + what + " (" + p.CurrentPage?.GetType().Name + ") t=" + sw.ElapsedMilliseconds + " settled=" + p.LastSettled); log.WriteLine(p.Screen()); log.WriteLine(string.Join("\n", p.TakeNotes())); }
        server.Restart();
        using var phone = PelrevoPhones.Boot();
        phone.EnterLogin(server.Pelrevo, "foreman", "foreman");
        phone.Answer("ok");
        TapExactly(phone, "tap: Viscose");
        try
        {
            TapExactly(phone, "tap: Insertion to carding machine");
            Dump(phone, "insertion");
            phone.Tap("button Start");
            Dump(phone, "start popup");
            phone.Tap(FirstEntry(phone));
            Dump(phone, "after tap entry");
            phone.Type(FirstEntry(phone), "2025-03-10 10:00");
            phone.Tap("OK");
            Dump(phone, "picker ok");
            phone.Tap("OK");
            Dump(phone, "popup ok (bad time)");
            if (phone.PendingDialog != null) phone.Answer("ok");
            phone.Tap("button Start");
            phone.Tap(FirstEntry(phone));
            phone.Type(FirstEntry(phone), "2025-03-10 14:00");
            phone.Tap("OK");
            phone.Tap("OK");
            Dump(phone, "started");
            phone.Tap("button Batch");
            Dump(phone, "batch while on");
            if (phone.PendingDialog != null) phone.Answer("ok");
            phone.Tap("tap: 2 |");
            Dump(phone, "table 2");
            phone.Tap("button Batch");
            Dump(phone, "batch popup");
            phone.Scan("200006");
            Dump(phone, "scanned 200006");
            if (phone.PendingDialog != null) phone.Answer("ok");
            Dump(phone, "after ok");
            phone.Scan("200006");
            Dump(phone, "scanned 200006 again");
            if (phone.PendingDialog != null) phone.Answer("ok");
            phone.Scan("200010");
            Dump(phone, "scanned 200010");
            if (phone.PendingDialog != null) phone.Answer("ok");
            phone.Tap("Insert");
            Dump(phone, "insert");
            if (phone.PendingDialog != null) phone.Answer("yes");
            Dump(phone, "insert yes");
            if (phone.PendingDialog != null) phone.Answer("ok");
            Dump(phone, "after");
        }
        finally { File.WriteAllText("/tmp/testsF/explore2.txt", log.ToString()); }
    }
}
