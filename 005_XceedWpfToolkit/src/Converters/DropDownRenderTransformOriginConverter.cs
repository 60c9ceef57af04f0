/*
 * Works out the RenderTransformOrigin of an opening drop-down as a point in fractions of the
 * drop-down's own size, with (0,0) its top-left and (1,1) its bottom-right. From the drop-down's
 * width, height and placement mode and the screen position of the control it pops from, each mode
 * starts from a default point. It then moves to the opposite edge or to the middle when the room
 * measured on the primary screen is smaller than the drop-down. Without a control to measure, the
 * mode's default point is returned.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit.Converters
{
  /// <summary>
  /// Converter to compute the render transform origin Point value of a drop-down.
  /// </summary>
  public class DropDownRenderTransformOriginConverter : System.Windows.Data.IMultiValueConverter
  {
    #region Public methods

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      bool isDropDownOpen = ( bool )values[ 0 ];
      double dropDownWidth = ( double )values[ 1 ];
      double dropDownHeight = ( double )values[ 2 ];
      var placementMode = ( PlacementMode )values[ 3 ];
      // An unset fifth value means there is no control; its screen point then stays (0,0) and the
      // checks below are skipped.
      FrameworkElement popupControl = ( values[ 4 ] == DependencyProperty.UnsetValue ) ? null : ( FrameworkElement )values[ 4 ];
      var popupControlPoint = ( popupControl == null ) ? new Point() : popupControl.PointToScreen( new Point( 0, 0 ) );
      var popupPlacementPoint = new Point( 0, 0 );

      switch( placementMode )
      {
        case PlacementMode.Left:
          popupPlacementPoint = new Point( 1, 0 );
          if( popupControl != null )
          {
            // rightPoint is the control's right edge in screen coordinates.
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            // Opening leftward, the origin moves to the left edge when the room left of the
            // control is under dropDownWidth; for a control wholly left of the primary screen,
            // that room is X plus the virtual screen's extra width, e.g. virtual 3840, primary
            // 1920 and X -1800 give 120, under a width of 200. A control straddling the primary
            // screen's left edge also switches when its left and right coordinates sum above zero.
            if( ( popupControlPoint.X >= 0 && popupControlPoint.X < dropDownWidth )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint < 0 ) && ( ( SystemParameters.VirtualScreenWidth - SystemParameters.PrimaryScreenWidth ) + popupControlPoint.X ) < dropDownWidth )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint >= 0 ) && ( popupControlPoint.X + rightPoint ) > 0 ) )
            {
              popupPlacementPoint.X = 0;
            }
            // When the space from the control's top to the bottom of the primary screen is less
            // than the drop-down height, the origin moves to the bottom edge.
            if( ( SystemParameters.PrimaryScreenHeight - popupControlPoint.Y ) < dropDownHeight )
            {
              popupPlacementPoint.Y = 1;
            }
          }
          break;
        case PlacementMode.Right:
          popupPlacementPoint = new Point( 0, 0 );
          if( popupControl != null )
          {
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            // Mirrors the Left case: the origin moves to the right edge when the room right of the
            // control is under dropDownWidth, or, for a control wholly left of the primary screen,
            // when the distance from its right edge to the screen's origin is, or when a
            // straddling control's coordinates sum below zero.
            if( ( popupControlPoint.X >= 0 && ( SystemParameters.PrimaryScreenWidth - rightPoint ) < dropDownWidth )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint < 0 ) && ( -rightPoint < dropDownWidth ) )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint >= 0 ) && ( popupControlPoint.X + rightPoint ) < 0 ) )
            {
              popupPlacementPoint.X = 1;
            }
            if( ( SystemParameters.PrimaryScreenHeight - popupControlPoint.Y ) < dropDownHeight )
            {
              popupPlacementPoint.Y = 1;
            }
          }
          break;
        case PlacementMode.Top:
          // Opening upward starts from the bottom-left; the origin moves to the top when the
          // control sits closer than dropDownHeight to the screen's top, and centers horizontally
          // when the room from the control's left edge to the screen's right is under
          // dropDownWidth.
          popupPlacementPoint = new Point( 0, 1 );
          if( popupControl != null )
          {
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            if( popupControlPoint.Y < dropDownHeight )
            {
              popupPlacementPoint.Y = 0;
            }
            if( ( popupControlPoint.X >= 0 && ( SystemParameters.PrimaryScreenWidth - popupControlPoint.X ) < dropDownWidth )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint < 0 ) && ( -rightPoint < dropDownWidth ) )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint >= 0 ) && ( popupControlPoint.X + rightPoint ) < 0 ) )
            {
              popupPlacementPoint.X = 0.5;
            }
          }
          break;
        case PlacementMode.Bottom:
        case PlacementMode.Mouse:
          popupPlacementPoint = new Point( 0, 0 );
          if( popupControl != null )
          {
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            if( ( SystemParameters.PrimaryScreenHeight - popupControlPoint.Y ) < dropDownHeight )
            {
              popupPlacementPoint.Y = 1;
            }
            if( ( popupControlPoint.X >= 0 && ( SystemParameters.PrimaryScreenWidth - popupControlPoint.X ) < dropDownWidth )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint < 0 ) && ( -rightPoint < dropDownWidth ) )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint >= 0 ) && ( popupControlPoint.X + rightPoint ) < 0 ) )
            {
              popupPlacementPoint.X = 0.5;
            }
          }
          break;
        case PlacementMode.Relative:
        case PlacementMode.RelativePoint:
          popupPlacementPoint = new Point( 0, 0 );
          if( popupControl != null )
          {
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            if( ( SystemParameters.PrimaryScreenHeight - popupControlPoint.Y ) < dropDownHeight )
            {
              popupPlacementPoint.Y = 1;
            }
            // Unlike Bottom, a too-narrow space moves the origin to the right edge, and a control
            // straddling the primary screen's left edge always does so, whatever its coordinates
            // sum to.
            if( ( popupControlPoint.X >= 0 && ( SystemParameters.PrimaryScreenWidth - popupControlPoint.X ) < dropDownWidth )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint < 0 ) && ( -rightPoint < dropDownWidth ) )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint >= 0 ) ) )
            {
              popupPlacementPoint.X = 1;
            }
          }
          break;
        case PlacementMode.Center:
          popupPlacementPoint = new Point( 0.5, 0.5 );
          break;
        case PlacementMode.Custom:
          popupPlacementPoint = new Point( 0, 0 );
          if( popupControl != null )
          {
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            // Custom checks only horizontally, moving the origin right for a control wholly left
            // of the primary screen or straddling it with a negative coordinate sum.
            if( ( ( popupControlPoint.X < 0 ) && ( rightPoint < 0 ) )
                  || ( ( popupControlPoint.X < 0 ) && ( rightPoint >= 0 ) && ( popupControlPoint.X + rightPoint ) < 0 ) )
            {
              popupPlacementPoint.X = 1;
            }
          }
          break;
        case PlacementMode.MousePoint:
          popupPlacementPoint = new Point( 0, 0 );
          if( popupControl != null )
          {
            // get the coordinates of cursor relative to the popup control
            Point cursorPoint = Mouse.GetPosition( popupControl );
            // get the absolute position of cursor
            var absoluteCursorPoint = new Point( popupControlPoint.X + cursorPoint.X, popupControlPoint.Y + cursorPoint.Y );
            double rightPoint = popupControlPoint.X + popupControl.ActualWidth;
            // Here the height and width checks use the cursor's screen position rather than the
            // control's, though rightPoint still comes from the control's right edge.
            if( ( SystemParameters.PrimaryScreenHeight - absoluteCursorPoint.Y ) < dropDownHeight )
            {
              popupPlacementPoint.Y = 1;
            }
            if( ( absoluteCursorPoint.X >= 0 && ( SystemParameters.PrimaryScreenWidth - absoluteCursorPoint.X ) < dropDownWidth )
                  || ( ( absoluteCursorPoint.X < 0 ) && ( rightPoint < 0 ) && ( -rightPoint < dropDownWidth ) )
                  || ( ( absoluteCursorPoint.X < 0 ) && ( rightPoint >= 0 ) && ( absoluteCursorPoint.X + rightPoint ) < 0 ) )
            {
              popupPlacementPoint.X = 1;
            }
          }
          break;
      }

      // Modes without a case above, such as Absolute and AbsolutePoint, return (0,0).
      return popupPlacementPoint;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      throw new System.NotImplementedException();
    }

    #endregion

  }
}
