/*
 * Describes one portion of a gauge. PortionSize is a dependency property labelled for designers as
 * a 0 to 100 percent value.
 */
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
  public class GaugePortion : DependencyObject
  {
    #region PortionSize Dependency Property
    public static readonly DependencyProperty PortionSizeProperty = DependencyProperty.Register( "PortionSize", typeof( double ), typeof( GaugePortion ) );
    [System.ComponentModel.DisplayName( "PortionSize (0 to 100 %)" )]
    public double PortionSize
    {
      get
      {
        return ( double )GetValue( PortionSizeProperty );
      }

      set
      {
        this.SetValue( PortionSizeProperty, value );
      }
    }

    #endregion
    /// <summary>
    /// Margin and PortionColor are plain CLR properties, so unlike PortionSize they cannot be
    /// binding targets.
    /// </summary>
    public double Margin { get; set; }

    #region Color Property

    public Color PortionColor { get; set; }

    #endregion
  }
}
