using System.Windows;

namespace ControlsExample
{
  public partial class App : Application
  {
  }
}
