/*
 * Three WPF behaviors and a command helper tie views to settings.
 * ListViewColumnCustomizationBehavior rebuilds a ListView's GridView columns from a
 * GridColumnCustomization on load and whenever its column set changes, then writes user resizes
 * and drags back into it, saving the layout each time. ToggleButtonHotKeyBehavior maps a gesture
 * parsed from HotKey to flipping IsChecked through RelayCommand, which wraps a delegate as an
 * ICommand. WindowBehaviours offers attached window flags, of which only Close has a change
 * handler; it closes the window hosting the element.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Quasania.Core.Classes.Behaviors;

public class ListViewColumnCustomizationBehavior : Behavior<ListView>
{
    /// <summary>
    /// FillTables and the handlers dereference this customization, so it must be non-null by the
    /// time the ListView loads with a GridView view.
    /// </summary>
    public static readonly DependencyProperty GridColumnCustomizationProperty = DependencyProperty.Register(n.gtx(86463),  typeof(GridColumnCustomization),  typeof(ListViewColumnCustomizationBehavior));
    /// <summary>
    /// The GridView found on load; the reload and move handlers rely on it having been set.
    /// </summary>
    private                GridView ui;

    public GridColumnCustomization GridColumnCustomization
    {
        get => (GridColumnCustomization)GetValue(GridColumnCustomizationProperty);
        set => SetValue(GridColumnCustomizationProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        // Subscriptions are made on Loaded and dropped on Unloaded, so a list loaded again
        // re-subscribes and rebuilds its columns.
        AssociatedObject.Loaded   += OnLoaded;
        AssociatedObject.Unloaded += OnUnloaded;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.Loaded   -= OnLoaded;
        AssociatedObject.Unloaded -= OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        if (GridColumnCustomization != null) { GridColumnCustomization.ColumnsCollectionChanged -= ColumnLayoutReload; }
        if (ui != null) { ui.Columns.CollectionChanged -= OnCollectionChanged; }
    }


    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (GridColumnCustomization != null) { GridColumnCustomization.ColumnsCollectionChanged += ColumnLayoutReload; }

        // Only a GridView view gets columns; with any other view nothing further is wired up.
        if (AssociatedObject.View is GridView view)
        {
            ui = view;
            // The first build runs before OnCollectionChanged is attached, so adding these columns
            // is not taken as a user move.
            ColumnLayoutReload(this, System.EventArgs.Empty);
            ui.Columns.CollectionChanged += OnCollectionChanged;
        }
    }

    private void ColumnLayoutReload(object sender, System.EventArgs e)
    {
        // Clearing raises a Reset and the adds raise Add events; OnCollectionChanged handles Move
        // only, so a rebuild never writes the order back.
        ui.Columns.Clear();
        FillTables();
    }

    private void FillTables()
    {
        foreach (var item in GridColumnCustomization.Columns)
        {
            // Hidden items get no column but keep their place in Columns, which is why
            // OnCollectionChanged must translate move indexes.
            if (item.Visibility == Visibility.Visible)
            {
                var column = new GridViewColumn
                {
                    Header = item.Caption,
                    Width = item.Width,
                    DisplayMemberBinding = new Binding(item.Name)
                };
                // Width is bound two-way to the item, so dragging the column edge writes the new
                // width back and raises the item's PropertyChanged.
                BindingOperations.SetBinding(column, GridViewColumn.WidthProperty, new Binding
                {
                    Source = item,
                    Path = new PropertyPath(n.gtx(86435)),
                    Mode = BindingMode.TwoWay
                });
                item.PropertyChanged += Item_PropertyChanged;
                column.SetValue(GridViewSort.PropertyNameProperty, item.Name);
                ui.Columns.Add(column);
            }
        }
    }

    private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only one property name triggers this; the customization is notified and the layout saved
        // at once, so each such change is persisted.
        if (e.PropertyName == n.gtx(86437))
        {
            GridColumnCustomization.UpdateProperty(n.gtx(86447));
            GridColumnCustomization.SaveLayout();
        }
    }

    private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                // A column drag in a GridView arrives as a Move of the single moved column.
                var gridViewColumn = (GridViewColumn)e.NewItems[o.gtx(0)];
                // The model item is found by comparing captions with the header text; with
                // duplicate captions the first wins, and with no match the move is not recorded.
                var removedItem = GridColumnCustomization.Columns.FirstOrDefault(a => a.Caption == gridViewColumn.Header.ToString());

                if (removedItem != null)
                {
                    // NewStartingIndex counts the shown columns only: the move goes to the place of
                    // the shown column that stood there.
                    var shown = GridColumnCustomization.Columns.Where(a => a.Visibility == Visibility.Visible).ToList();
                    // For example, with Columns A, B (hidden), C, D and D dragged to shown
                    // position 1: shown is A, C, D, shown[1] is C at index 2, D sits at index 3,
                    // so Move(3, 2) gives A, B, D, C.
                    GridColumnCustomization.Columns.Move(GridColumnCustomization.Columns.IndexOf(removedItem), GridColumnCustomization.Columns.IndexOf(shown[e.NewStartingIndex]));
                    GridColumnCustomization.UpdateProperty(n.gtx(86455));
                    GridColumnCustomization.SaveLayout();
                }

                break;
        }
    }
}

public class ToggleButtonHotKeyBehavior : Behavior<ToggleButton>
{
    /// <summary>
    /// HotKey is a gesture string in the form KeyGestureConverter reads, such as Ctrl+K; changing
    /// it rebuilds the binding once the behavior is attached.
    /// </summary>
    public static readonly DependencyProperty HotKeyProperty = DependencyProperty.Register(n.gtx(86423),  typeof(string),  typeof(ToggleButtonHotKeyBehavior), new FrameworkPropertyMetadata(null, (FrameworkPropertyMetadataOptions)o.gtx(41), OnHotKeyChanged));

    public string HotKey
    {
        get => (string)GetValue(HotKeyProperty);
        set => SetValue(HotKeyProperty, value);
    }

    private static void OnHotKeyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is ToggleButtonHotKeyBehavior behavior)
        {
            // A value set before attaching is skipped here and applied by OnAttached instead.
            if (behavior.AssociatedObject == null) { return; }

            behavior.AssignHotKeys();
        }
    }

    private void AssignHotKeys()
    {
        // Every input binding on the button is removed, not only this behavior's own; an empty
        // HotKey, or one that does not convert to a KeyGesture, leaves the button with none.
        AssociatedObject.InputBindings.Clear();

        if (!string.IsNullOrEmpty(HotKey))
            if (new KeyGestureConverter().ConvertFromString(HotKey) is KeyGesture gesture)
                AssociatedObject.InputBindings.Add(new KeyBinding(new RelayCommand(ToggleIsChecked), gesture));
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssignHotKeys();
    }

    /// <summary>
    /// IsChecked is a nullable bool and negating null gives null, so a three-state button in the
    /// null state stays unchanged.
    /// </summary>
    private void ToggleIsChecked() { AssociatedObject.IsChecked = !AssociatedObject.IsChecked; }

    protected override void OnDetaching()
    {
        // As in AssignHotKeys, all input bindings on the button are removed, not just the hotkey.
        AssociatedObject.InputBindings.Clear();
        base.OnDetaching();
    }
}

public class RelayCommand(System.Action execute, System.Func<bool> canExecute = null) : System.Windows.Input.ICommand
{
    /// <summary>
    /// A null action fails at construction, so Execute can call it without a check.
    /// </summary>
    private readonly System.Action execute    = execute ?? throw new System.ArgumentNullException(n.gtx(86424));

    /// <summary>
    /// Without a canExecute delegate the command is always enabled; both members ignore the
    /// parameter.
    /// </summary>
    public bool CanExecute(object parameter) { return canExecute?.Invoke() ?? true; }

    public void Execute(object parameter) { execute(); }

    /// <summary>
    /// Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute on its own input
    /// and focus events.
    /// </summary>
    public event System.EventHandler CanExecuteChanged
    {
        add    => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }
}

public static class WindowBehaviours
{
    public static DependencyProperty NoButtonsProperty       = DependencyProperty.RegisterAttached(n.gtx(87648), typeof(bool), typeof(WindowBehaviours), new UIPropertyMetadata(false));
    public static DependencyProperty NoMinimizeProperty      = DependencyProperty.RegisterAttached(n.gtx(87662), typeof(bool), typeof(WindowBehaviours), new UIPropertyMetadata(false));
    public static DependencyProperty MaximizeModeProperty    = DependencyProperty.RegisterAttached(n.gtx(87675), typeof(bool), typeof(WindowBehaviours), new UIPropertyMetadata(false));
    public static readonly DependencyProperty CloseProperty           = DependencyProperty.RegisterAttached(n.gtx(87622), typeof(bool), typeof(WindowBehaviours), new UIPropertyMetadata(false, OnClose));

    public static void SetNoButtons(DependencyObject target,     bool value) { target.SetValue(NoButtonsProperty,    value); }
    public static void SetNoMinimize(DependencyObject target,    bool value) { target.SetValue(NoMinimizeProperty,   value); }
    public static void SetMaximizeMode(DependencyObject target,  bool value) { target.SetValue(MaximizeModeProperty, value); }
    public static void SetClose(DependencyObject target,         bool value) { target.SetValue(CloseProperty,        value); }

    private static void OnClose(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true closes; change callbacks fire only when the value differs, so a
        // value already true must go back to false before it can close again.
        if ((e.NewValue is bool) && ((bool)e.NewValue))
        {
            var window = GetWindowFromDependencyObject(sender);
            window?.Close();
        }
    }

    /// <summary>
    /// Uses the sender itself when it is a Window, otherwise the window containing it; when neither
    /// exists the result is null and OnClose does nothing.
    /// </summary>
    private static Window GetWindowFromDependencyObject(DependencyObject sender)
    {
        Window window = null;

        if (sender is Window) { window = (Window)sender; }

        return window ?? Window.GetWindow(sender);
    }
}
