// Stand-in for Syncfusion.Maui.ListView's SfListView: a scrollable stack with one row per shown item,
// built from ItemTemplate (or a DataTemplateSelector) and rebuilt when the items change.
// Host hooks: DataSource.DisplayItems, LoadMore() and PullToRefresh().
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.ListView;

/// <summary>
/// Every shown item gets a row at once, and each rebuild recreates all rows; SfListView instead
/// virtualizes and reuses rows as they scroll into view.
/// </summary>
public class SfListView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null, rebuild: true);
    public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate), null, rebuild: true);
    public static readonly BindableProperty HeaderTemplateProperty = Create(nameof(HeaderTemplate), typeof(DataTemplate), null, rebuild: true);
    /// <summary>
    /// Height and DynamicHeight act alike in this stub; SfListView's DynamicHeight also resizes a
    /// row when its content changes at run time.
    /// </summary>
    public static readonly BindableProperty AutoFitModeProperty = Create(nameof(AutoFitMode), typeof(AutoFitMode), AutoFitMode.None, rebuild: true);
    public static readonly BindableProperty ItemSizeProperty = Create(nameof(ItemSize), typeof(double), 40d, rebuild: true);
    public static readonly BindableProperty ItemSpacingProperty = Create(nameof(ItemSpacing), typeof(Thickness), default(Thickness), rebuild: true);
    public static readonly BindableProperty IsScrollingEnabledProperty = Create(nameof(IsScrollingEnabled), typeof(bool), true);
    public static readonly BindableProperty ScrollBarVisibilityProperty = Create(nameof(ScrollBarVisibility), typeof(ScrollBarVisibility), ScrollBarVisibility.Default);
    /// <summary>
    /// Only stored: rows in this stub cannot be selected, while SfListView selects a tapped item in
    /// Single mode.
    /// </summary>
    public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single);
    public static readonly BindableProperty IsBusyProperty = Create(nameof(IsBusy), typeof(bool), false);
    public static readonly BindableProperty IsLazyLoadingProperty = Create(nameof(IsLazyLoading), typeof(bool), false);
    public static readonly BindableProperty LoadMoreOptionProperty = Create(nameof(LoadMoreOption), typeof(LoadMoreOption), LoadMoreOption.None);
    public static readonly BindableProperty LoadMoreCommandProperty = Create(nameof(LoadMoreCommand), typeof(ICommand), null);
    public static readonly BindableProperty LoadMoreCommandParameterProperty = Create(nameof(LoadMoreCommandParameter), typeof(object), null);
    public static readonly BindableProperty IsPullToRefreshEnabledProperty = Create(nameof(IsPullToRefreshEnabled), typeof(bool), false);
    public static readonly BindableProperty IsRefreshingProperty = Create(nameof(IsRefreshing), typeof(bool), false, BindingMode.TwoWay);
    public static readonly BindableProperty RefreshCommandProperty = Create(nameof(RefreshCommand), typeof(ICommand), null);

    private readonly ScrollView scrollView = new();
    private readonly VerticalStackLayout rows = new();
    private readonly ActivityIndicator busyIndicator = new() { IsVisible = false };
    private INotifyCollectionChanged? observed;

    public SfListView()
    {
        DataSource = new Syncfusion.Maui.DataSource.DataSource(Rebuild);
        scrollView.Content = rows;
        scrollView.Scrolled += OnScrolled;
        Content = new Grid { Children = { scrollView, busyIndicator } };
    }

    /// <summary>The items shown (after Filter) and the filter itself.</summary>
    public Syncfusion.Maui.DataSource.DataSource DataSource { get; }

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public DataTemplate? HeaderTemplate { get => (DataTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
    /// <summary>Row height while AutoFitMode is None.</summary>
    public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
    /// <summary>Space around each row.</summary>
    public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
    public bool IsScrollingEnabled { get => (bool)GetValue(IsScrollingEnabledProperty); set => SetValue(IsScrollingEnabledProperty, value); }
    public ScrollBarVisibility ScrollBarVisibility { get => (ScrollBarVisibility)GetValue(ScrollBarVisibilityProperty); set => SetValue(ScrollBarVisibilityProperty, value); }
    public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    /// <summary>Shows the busy indicator.</summary>
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    /// <summary>True while more items load: shows the busy indicator and holds back LoadMore.</summary>
    public bool IsLazyLoading { get => (bool)GetValue(IsLazyLoadingProperty); set => SetValue(IsLazyLoadingProperty, value); }
    public LoadMoreOption LoadMoreOption { get => (LoadMoreOption)GetValue(LoadMoreOptionProperty); set => SetValue(LoadMoreOptionProperty, value); }
    public ICommand? LoadMoreCommand { get => (ICommand?)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
    public object? LoadMoreCommandParameter { get => GetValue(LoadMoreCommandParameterProperty); set => SetValue(LoadMoreCommandParameterProperty, value); }
    public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
    public ICommand? RefreshCommand { get => (ICommand?)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }

    /// <summary>What reaching the end of the list does: runs LoadMoreCommand with LoadMoreCommandParameter
    /// when LoadMoreOption is not None, no load is running and the command can execute. Returns whether it ran.</summary>
    public bool LoadMore()
    {
        var command = LoadMoreCommand;
        var parameter = LoadMoreCommandParameter;
        if (LoadMoreOption == LoadMoreOption.None || IsLazyLoading || command is null || !command.CanExecute(parameter))
            return false;
        command.Execute(parameter);
        return true;
    }

    /// <summary>What a pull-down gesture does: when enabled, sets IsRefreshing and runs RefreshCommand.
    /// Returns whether it ran.</summary>
    public bool PullToRefresh()
    {
        var command = RefreshCommand;
        if (!IsPullToRefreshEnabled || command is null || !command.CanExecute(null))
            return false;
        IsRefreshing = true;
        command.Execute(null);
        return true;
    }

    private static BindableProperty Create(string name, Type type, object? defaultValue,
        BindingMode mode = BindingMode.OneWay, bool rebuild = false)
        => BindableProperty.Create(name, type, typeof(SfListView), defaultValue, mode,
            propertyChanged: (b, _, _) => ((SfListView)b).OnChanged(name, rebuild));

    private void OnChanged(string name, bool rebuild)
    {
        if (name == nameof(ItemsSource))
        {
            if (observed is not null)
                observed.CollectionChanged -= OnCollectionChanged;
            observed = ItemsSource as INotifyCollectionChanged;
            if (observed is not null)
                observed.CollectionChanged += OnCollectionChanged;
            DataSource.Source = ItemsSource;
        }

        busyIndicator.IsVisible = busyIndicator.IsRunning = IsBusy || IsLazyLoading;
        scrollView.Orientation = IsScrollingEnabled ? ScrollOrientation.Vertical : ScrollOrientation.Neither;
        scrollView.VerticalScrollBarVisibility = ScrollBarVisibility;
        if (rebuild)
            Rebuild();
    }

    private bool rebuildPending;

    /// <summary>A list filled item by item is built again once, after the changes of this turn.</summary>
    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Any change to the collection redraws the whole list, once per dispatcher turn;
        // SfListView updates just the rows that the change touches.
        if (Dispatcher is null)
        {
            Rebuild();
            return;
        }
        if (rebuildPending)
            return;
        rebuildPending = true;
        Dispatcher.Dispatch(() =>
        {
            rebuildPending = false;
            Rebuild();
        });
    }

    private void Rebuild()
    {
        DataSource.Refresh();
        rows.Children.Clear();

        if (HeaderTemplate?.CreateContent() is View header)
            rows.Children.Add(header);

        foreach (var item in DataSource.DisplayItems)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            rows.Children.Add(new ContentView
            {
                Content = view,
                Padding = ItemSpacing,
                HeightRequest = AutoFitMode == AutoFitMode.None ? ItemSize : -1
            });
        }
    }

    private void OnScrolled(object? sender, ScrolledEventArgs e)
    {
        if (LoadMoreOption == LoadMoreOption.Auto && e.ScrollY >= scrollView.ContentSize.Height - scrollView.Height - 1)
            LoadMore();
    }
}
