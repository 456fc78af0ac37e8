// Stand-in for Syncfusion.Maui.DataSource's DataSource as SfListView uses it: filters the items source
// into the items shown.
using System.Collections;

namespace Syncfusion.Maui.DataSource;

public class DataSource
{
    private readonly Action refreshed;
    private List<object> displayItems = [];

    internal DataSource(Action refreshed) => this.refreshed = refreshed;

    internal IEnumerable? Source { get; set; }

    /// <summary>Items for which this returns false are not shown; null shows all. Takes effect on RefreshFilter.</summary>
    public Predicate<object>? Filter { get; set; }

    /// <summary>The items shown, in order, as of the last refresh.</summary>
    public IReadOnlyList<object> DisplayItems => displayItems;

    /// <summary>Applies Filter to the current items and rebuilds the list's rows.</summary>
    public void RefreshFilter() => refreshed();

    internal void Refresh()
    {
        var filter = Filter;
        displayItems = Source?.Cast<object>().Where(item => filter is null || filter(item)).ToList() ?? [];
    }
}
