// Stand-in for a device: the phone's dialogs. Alerts, action sheets and prompts that the app opens
// wait here until the user answers; so do the camera, photo and file pickers. No app logic here.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Storage;

namespace MauiHost;

public enum DialogKind { Alert, ActionSheet, Prompt }

/// <summary>An alert, action sheet or prompt that waits for the user's answer.</summary>
public sealed class Dialog
{
    readonly Func<string?, bool> answer;

    internal Dialog(DialogKind kind, Page page, string? title, string? message, IReadOnlyList<string> buttons,
        string? accept, string? cancel, string? destruction, string? initialValue, Func<string?, bool> answer)
    {
        Kind = kind;
        Page = page;
        Title = title;
        Message = message;
        Buttons = buttons;
        Accept = accept;
        Cancel = cancel;
        Destruction = destruction;
        InitialValue = initialValue;
        this.answer = answer;
    }

    public DialogKind Kind { get; }
    public Page Page { get; }
    public string? Title { get; }
    public string? Message { get; }
    /// <summary>Action sheet: the choices, in order (without cancel and destruction).</summary>
    public IReadOnlyList<string> Buttons { get; }
    public string? Accept { get; }
    public string? Cancel { get; }
    public string? Destruction { get; }
    /// <summary>Prompt: the text it starts with.</summary>
    public string? InitialValue { get; }

    /// <summary>Answers the dialog; returns false when the answer does not fit it (then it stays open).</summary>
    internal bool TryAnswer(string? text) => answer(text);

    public override string ToString()
    {
        var lines = new List<string> { $"+-- {Kind switch { DialogKind.Alert => "alert", DialogKind.ActionSheet => "action sheet", _ => "prompt" }}: {Title}" };
        if (!string.IsNullOrEmpty(Message))
            lines.AddRange(Message.Split('\n').Select(l => "| " + l.TrimEnd('\r')));
        switch (Kind)
        {
            case DialogKind.Alert:
                lines.Add(Accept is null
                    ? $"| [{Cancel}]   answer: ok"
                    : $"| [{Accept}] [{Cancel}]   answer: yes (= {Accept}) | no (= {Cancel})");
                break;
            case DialogKind.ActionSheet:
                for (var i = 0; i < Buttons.Count; i++)
                    lines.Add($"| {i + 1}. {Buttons[i]}");
                if (Destruction is not null) lines.Add($"| {Destruction}");
                if (Cancel is not null) lines.Add($"| ({Cancel})");
                lines.Add("|   answer: a choice's text or number" + (Cancel is not null ? $", or {Cancel}" : ""));
                break;
            default:
                lines.Add($"| text: \"{InitialValue}\"   answer: the text to enter, or {Cancel ?? "cancel"} (back) to cancel");
                break;
        }
        lines.Add("+--");
        return string.Join(Environment.NewLine, lines);
    }
}

/// <summary>The dialogs waiting for an answer, oldest first; their keyed services for AlertManager.</summary>
sealed class Dialogs
{
    readonly object gate = new();
    readonly List<Dialog> open = [];

    public Dialog? Current
    {
        get { lock (gate) return open.FirstOrDefault(); }
    }

    void Add(Dialog dialog)
    {
        lock (gate) open.Add(dialog);
    }

    void Remove(Dialog dialog)
    {
        lock (gate) open.Remove(dialog);
    }

    public Task<bool> Alert(Page page, AlertArguments a)
    {
        var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dialog? dialog = null;
        dialog = new Dialog(DialogKind.Alert, page, a.Title, a.Message, [], a.Accept, a.Cancel, null, null, text =>
        {
            bool result;
            var t = (text ?? "").Trim();
            if (a.Accept is null)
            {
                // A one-button alert answers false.
                if (text is not null && !Is(t, "ok", "yes", "no", "cancel") && !Is(t, a.Cancel))
                    return false;
                result = false;
            }
            else if (Is(t, "yes", "ok", "y") || Is(t, a.Accept))
                result = true;
            else if (text is null || Is(t, "no", "cancel", "n") || Is(t, a.Cancel))
                result = false;
            else
                return false;
            Remove(dialog!);
            done.TrySetResult(result);
            return true;
        });
        Add(dialog);
        return done.Task;
    }

    public Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        var buttons = (a.Buttons ?? []).Where(b => b is not null).ToList();
        Dialog? dialog = null;
        dialog = new Dialog(DialogKind.ActionSheet, page, a.Title, null, buttons, null, a.Cancel, a.Destruction, null, text =>
        {
            string? result;
            var t = (text ?? "").Trim();
            if (text is null)
                result = a.Cancel;
            else if (int.TryParse(t, out var n) && n >= 1 && n <= buttons.Count)
                result = buttons[n - 1];
            else if (buttons.FirstOrDefault(b => Is(t, b)) is { } b)
                result = b;
            else if (a.Destruction is not null && Is(t, a.Destruction))
                result = a.Destruction;
            else if (Is(t, "cancel") || (a.Cancel is not null && Is(t, a.Cancel)))
                result = a.Cancel;
            else
                return false;
            Remove(dialog!);
            done.TrySetResult(result!);
            return true;
        });
        Add(dialog);
        return done.Task;
    }

    public Task<string> Prompt(Page page, PromptArguments a)
    {
        var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dialog? dialog = null;
        dialog = new Dialog(DialogKind.Prompt, page, a.Title, a.Message, [], a.Accept, a.Cancel, null, a.InitialValue, text =>
        {
            // Text past MaxLength is cut off here; on a phone the entry stops accepting typing at
            // that length instead.
            if (text is not null && a.MaxLength > 0 && text.Length > a.MaxLength)
                text = text[..a.MaxLength];
            Remove(dialog!);
            done.TrySetResult(text!); // null: cancelled
            return true;
        });
        Add(dialog);
        return done.Task;
    }

    static bool Is(string text, params string?[] candidates) =>
        candidates.Any(c => c is not null && string.Equals(text, c.Trim(), StringComparison.OrdinalIgnoreCase));
}

/// <summary>Camera, photo and file pickers that wait for the user to give a file (or cancel).</summary>
public sealed class FileRequests
{
    readonly object gate = new();
    readonly List<(string What, string? Title, TaskCompletionSource<FileResult?> Done)> open = [];

    /// <summary>What is waiting for a file ("camera (photo)", "file picker", ...), or null.</summary>
    public string? Current
    {
        get
        {
            lock (gate)
                return open.Count == 0 ? null : open[0].What + (open[0].Title is { Length: > 0 } t ? $" \"{t}\"" : "");
        }
    }

    internal Task<FileResult?> Request(string what, string? title)
    {
        var done = new TaskCompletionSource<FileResult?>(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (gate)
            open.Add((what, title, done));
        return done.Task;
    }

    /// <summary>Answers the oldest request with <paramref name="path"/> (null: cancelled).</summary>
    internal void Answer(string? path)
    {
        (string What, string? Title, TaskCompletionSource<FileResult?> Done) request;
        lock (gate)
        {
            if (open.Count == 0)
                throw new HostException("No camera, photo or file picker is open.");
            if (path is not null && !File.Exists(path))
                throw new FileNotFoundException($"No file {path}.", path);
            request = open[0];
            open.RemoveAt(0);
        }
        request.Done.TrySetResult(path is null ? null : new FileResult(Path.GetFullPath(path)));
    }
}
