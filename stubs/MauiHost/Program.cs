// Stand-in for a device: the console phone. Boots an app (lorbelia or pelrevo), prints its screen as
// text and reads the user's touches from standard input, one command a line (input can be piped, so a
// run can be scripted). No app logic here.
//
//   dotnet run --project stubs/MauiHost -- lorbelia|pelrevo|PATH/App.dll [--data DIR]
using MauiHost;

const string Help = """
    commands:
      tap N | tap TEXT      touch item N (or the first item whose text contains TEXT)
      type N TEXT           type TEXT into entry/editor N (then Completed); dates yyyy-MM-dd, times HH:mm
      pick N K              choose K (index or text) in picker N
      back                  the back button (also cancels an open dialog or picker)
      scan CODE             the device scanner reads CODE
      file [PATH]           answer the open camera/photo/file picker with PATH (no PATH: cancel)
      ok | yes | no | TEXT  answer the open alert, action sheet (choice text or number) or prompt
      answer TEXT           the same, for a text that starts like a command
      show                  print the screen again
      wait [MS]             let the app run (default: until it settles)
      quit
    """;

string? appName = null;
string? dataDir = null;
string? scanner = null;
string? site = null;
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length)
        dataDir = args[++i];
    else if (args[i] == "--site" && i + 1 < args.Length)
        site = args[++i];
    else if (args[i] == "--scanner" && i + 1 < args.Length)
        scanner = args[++i];
    else if (args[i] is "-h" or "--help")
    {
        Console.WriteLine("usage: MauiHost lorbelia|pelrevo|PATH/App.dll [--data DIR] [--site URL] [--scanner camera|datawedge|none]");
        Console.WriteLine(Help);
        return 0;
    }
    else
        appName ??= args[i];
}
if (appName is null)
{
    Console.Error.WriteLine("usage: MauiHost lorbelia|pelrevo|PATH/App.dll [--data DIR] [--site URL] [--scanner camera|datawedge|none]");
    return 2;
}

AppProfile profile;
try
{
    profile = AppProfile.Get(appName);
    if (scanner is not null)
        profile = profile.With(Enum.Parse<ScannerKind>(scanner, ignoreCase: true));
}
catch (Exception e)
{
    Console.Error.WriteLine(e.Message);
    return 2;
}
dataDir ??= Path.Combine(Path.GetTempPath(), "mauihost", profile.Name.ToLowerInvariant());
Console.WriteLine($"MauiHost: a stand-in phone running {profile.Name}; data in {Path.GetFullPath(dataDir)}. Type 'help' for commands.");

Phone phone;
try
{
    phone = DeviceHost.Boot(profile, dataDir, new DeviceOptions { ServiceSite = site });
}
catch (Exception e)
{
    Console.WriteLine($"! the app did not start: {Unwrap(e)}");
    return 1;
}

Show();
var echo = Console.IsInputRedirected;
while (Console.ReadLine() is { } line)
{
    line = line.Trim();
    if (echo)
        Console.WriteLine($"> {line}");
    if (line is "quit" or "exit")
        break;
    try
    {
        if (!Execute(line))
            continue;
    }
    catch (Exception e)
    {
        var error = Unwrap(e);
        Console.WriteLine(error is HostException ? $"! {error.Message}" : $"! {error.GetType().Name}: {error.Message}");
        continue;
    }
    Show();
}
phone.Dispose();
return 0;

bool Execute(string line)
{
    var (command, rest) = Split(line);
    if (command is "" or "show")
        return true;
    if (command == "help")
    {
        Console.WriteLine(Help);
        return false;
    }
    if (command == "back")
    {
        phone.Back();
        return true;
    }
    if (command == "answer")
    {
        phone.Answer(rest);
        return true;
    }
    // As on a device, where an open alert or sheet blocks touches to the page beneath, touch
    // commands are refused until the dialog is answered or dismissed with back; any other line
    // goes to the dialog whole as its answer.
    if (phone.PendingDialog is not null)
    {
        if (command is "tap" or "type" or "pick" or "scan" or "file" or "wait")
            throw new HostException("A dialog is open: answer it first (or back; 'answer TEXT' answers with any text).");
        phone.Answer(line);
        return true;
    }
    switch (command)
    {
        case "tap":
            if (int.TryParse(rest, out var n))
                phone.Tap(n);
            else
                phone.Tap(rest);
            return true;
        case "type":
            var (target, text) = Split(rest);
            phone.Type(Number(target), text);
            return true;
        case "pick":
            var (picker, choice) = Split(rest);
            phone.Pick(Number(picker), choice);
            return true;
        case "scan":
            phone.Scan(rest);
            return true;
        case "file":
            phone.File(rest.Length == 0 ? null : rest);
            return true;
        case "wait":
            if (int.TryParse(rest, out var ms))
                Thread.Sleep(ms);
            phone.Settle();
            return true;
        case "ok" or "yes" or "no":
            throw new HostException("No dialog is open.");
        default:
            throw new HostException($"Unknown command '{command}' (help lists them).");
    }
}

void Show()
{
    foreach (var note in phone.TakeNotes())
        Console.WriteLine($"* {note}");
    Console.WriteLine(phone.Render());
    if (!phone.LastSettled)
        Console.WriteLine("(the app is still busy)");
    Console.WriteLine();
}

static int Number(string text) =>
    int.TryParse(text, out var n) ? n : throw new HostException($"'{text}' is not an item number.");

static (string Head, string Tail) Split(string text)
{
    text = text.Trim();
    var space = text.IndexOf(' ');
    return space < 0 ? (text, "") : (text[..space], text[(space + 1)..].Trim());
}

static Exception Unwrap(Exception e) =>
    e is System.Reflection.TargetInvocationException { InnerException: { } inner } ? Unwrap(inner) : e;
