using System;
using System.Windows.Media;
using Imaging = System.Windows.Media.Imaging;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Class which allows you to set an background image on your Calendar.
  /// </summary>
  public class MonthlyBackgroundData
  {
    /// <summary>
    /// Zero means no year was given. Only the year-taking constructors set it, and the setter
    /// rejects negative values.
    /// </summary>
    private int _year;
    private int _month;

    /// <summary>
    /// Initializes a new instance of the <see cref="MonthlyBackgroundData"/> class.
    /// </summary>
    public MonthlyBackgroundData()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MonthlyBackgroundData"/> class.
    /// </summary>
    /// <param name="pMonth">The month.</param>
    /// <param name="pImage">The image.</param>
    /// <param name="pOpacity">The opacity.</param>
    public MonthlyBackgroundData( int pMonth, Uri pImage, double pOpacity )
      : this()
    {
      // Month is assigned first so that an out-of-range month throws before the image or opacity
      // is stored.
      Month = pMonth;
      Image = pImage;
      Opacity = pOpacity;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MonthlyBackgroundData"/> class.
    /// </summary>
    /// <param name="pYear">The year.</param>
    /// <param name="pMonth">The month.</param>
    /// <param name="pImage">The image.</param>
    /// <param name="pOpacity">The opacity.</param>
    public MonthlyBackgroundData( int pYear, int pMonth, Uri pImage, double pOpacity )
      : this( pMonth, pImage, pOpacity )
    {
      // The chained constructor has already validated Month before Year is checked.
      Year = pYear;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MonthlyBackgroundData"/> class.
    /// </summary>
    /// <param name="pMonth">The month.</param>
    /// <param name="pbrush">The color or gradient.</param>
    public MonthlyBackgroundData( int pMonth, Brush pbrush )
      : this()
    {
      // An instance built this way carries a brush and no image; Image stays null and Opacity
      // stays 0.
      Month = pMonth;
      Brush = pbrush;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MonthlyBackgroundData"/> class.
    /// </summary>
    /// <param name="pYear">The year.</param>
    /// <param name="pMonth">The month.</param>
    /// <param name="pbrush">The color or gradient.</param>
    public MonthlyBackgroundData( int pYear, int pMonth, Brush pbrush )
      : this( pMonth, pbrush )
    {
      Year = pYear;
    }

    /// <summary>
    /// Gets or sets the brush.
    /// </summary>
    /// <value>The brush.</value>
    public Brush Brush { get; set; }

    /// <summary>
    /// Gets or sets the month.
    /// </summary>
    /// <value>The month.</value>
    public int Month
    {
      get
      {
        return _month;
      }
      set
      {
        // The range check runs only when the value changes. Setting 0 on a new instance, whose
        // field still holds 0, therefore does not throw, so 0 remains possible as an unset month.
        // Any other value outside 1 to 12 throws, and the stored value is left unchanged.
        if( value != _month )
        {
          // The message is passed as the paramName argument of ArgumentOutOfRangeException, so it
          // is reported as the parameter name, not as the exception message.
          if( ( value < 1 ) || ( value > 12 ) )
            throw new ArgumentOutOfRangeException( "MonthlyBackgroundData should target a month between 1 and 12." );

          _month = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the image.
    /// </summary>
    /// <value>The image.</value>
    public Uri Image { get; set; }

    /// <summary>
    /// Gets or sets the opacity.
    /// </summary>
    /// <value>The opacity.</value>
    public double Opacity { get; set; }

    /// <summary>
    /// Gets or sets the year.
    /// </summary>
    /// <value>The year.</value>
    public int Year
    {
      get
      {
        return _year;
      }
      set
      {
        // Setting the value it already holds is a no-op and skips the check. A year of 0 is
        // accepted even though the message says "greater than 0"; only negative years throw.
        if( value != _year )
        {
          if( value < 0 )
            throw new ArgumentOutOfRangeException( "MonthlyBackgroundData should target a year greater than 0." );

          _year = value;
        }
      }
    }
  }

}
