/*
 * Provides one clickable icon in a Rating control. It is a ButtonBase that carries its own brush,
 * padding, stroke and icon-type properties. These are registered on RatingItem with the same
 * defaults as Rating's properties of the same names. Rating creates each item with a 1-based Index
 * through the constructor. Its mouse-down handler reads that Index, together with IsMouseOver, to
 * compute the rating value.
 */
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.UIAutomation;

namespace Xceed.Wpf.Toolkit
{
  public class RatingItem : System.Windows.Controls.Primitives.ButtonBase
  {
    #region Members

    /// <summary>
    /// This and the other appearance properties here are separate dependency properties from
    /// Rating's same-named ones. Setting a value on the Rating does not, by itself in this class,
    /// change an item's value.
    /// </summary>
    public static readonly DependencyProperty ActiveBorderColorProperty = DependencyProperty.Register(
      "ActiveBorderColor",
      typeof( Brush ),
      typeof( RatingItem ),
      new PropertyMetadata( Brushes.Black ) );
    public static readonly DependencyProperty ActiveFillColorProperty = DependencyProperty.Register(
      "ActiveFillColor",
      typeof( Brush ),
      typeof( RatingItem ),
      new PropertyMetadata( Brushes.Orange ) );
    public static readonly DependencyProperty CustomPathProperty = DependencyProperty.Register(
      "CustomPath",
      typeof(string),
      typeof( RatingItem ),
      new PropertyMetadata("" ) );
    public static readonly DependencyProperty HoverBorderColorProperty = DependencyProperty.Register(
      "HoverBorderColor",
      typeof( Brush ),
      typeof( RatingItem ),
      new PropertyMetadata( Brushes.Red ) );
    public static readonly DependencyProperty HoverFillColorProperty = DependencyProperty.Register(
      "HoverFillColor",
      typeof( Brush ),
      typeof( RatingItem ),
      new PropertyMetadata( Brushes.Yellow ) );
    public static readonly DependencyProperty IconPaddingProperty = DependencyProperty.Register(
      "IconPadding",
      typeof( double ),
      typeof( RatingItem ),
      new PropertyMetadata( 2.0 ) );
    public static readonly DependencyProperty IconStrokeThicknessProperty = DependencyProperty.Register(
      "IconStrokeThickness",
      typeof( double ),
      typeof( RatingItem ),
      new PropertyMetadata( 1.0) );
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
      "IconType",
      typeof( RatingIconType ),
      typeof( RatingItem ),
      new PropertyMetadata( RatingIconType.Star ) );
    public static readonly DependencyProperty InactiveBorderColorProperty = DependencyProperty.Register(
      "InactiveBorderColor",
      typeof( Brush ),
      typeof( RatingItem ),
      new PropertyMetadata( Brushes.Blue ) );
    public static readonly DependencyProperty InactiveFillColorProperty = DependencyProperty.Register(
      "InactiveFillColor",
      typeof( Brush ),
      typeof( RatingItem ),
      new PropertyMetadata( Brushes.AliceBlue ) );
    /// <summary>
    /// The registered default of 0 is never the value of items built by Rating, because the
    /// constructor always assigns the position passed in (1 through ItemCount). Rating's click
    /// handler treats Index as that 1-based position when computing Value.
    /// </summary>
    public static readonly DependencyProperty IndexProperty = DependencyProperty.Register(
      "Index",
      typeof( int ),
      typeof( RatingItem ),
      new PropertyMetadata( 0 ) );

    #endregion 

    #region Properties

    public Brush ActiveBorderColor
    {
      get { return ( Brush )GetValue( ActiveBorderColorProperty ); }
      set { SetValue( ActiveBorderColorProperty, value ); }
    }
    public Brush ActiveFillColor
    {
      get { return ( Brush )GetValue( ActiveFillColorProperty ); }
      set { SetValue( ActiveFillColorProperty, value ); }
    }
    public string CustomPath
    {
      get { return ( string )GetValue( CustomPathProperty ); }
      set { SetValue( CustomPathProperty, value ); }
    }
    public Brush HoverBorderColor
    {
      get { return ( Brush )GetValue( HoverBorderColorProperty ); }
      set { SetValue( HoverBorderColorProperty, value ); }
    }
    public Brush HoverFillColor
    {
      get { return ( Brush )GetValue( HoverFillColorProperty ); }
      set { SetValue( HoverFillColorProperty, value ); }
    }
    public double IconPadding
    {
      get { return ( double )GetValue( IconPaddingProperty ); }
      set { SetValue( IconPaddingProperty, value ); }
    }
    public double IconStrokeThickness
    {
      get { return ( double )GetValue( IconStrokeThicknessProperty ); }
      set { SetValue( IconStrokeThicknessProperty, value ); }
    }
    public RatingIconType IconType
    {
      get { return ( RatingIconType )GetValue( IconTypeProperty ); }
      set { SetValue( IconTypeProperty, value ); }
    }
    public Brush InactiveBorderColor
    {
      get { return ( Brush )GetValue( InactiveBorderColorProperty ); }
      set { SetValue( InactiveBorderColorProperty, value ); }
    }
    public Brush InactiveFillColor
    {
      get { return ( Brush )GetValue( InactiveFillColorProperty ); }
      set { SetValue( InactiveFillColorProperty, value ); }
    }
    public int Index
    {
      get { return ( int )GetValue( IndexProperty ); }
      set { SetValue( IndexProperty, value ); }
    }

    #endregion 

    #region Constructors

    static RatingItem()
    {
      // Makes WPF look up the default style keyed by RatingItem instead of the ButtonBase style,
      // so the look of the item comes from that style.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( RatingItem ), new FrameworkPropertyMetadata( typeof( RatingItem ) ) );
    }
    /// <summary>
    /// There is no parameterless constructor, so every item must be given its position in code.
    /// XAML cannot create a RatingItem as a plain element.
    /// </summary>
    public RatingItem( int pIndex ) : base()
    {
      Index = pIndex;
    }

    #endregion

    #region Methods

    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
        // Supplies a RatingItemAutomationPeer instead of the peer that ButtonBase would otherwise
        // create for accessibility clients.
        return new RatingItemAutomationPeer(this);
    }

    #endregion
  }
}
