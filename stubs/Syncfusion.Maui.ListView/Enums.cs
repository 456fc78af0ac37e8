// Stand-in for the Syncfusion.Maui.ListView enums the apps set.
namespace Syncfusion.Maui.ListView;

/// <summary>None: every row is ItemSize high; Height / DynamicHeight: rows size to their content.</summary>
public enum AutoFitMode
{
    None,
    Height,
    DynamicHeight
}

/// <summary>None: LoadMore does nothing; Auto: LoadMore runs when the list is scrolled to its end.</summary>
public enum LoadMoreOption
{
    None,
    Auto
}

public enum SelectionMode
{
    None,
    Single
}
