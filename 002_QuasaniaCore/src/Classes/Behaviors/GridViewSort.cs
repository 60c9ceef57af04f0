/*
 * Adds click-to-sort to a ListView through two attached properties: AutoSort on the ListView
 * attaches or detaches the header click handler, and PropertyName on each GridViewColumn names the
 * property that column sorts by. A header click reads that name and replaces any sort on the
 * default collection view with a single sort by it. Because the default view is shared, other
 * controls bound to the same collection see the same order.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quasania.Core.Classes.Behaviors;

/// <summary>
/// Sorts a ListView by the property named on the clicked column header (attached PropertyName);
/// a second click on the same column reverses the order.
/// </summary>
public static class GridViewSort
{
    /// <summary>
    /// Set on a GridViewColumn; a column without it ignores header clicks.
    /// </summary>
    public static readonly DependencyProperty PropertyNameProperty =
        DependencyProperty.RegisterAttached("PropertyName", typeof(string), typeof(GridViewSort), new UIPropertyMetadata(null));

    /// <summary>
    /// Set on a ListView; its change callback does nothing for other element types.
    /// </summary>
    public static readonly DependencyProperty AutoSortProperty =
        DependencyProperty.RegisterAttached("AutoSort", typeof(bool), typeof(GridViewSort), new UIPropertyMetadata(false, OnAutoSortChanged));

    public static string GetPropertyName(DependencyObject obj) => (string)obj.GetValue(PropertyNameProperty);

    public static void SetPropertyName(DependencyObject obj, string value) => obj.SetValue(PropertyNameProperty, value);

    public static bool GetAutoSort(DependencyObject obj) => (bool)obj.GetValue(AutoSortProperty);

    public static void SetAutoSort(DependencyObject obj, bool value) => obj.SetValue(AutoSortProperty, value);

    private static void OnAutoSortChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is ListView listView)
        {
            if ((bool)e.NewValue)
            {
                listView.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnColumnHeaderClick));
            }
            else
            {
                // A new delegate works here because delegates to the same static method compare
                // equal.
                listView.RemoveHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnColumnHeaderClick));
            }
        }
    }

    private static void OnColumnHeaderClick(object sender, RoutedEventArgs e)
    {
        // Clicks from elements other than a column header, or on the header with no column, are
        // ignored.
        if (sender is not ListView listView || e.OriginalSource is not GridViewColumnHeader header || header.Column == null)
        {
            return;
        }
        var propertyName = GetPropertyName(header.Column);
        if (string.IsNullOrEmpty(propertyName))
        {
            return;
        }

        // When the ListView is bound, the sort goes on the source collection's default view;
        // otherwise on its own Items.
        var view = CollectionViewSource.GetDefaultView(listView.ItemsSource ?? listView.Items);
        var direction = ListSortDirection.Ascending;
        // Only a repeat click on the column already sorted ascending flips it to descending; a
        // third click returns to ascending, and a click on another column starts ascending.
        if (view.SortDescriptions.Count > 0 && view.SortDescriptions[0].PropertyName == propertyName
            && view.SortDescriptions[0].Direction == ListSortDirection.Ascending)
        {
            direction = ListSortDirection.Descending;
        }
        // Clearing first keeps a single sort key, so earlier columns never act as tie-breakers.
        view.SortDescriptions.Clear();
        view.SortDescriptions.Add(new SortDescription(propertyName, direction));
    }
}
