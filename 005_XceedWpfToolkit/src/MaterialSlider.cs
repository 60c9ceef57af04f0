using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// A slider whose value bubble (placed by BubblePositionConverter) sits over or under the thumb.
  /// </summary>
  public class MaterialSlider : Slider
  {
    #region BubbleLocation

    public static readonly DependencyProperty BubbleLocationProperty = DependencyProperty.Register( "BubbleLocation", typeof( MaterialSliderBubbleLocationEnum ), typeof( MaterialSlider ), new UIPropertyMetadata( MaterialSliderBubbleLocationEnum.Over ) );

    public MaterialSliderBubbleLocationEnum BubbleLocation
    {
      get
      {
        return ( MaterialSliderBubbleLocationEnum )GetValue( BubbleLocationProperty );
      }
      set
      {
        SetValue( BubbleLocationProperty, value );
      }
    }

    #endregion //BubbleLocation
  }
}
