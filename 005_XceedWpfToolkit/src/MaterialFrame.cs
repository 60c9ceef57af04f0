/*
 * A content control that adds nothing but dependency properties for rounded corners, a shadow, and
 * a Z value. None of these properties has a change callback or validation, and nothing in this
 * class reads them. They take effect only through whatever binds to them, such as the control's
 * style or template. Each value lives in the WPF property system, so it can be set from XAML,
 * styles, bindings or animations.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Hosts a single piece of content and leaves all appearance to the default style chosen in the
    /// static constructor.
    /// </summary>
    public class MaterialFrame : ContentControl
    {
        #region Constructors

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up a theme style keyed by this type instead of
        /// reusing ContentControl's. Without it, the base template would be used, and that template
        /// never reads the corner or shadow properties.
        /// </summary>
        static MaterialFrame()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialFrame ), new FrameworkPropertyMetadata( typeof( MaterialFrame ) ) );
        }


        #endregion //Constructors
        #region Public Properties

        #region CornerRadius

        /// <summary>
        /// Registered without metadata, so its default is the CornerRadius struct's default, and a
        /// change requests no measure, arrange or render pass from the property system.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
                     DependencyProperty.Register( "CornerRadius", typeof( CornerRadius ), typeof( MaterialFrame ) );

        public CornerRadius CornerRadius
        {
            get
            {
                return ( CornerRadius )GetValue( CornerRadiusProperty );
            }
            set
            {
                SetValue( CornerRadiusProperty, value );
            }
        }

        #endregion

        #region ShadowBlurRadius

        /// <summary>
        /// Defaults to 13.0. No validation callback is registered, so any double is stored,
        /// including negative values or NaN.
        /// </summary>
        public static readonly DependencyProperty ShadowBlurRadiusProperty =
                     DependencyProperty.Register( "ShadowBlurRadius", typeof( double ), typeof( MaterialFrame ), new FrameworkPropertyMetadata( 13.0 ) );

        public double ShadowBlurRadius
        {
            get
            {
                return ( double )GetValue( ShadowBlurRadiusProperty );
            }
            set
            {
                SetValue( ShadowBlurRadiusProperty, value );
            }
        }

        #endregion

        #region ShadowColor

        /// <summary>
        /// Defaults to opaque black.
        /// </summary>
        public static readonly DependencyProperty ShadowColorProperty =
                     DependencyProperty.Register( "ShadowColor", typeof( Color ), typeof( MaterialFrame ), new FrameworkPropertyMetadata( Colors.Black ) );

        public Color ShadowColor
        {
            get
            {
                return ( Color )GetValue( ShadowColorProperty );
            }
            set
            {
                SetValue( ShadowColorProperty, value );
            }
        }

        #endregion

        #region ShadowDepth

        /// <summary>
        /// Defaults to 8.0 and, like the other shadow values, is stored exactly as set.
        /// </summary>
        public static readonly DependencyProperty ShadowDepthProperty =
                     DependencyProperty.Register( "ShadowDepth", typeof( double ), typeof( MaterialFrame ), new FrameworkPropertyMetadata( 8.0 ) );

        public double ShadowDepth
        {
            get
            {
                return ( double )GetValue( ShadowDepthProperty );
            }
            set
            {
                SetValue( ShadowDepthProperty, value );
            }
        }

        #endregion

        #region ShadowDirection

        /// <summary>
        /// Defaults to 315.0. The value is not normalised here, so 675 stays 675 rather than being
        /// folded into a 0 to 360 range.
        /// </summary>
        public static readonly DependencyProperty ShadowDirectionProperty =
                     DependencyProperty.Register( "ShadowDirection", typeof( double ), typeof( MaterialFrame ), new FrameworkPropertyMetadata( 315.0 ) );

        public double ShadowDirection
        {
            get
            {
                return ( double )GetValue( ShadowDirectionProperty );
            }
            set
            {
                SetValue( ShadowDirectionProperty, value );
            }
        }

        #endregion

        #region ShadowOpacity

        /// <summary>
        /// Defaults to 1.0 and is not clamped, so 1.5 or -0.2 is stored as given.
        /// </summary>
        public static readonly DependencyProperty ShadowOpacityProperty =
                     DependencyProperty.Register( "ShadowOpacity", typeof( double ), typeof( MaterialFrame ), new FrameworkPropertyMetadata( 1.0 ) );

        public double ShadowOpacity
        {
            get
            {
                return ( double )GetValue( ShadowOpacityProperty );
            }
            set
            {
                SetValue( ShadowOpacityProperty, value );
            }
        }

        #endregion

        #region Z

        /// <summary>
        /// Typed as int with a default of -1. SetValue rejects a boxed double such as 2.5 because
        /// it fails the property's type check.
        /// </summary>
        public static readonly DependencyProperty ZProperty =
                     DependencyProperty.Register( "Z", typeof( int ), typeof( MaterialFrame ), new FrameworkPropertyMetadata( -1 ) );

        public int Z
        {
            get
            {
                return ( int )GetValue( ZProperty );
            }
            set
            {
                SetValue( ZProperty, value );
            }
        }

        #endregion


        #endregion //Public Properties
    }
}
