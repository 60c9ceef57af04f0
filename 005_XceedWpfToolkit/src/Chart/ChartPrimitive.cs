using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Xceed.Wpf.Toolkit.Chart
{
  // The ChartPrimitive class is the base class of all chart primitive objects.
  // It contains the info properties that characterize a renderable object.
  public class ChartPrimitive : ContentControl, INotifyPropertyChanged
  {
    // Used to hold the actual info about the primitive
    private PrimitiveInfoBase m_info = new PrimitiveInfoBase();
    // Construct primitive with data value
    public ChartPrimitive(PrimitiveInfoBase info)
      : this()
    {
      // The chained default constructor has already hooked the mouse handlers, so this only
      // replaces its default info. A null info makes IsHighlighted and IsCovered throw on access.
      m_info = info;
    }

    // Data members
    // Hold the data point used to generate the primitive
    public virtual PrimitiveInfoBase Info
    {
      get
      {
        return m_info;
      }
      internal set
      {
        if (m_info != value)
        {
          // Swapping the info object raises no PropertyChanged, so bound views keep showing the
          // old IsHighlighted and IsCovered values until one of those setters changes them.
          m_info = value;
        }
      }
    }

    private DataPoint m_DataPoint = new DataPoint();
    // Construct point using a default DataPoint
    public ChartPrimitive()
    {
      m_info = new PrimitiveInfoBase();
      //hook mouse event to check some primitives are below the mouse cursor
      AddHandler(UIElement.MouseEnterEvent, new RoutedEventHandler(OnMouseEnter));
      AddHandler(UIElement.MouseLeaveEvent, new RoutedEventHandler(OnMouseLeave));
    }

    // EventHandler
    public event EventHandler HighlightEnter;
    public event EventHandler HighlightLeave;

    void OnMouseEnter(object sender, RoutedEventArgs e)
    {
      // The primitive itself is passed as sender, so one handler can serve many primitives.
      if (HighlightEnter != null)
      {
        HighlightEnter(this, EventArgs.Empty);
      }
    }

    private void OnMouseLeave(object sender, RoutedEventArgs e)
    {
      if (HighlightLeave != null)
      {
        HighlightLeave(this, EventArgs.Empty);
      }
    }

    public bool IsHighlighted
    {
      get
      {
        return m_info.IsHighlighted;
      }
      set
      {
        // A notification goes out only on a real transition, so setting the same value twice
        // notifies once.
        if (value != m_info.IsHighlighted)
        {
          m_info.IsHighlighted = value;
          // The name must match the property exactly, or bindings will not refresh.
          RaisePropertyChanged("IsHighlighted");
        }
      }
    }

    public bool IsCovered
    {
      get
      {
        return m_info.IsCovered;
      }
      set
      {
        if (value != m_info.IsCovered)
        {
          m_info.IsCovered = value;
          RaisePropertyChanged("IsCovered");
        }
      }
    }

    private DataRange m_xRange = new DataRange();
    private DataRange m_yRange = new DataRange();
    // Hold the data point used to generate the primitive
    public virtual DataPoint DataPoint
    {
      get
      {
        return m_DataPoint;
      }
      internal set
      {
        if (m_DataPoint != value)
        {
          m_DataPoint = value;
        }
      }
    }

    protected void RaisePropertyChanged(String propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
  }
}
