// Stand-in for a device: the phone's UI thread. One dedicated thread runs every piece of UI work in
// order (a message loop with its SynchronizationContext), serves as MAUI's dispatcher and timers, and
// tells the host when the app has gone quiet. No app logic here.
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace MauiHost;

/// <summary>The UI thread: a queue of work run on one thread, MAUI's <see cref="IDispatcher"/> and
/// <see cref="IDispatcherProvider"/> for every thread, and the thread's SynchronizationContext.</summary>
public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    static readonly Lazy<UiThread> instance = new(() => new UiThread());

    /// <summary>The one UI thread of this process (MAUI's dispatcher is process-wide).</summary>
    public static UiThread Instance => instance.Value;

    readonly object gate = new();
    readonly Queue<(Action Work, bool Counts)> queue = new();
    readonly Thread thread;
    readonly Stopwatch clock = Stopwatch.StartNew();
    readonly HashSet<PendingDelay> delays = [];
    bool busy;
    long lastActivity;
    int asyncOperations;

    UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "UI thread (MauiHost)" };
        thread.Start();
    }

    /// <summary>Raised (on the UI thread) with an exception that a piece of posted work threw.</summary>
    public event Action<Exception>? UnhandledException;

    public bool IsOnThread => Thread.CurrentThread == thread;

    /// <summary>How many async-void operations (event handlers, commands) have started and not ended.</summary>
    public int AsyncOperations => Volatile.Read(ref asyncOperations);

    TimeSpan Now => clock.Elapsed;

    void Loop()
    {
        SetSynchronizationContext(this);
        while (true)
        {
            (Action Work, bool Counts) item;
            lock (gate)
            {
                while (queue.Count == 0)
                    Monitor.Wait(gate);
                item = queue.Dequeue();
                busy = true;
            }
            try
            {
                item.Work();
            }
            catch (Exception e)
            {
                try { UnhandledException?.Invoke(e); } catch { }
            }
            finally
            {
                lock (gate)
                {
                    busy = false;
                    if (item.Counts)
                        lastActivity = Now.Ticks;
                }
            }
        }
    }

    /// <summary>Queues work on the UI thread. Work that does not count does not keep the app from settling.</summary>
    public void Post(Action work, bool counts = true)
    {
        lock (gate)
        {
            queue.Enqueue((work, counts));
            if (counts)
                lastActivity = Now.Ticks;
            Monitor.Pulse(gate);
        }
    }

    /// <summary>Runs <paramref name="func"/> on the UI thread and waits for its result (exceptions are rethrown).</summary>
    public T Invoke<T>(Func<T> func, bool counts = true)
    {
        if (IsOnThread)
            return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(() =>
        {
            try { done.SetResult(func()); }
            catch (Exception e) { done.SetException(e); }
        }, counts);
        // A UI thread that does not come back within a minute is blocked (e.g. the app waits on it for itself).
        if (!((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(TimeSpan.FromMinutes(1)))
            throw new TimeoutException("The UI thread has not answered for a minute: it is blocked.");
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action, bool counts = true) => Invoke(() => { action(); return true; }, counts);

    /// <summary>Waits until the UI has been quiet: nothing queued or running, no one-shot timer due soon,
    /// and for <paramref name="quiet"/> no work done — or for <paramref name="busyQuiet"/> while async
    /// operations are still open (e.g. a command waiting for the network) and <paramref name="waiting"/>
    /// says no dialog or picker waits for the user. Gives up after <paramref name="cap"/>; returns whether
    /// it settled.</summary>
    public bool WaitQuiet(TimeSpan quiet, TimeSpan busyQuiet, TimeSpan cap, Func<bool>? waiting = null)
    {
        if (IsOnThread)
            throw new InvalidOperationException("The UI thread cannot wait for itself.");
        var start = Now;
        while (true)
        {
            Thread.Sleep(15);
            var now = Now;
            bool idle;
            TimeSpan quietFor;
            lock (gate)
            {
                idle = queue.Count == 0 && !busy && !delays.Any(d => d.Due <= now + busyQuiet);
                quietFor = now - TimeSpan.FromTicks(lastActivity);
            }
            if (idle)
            {
                var userWaits = waiting?.Invoke() ?? false;
                var need = AsyncOperations <= 0 || userWaits ? quiet : busyQuiet;
                if (quietFor >= need)
                    return true;
            }
            if (now - start >= cap)
                return false;
        }
    }

    // SynchronizationContext: what 'await' on the UI thread posts back to.
    public override void Post(SendOrPostCallback d, object? state) => Post(() => d(state));

    public override void Send(SendOrPostCallback d, object? state) => Invoke(() => d(state));

    /// <summary>A new boot starts counting afresh: operations that an earlier app left waiting for ever
    /// (e.g. on a dialog nobody answers any more) are not its own.</summary>
    public void ForgetAsyncOperations() => Interlocked.Exchange(ref asyncOperations, 0);

    public override void OperationStarted() => Interlocked.Increment(ref asyncOperations);

    public override void OperationCompleted() => Interlocked.Decrement(ref asyncOperations);

    public override SynchronizationContext CreateCopy() => this;

    // IDispatcher / IDispatcherProvider: MAUI's view of the UI thread.
    public bool IsDispatchRequired => !IsOnThread;

    public bool Dispatch(Action action)
    {
        Post(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        var pending = new PendingDelay(Now + delay);
        lock (gate)
            delays.Add(pending);
        pending.Timer = new Timer(_ => Post(() =>
        {
            lock (gate)
                delays.Remove(pending);
            pending.Timer?.Dispose();
            action();
        }), null, delay < TimeSpan.Zero ? TimeSpan.Zero : delay, Timeout.InfiniteTimeSpan);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    public IDispatcher GetForCurrentThread() => this;

    /// <summary>A one-shot delay or timer that the settle wait counts while it is due soon.</summary>
    internal sealed class PendingDelay(TimeSpan due)
    {
        public TimeSpan Due { get; set; } = due;
        public Timer? Timer { get; set; }
    }

    internal void Track(PendingDelay delay, bool on)
    {
        lock (gate)
        {
            if (on)
                delays.Add(delay);
            else
                delays.Remove(delay);
        }
    }

    internal TimeSpan Clock => Now;

    /// <summary>MAUI's dispatcher timer: ticks on the UI thread.</summary>
    sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        Timer? timer;
        PendingDelay? pending;
        int generation;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            IsRunning = true;
            var mine = ++generation;
            var interval = Interval < TimeSpan.Zero ? TimeSpan.Zero : Interval;
            if (!IsRepeating)
            {
                pending = new PendingDelay(ui.Clock + interval);
                ui.Track(pending, true);
            }
            // A repeating timer's ticks alone do not keep the UI from settling.
            var counts = !IsRepeating;
            timer = new Timer(_ => ui.Post(() => Fire(mine), counts), null, interval,
                IsRepeating ? (interval == TimeSpan.Zero ? TimeSpan.FromMilliseconds(1) : interval) : Timeout.InfiniteTimeSpan);
        }

        void Fire(int mine)
        {
            if (!IsRunning || mine != generation)
                return;
            if (!IsRepeating)
            {
                IsRunning = false;
                if (pending is not null)
                    ui.Track(pending, false);
                timer?.Dispose();
            }
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            IsRunning = false;
            generation++;
            timer?.Dispose();
            timer = null;
            if (pending is not null)
                ui.Track(pending, false);
            pending = null;
        }
    }
}
