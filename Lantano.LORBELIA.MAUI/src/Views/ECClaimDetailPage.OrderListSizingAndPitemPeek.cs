using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Buttons;
using Lantano.LORBELIA.MAUI.Models;
using Lantano.LORBELIA.MAUI.ViewModels;

namespace Lantano.LORBELIA.MAUI.Views;

public partial class ECClaimDetailPage : BasePage<ECClaimDetailViewModel>
{
    // ===== Column sizing (balanced: keep all visible on phone, no horizontal scroll) =====
    private const int W_ORDER = 210;
    private const int W_QTY = 55;      // reduced — fits 4-digit numbers
    private const int W_PRICE = 65;    // reduced
    private const string SAMPLE_TEXT = "TILE,1200X200MM-MCS,FANTASY AND ";
    // =====================================================================================

    public ECClaimDetailPage(ECClaimDetailViewModel vm) : base(vm)
    {
        try { InitializeComponent(); } catch { }
        BindingContext = vm;

        // Hard-code ListView for Android: no container, no header, no built-in selection checkbox.
        OrderListView.AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.None;
        OrderListView.ShowHeader = false;
        OrderListView.SelectionMode = Syncfusion.Maui.ListView.SelectionMode.None;
        OrderListView.ItemSize = 72; // matches expander header height

        // Subscribe to collection changes so rows expand by default when loaded
        vm.AllRows.CollectionChanged += OnAllRowsCollectionChanged;

        // Ensure columns are correct immediately
        ApplyColumnWidths(LineIdentifier.Tile);
    }

    // ================= Expand rows by default =================

    private void OnAllRowsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        if (sender is System.Collections.ObjectModel.ObservableCollection<ECOrderRow> rows)
            foreach (var row in rows) row.IsExpanded = true;
    }

    // ================= Header: show what is getting cut =================
    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        try
        {
            // Done once per handler attach (safe)
            UpdateOrderHeader();
        }
        catch
        {
            // ignore
        }
    }

    private void UpdateOrderHeader()
    {
        if (OrderListView is null) return;

        var (w, fs, px) = FitFor(SAMPLE_TEXT);

        HeaderOrder.FontSize = fs;
        HeaderOrder.MaximumWidthRequest = w;
        HeaderOrder.LineBreakMode = LineBreakMode.TailTruncation;
        HeaderOrder.Padding = new Thickness(2, 0);

        DebugLog(
            $"HEADER '{HeaderOrder.Text}': AllocW={W_ORDER}  FS={fs:0.##}  px={px:0.##}  AppScale={DeviceDisplay.MainDisplayInfo.Density:0.00}");
    }

    // ================= Widths =================
    private void ApplyColumnWidths(LineIdentifier type)
    {
        if (OrderListView is null) return;

        OrderListView.MinimumItemSize       = 72;
        OrderListView.ItemSpacing           = new Thickness(0);
        OrderListView.ItemPadding           = new Thickness(0);
        OrderListView.HorizontalOptions     = LayoutOptions.Start;
        OrderListView.WidthRequest          = W_ORDER;
        OrderListView.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;

        Width("OrderColumnN",    W_ORDER);
        Width("QuantityColumnN", W_QTY);
        Width("PriceColumnN",    W_PRICE);
    }

    private static void Width(string name, int w)
    {
        if (Application.Current?.Resources.TryGetValue(name, out var v) == true && v is GridLength)
        {
            Application.Current.Resources[name] = new GridLength(w);
            return;
        }

        Application.Current!.Resources[name] = new GridLength(w);
    }

    // ================= Helpers (font sizing) =================

    // Compute needed width + font size for a given text (keeps header and rows consistent)
    private (int width, double fs, double px) FitFor(string text)
    {
        // tune safety margins for your specific font and screen
        int bufferPx = 28;     // for expand icon etc
        int maxW = 128;        // hard cap to leave room for other columns

        double fs = ComputeFontThatFits(text, maxWidth: maxW - bufferPx);

        // compute pixels for this font
        double probeW = FontSizeToPxLocal(text, fs);

        // clamp to ensure we don't go too big
        int width = (int)Math.Min(Math.Max(probeW + bufferPx, 80), maxW);
        return (width, fs, probeW);
    }

    // ===== Font -> px probe helpers =====
    private double FontSizeToPxLocal(string s, double fs)
    {
        var probe = new Label
        {
            Text = s,
            FontSize = fs,
            IsVisible = PitexPeek.IsVisible,
        };

        var result = probe.Measure(
            double.PositiveInfinity,
            double.PositiveInfinity,
            MeasureFlags.None);

        // Convert to device-independent pixels
        return result.Request.Width;
    }

    // ===== Header keeps up to 14px =====
    private double ComputeFontThatFits(string sample, int maxWidth)
    {
        double header = HeaderOrder?.FontSize ?? 14;
        double rightCol = Math.Min(header, ComputeMaxFitFont(sample, maxWidth));
        return Math.Min(header, rightCol);
    }

    private double ComputeMaxFitFont(string sample, int maxWidth)
    {
        const double maxFont = 24;
        const double minFont = 2;

        double lo = minFont, hi = maxFont;

        for (int i = 0; i < 12; i++)
        {
            double mid = (lo + hi) / 2;

            double px = FontSizeToPxLocal(sample, mid);
            if (px <= maxWidth) lo = mid;
            else hi = mid;
        }

        return Math.Round(lo * 5.0) / 5.0; // 0.2-snap
    }

    // ================= PITEM peek (Syncfusion ListView DataTemplate) =================

    /// <summary>
    /// Called when a PITEM row appears. Reads items from the row directly so it
    /// always shows the correct data regardless of collection replacements.
    /// </summary>
    public void ShowPitexPeekFromRow(ECOrderRow row) =>
        _ = ShowPitexPeekAsync(row.PitemItems);

    protected override async Task OnAppearingAsync()
    {
        ViewModel.RequestAffects.Add(AppRequestAffect.ContextChanged, [
            ViewModel.SaveCommand,
            ViewModel.DeleteCommand,
            ViewModel.PhotosCommand,
            ViewModel.OptionKitsCommand,
            ViewModel.PreReqsCommand,
            ViewModel.SelectCommand,
            ViewModel.ItemMatrixCommand,
            ViewModel.ChangeCommand,
            ViewModel.EcoInfoCommand,
        ]);

        try { await base.OnAppearingAsync(); } catch (ObjectDisposedException) { return; }

        BaseViewModel.Toolbar.Apply(_disposeTokens);
        MessengerService.RegisterAll(ViewModel);
    }

    protected override async ValueTask DisposeAsyncCore()
    {
        ViewModel.RequestAffects.Remove(AppRequestAffect.ContextChanged);
        ViewModel.AllRows.CollectionChanged -= OnAllRowsCollectionChanged;
        await base.DisposeAsyncCore();
    }

    private string PeekType = "NONE"; // 「NONE / PITEM」

    private async Task ShowPitexPeekAsync(ObservableCollection<ECPitemRow>? src)
    {
        // CHECK TYPE
        PeekType = src == null || src?.Count == 0 ? "NONE" : "PITEM";

        // 「NONE」
        if (src is null || src.Count == 0)
        {
            PitexPeek.Text = "Click on the Broad Details to View the PITEM Details";
            PitexPeek.IsVisible = false;
            return;
        }

        // 「PITEM」
        var lines = src.Take(15).Select((p, i) => $"- {p.Code}: {p.Description}");
        var text = string.Join(Environment.NewLine, lines);
        await _ui.RunAsync(() =>
        {
            PitexPeek.Text = text;
            PitexPeek.IsVisible = true;
        });

        // Recalculate header metrics:
        UpdateOrderHeader();
    }

    private void DebugLog(string msg)
    {
#if DEBUG
        System.Diagnostics.Debug.WriteLine(msg);
#endif
    }
}
