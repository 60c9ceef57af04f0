using System.Windows;

namespace ControlsExample
{
  /// <summary>
  /// A window that shows several Xceed.Wpf.Toolkit controls: material text field, buttons, switch,
  /// circular progress, check box, rating, a radial gauge, chart axes, a doughnut and a property
  /// grid of the gauge.
  /// </summary>
  public partial class MainWindow : Window
  {
    public MainWindow()
    {
      InitializeComponent();
      Properties.SelectedObject = Gauge;
    }

    private void StartButton_Click( object sender, RoutedEventArgs e )
    {
      BusySwitch.IsChecked = true;
    }

    private void StopButton_Click( object sender, RoutedEventArgs e )
    {
      BusySwitch.IsChecked = false;
    }
  }
}
