/*
 * Holds the data behind one drawn chart primitive: the X and Y ranges it spans, its DataPoint, its
 * fill brush, its width and height, its content, and its highlight, cover and animation flags.
 * These are plain CLR properties, not dependency properties, so bindings and other listeners learn
 * of changes only through the PropertyChanged event. Each setter compares the new value with the
 * stored one using != and raises that event through OnPropertyChanged, named after the property,
 * when they differ.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Chart
{
  public class PrimitiveInfoBase : DependencyObject, INotifyPropertyChanged
  {
    #region Member Variables

    /// <summary>
    /// Both ranges start as a newly constructed DataRange, so XRange and YRange return that default
    /// object until a caller assigns one.
    /// </summary>
    private DataRange m_xRange = new DataRange();
    private DataRange m_yRange = new DataRange();
    private DataPoint m_dataPoint;
    private Brush m_interior;
    private double m_w;
    private double m_h;
    private object m_content;
    private bool m_bIsHighlighted;
    private bool m_bIsCovered;
    private bool m_useAnimations;

    #endregion //Member Variables

    #region Properties

    public Brush Interior
    {
      get
      {
        return m_interior;
      }
      set
      {
        if( value != m_interior )
        {
          m_interior = value;
          OnPropertyChanged( new PropertyChangedEventArgs( "Interior" ) );
        }
      }
    }

    public DataPoint DataPoint
    {
      get
      {
        return m_dataPoint;
      }
      set
      {
        if( value != m_dataPoint )
        {
          m_dataPoint = value;
          OnPropertyChanged( new PropertyChangedEventArgs( "DataPoint" ) );
        }
      }
    }

    public double W
    {
      get
      {
        return m_w;
      }
      set
      {
        if( value != m_w )
        {
          m_w = value;
        }

        OnPropertyChanged( new PropertyChangedEventArgs( "W" ) );
      }
    }

    public double H
    {
      get
      {
        return m_h;
      }
      set
      {
        // With doubles, NaN != NaN is true, so assigning NaN again after NaN still counts as a
        // change and raises PropertyChanged.
        if( value != m_h )
        {
          m_h = value;
          OnPropertyChanged( new PropertyChangedEventArgs( "H" ) );
        }
      }
    }

    public object Content
    {
      get
      {
        return m_content;
      }
      set
      {
        // Because Content is typed object, != compares references here, so an equal value boxed
        // separately, such as a second boxed 5, still counts as a change and raises the event.
        if( value != m_content )
        {
          m_content = value;
          OnPropertyChanged( new PropertyChangedEventArgs( "Content" ) );
        }
      }
    }

    public bool IsHighlighted
    {
      get
      {
        return m_bIsHighlighted;
      }
      set
      {
        if( value != m_bIsHighlighted )
        {
          m_bIsHighlighted = value;

          OnPropertyChanged( new PropertyChangedEventArgs( "IsHighlighted" ) );
        }
      }
    }

    public bool IsCovered
    {
      get
      {
        return m_bIsCovered;
      }
      set
      {
        if( value != m_bIsCovered )
        {
          m_bIsCovered = value;

          OnPropertyChanged( new PropertyChangedEventArgs( "IsCovered" ) );
        }
      }
    }

    public DataRange XRange
    {
      get
      {
        return m_xRange;
      }
      set
      {
        if( m_xRange != value )
        {
          m_xRange = value;

          OnPropertyChanged( new PropertyChangedEventArgs( "XRange" ) );
        }
      }
    }

    public DataRange YRange
    {
      get
      {
        return m_yRange;
      }
      set
      {
        if( m_yRange != value )
        {
          m_yRange = value;

          OnPropertyChanged( new PropertyChangedEventArgs( "YRange" ) );
        }
      }
    }

    public bool UseAnimations
    {
      get
      {
        return m_useAnimations;
      }
      set
      {
        if( value != m_useAnimations )
        {
          m_useAnimations = value;

          OnPropertyChanged( new PropertyChangedEventArgs( "UseAnimations" ) );
        }
      }
    }

    #endregion //Properties

    /// <summary>
    /// Derived classes can override this to react to any of the properties above, or call it for
    /// their own; with no subscribers it does nothing, and the sender passed is always this
    /// instance.
    /// </summary>
    protected virtual void OnPropertyChanged( PropertyChangedEventArgs e )
    {
      if( PropertyChanged != null )
        PropertyChanged( this, e );
    }

    /// <summary>
    /// Listeners receive the property's name as a plain string literal from its setter, so renaming
    /// a property means updating that literal too.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
