/*
 * Hosts one UIElement in a templated ContentPanel and drives a ReflectionBorder from the same
 * template. OnApplyTemplate finds both parts, copies Child and ShowReflection into them, hooks the
 * holder's resize and builds the fading opacity mask. After that, the property-changed callbacks
 * push new values straight into those parts; before the template exists they do nothing. Card
 * resizes give the holder the full width and half the height. Holder resizes size the reflection
 * border to the content actually shown. Child can also be filled from XAML content, with plain
 * text wrapped in a Label.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.IO;

namespace Xceed.Wpf.Toolkit
{
    [ContentProperty( "Child" )]
    public class PileFlowCard : Control, IAddChild
    {
        #region Members

        /// <summary>
        /// Both names are looked up with GetTemplateChild in OnApplyTemplate, and a template
        /// lacking either part makes that method throw.
        /// </summary>
        private const string c_sContentHolderName = "ContentPanel";
        private const string c_sReflectionBorderName = "ReflectionBorder";

        /// <summary>
        /// A Child change reaches the content holder only once the template is applied; until then
        /// OnApplyTemplate does the copy itself.
        /// </summary>
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register( "Child", typeof( UIElement ), typeof( PileFlowCard ), new PropertyMetadata( null, new PropertyChangedCallback( OnContentChanged ) ) );
        public static readonly DependencyProperty ShowReflectionProperty = DependencyProperty.Register( "ShowReflection", typeof( bool ), typeof( PileFlowCard ), new PropertyMetadata( true, new PropertyChangedCallback( OnShowReflectionChanged ) ) );
        /// <summary>
        /// Both opacity properties go through a coerce check that throws InvalidDataException
        /// outside 0..1, so a bad value is rejected, not clamped; by default the mask fades from
        /// 0.58 down to 0.
        /// </summary>
        public static readonly DependencyProperty BeginReflectionOpacityProperty = DependencyProperty.Register( "BeginReflectionOpacity", typeof( double ), typeof( PileFlowCard ), new PropertyMetadata( 0.58, new PropertyChangedCallback( OnReflectionOpacityChanged ), new CoerceValueCallback( OnCoerceReflectionOpacityChanged ) ) );
        public static readonly DependencyProperty EndReflectionOpacityProperty = DependencyProperty.Register( "EndReflectionOpacity", typeof( double ), typeof( PileFlowCard ), new PropertyMetadata( 0.0, new PropertyChangedCallback( OnReflectionOpacityChanged ), new CoerceValueCallback( OnCoerceReflectionOpacityChanged ) ) );

        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs, which is why every callback and
        /// handler tests them first.
        /// </summary>
        private ContentControl m_ContentHolder;
        private Border m_ReflectionBorder;

        #endregion



        #region Properties

        [DefaultValue( "" )]
        public virtual UIElement Child
        {
            get
            {
                return ( ( UIElement )( this.GetValue( ChildProperty ) ) );
            }
            set
            {
                this.SetValue( ChildProperty, value );
            }
        }

        public bool ShowReflection
        {
            get
            {
                return ( bool )( this.GetValue( ShowReflectionProperty ) );
            }
            set
            {
                this.SetValue( ShowReflectionProperty, value );
            }
        }

        public double BeginReflectionOpacity
        {
            get
            {
                return ( double )( this.GetValue( BeginReflectionOpacityProperty ) );
            }
            set
            {
                this.SetValue( BeginReflectionOpacityProperty, value );
            }
        }

        public double EndReflectionOpacity
        {
            get
            {
                return ( double )( this.GetValue( EndReflectionOpacityProperty ) );
            }
            set
            {
                this.SetValue( EndReflectionOpacityProperty, value );
            }
        }

        #endregion 



        #region Constructors

        public PileFlowCard()
        {
            // Keeps the content holder sized to the card whenever the card is resized.
            this.SizeChanged += new SizeChangedEventHandler( PileFlowCard_SizeChanged );
        }

        static PileFlowCard()
        {
            // Makes the control take the default style keyed to its own type, which is where the
            // template with the two named parts comes from.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( PileFlowCard ), new FrameworkPropertyMetadata( typeof( PileFlowCard ) ) );
        }

        #endregion 



        #region Methodes

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.m_ContentHolder = this.GetTemplateChild( c_sContentHolderName ) as ContentControl;
            if( this.m_ContentHolder == null )
            {
                throw new Exception( "ContentHolder" );
            }

            this.m_ReflectionBorder = this.GetTemplateChild( c_sReflectionBorderName ) as Border;
            if( this.m_ReflectionBorder == null )
            {
                throw new Exception( c_sReflectionBorderName );
            }

            // Child and ShowReflection may have been set before the template existed, when their
            // callbacks had no part to update, so their current values are applied here.
            this.m_ContentHolder.Content = this.Child;
            // From here on the reflection border follows the holder's actual size.
            this.m_ContentHolder.SizeChanged += new SizeChangedEventHandler( m_ContentHolder_SizeChanged );
            this.m_ReflectionBorder.Visibility = ( ( this.ShowReflection ) ? Visibility.Visible : Visibility.Collapsed );

            this.ApplyReflection();
        }

        private static void OnContentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            PileFlowCard instance = ( d as PileFlowCard );

            if( ( instance != null ) && ( instance.m_ContentHolder != null ) )
            {
                instance.m_ContentHolder.Content = e.NewValue;
            }
        }

        private static void OnShowReflectionChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            PileFlowCard instance = ( d as PileFlowCard );

            if( ( instance != null ) && ( instance.m_ReflectionBorder != null ) )
            {
                instance.m_ReflectionBorder.Visibility = ( ( ( bool )( e.NewValue ) ) ? Visibility.Visible : Visibility.Collapsed );
            }
        }

        private static object OnCoerceReflectionOpacityChanged( DependencyObject d, object baseValue )
        {
            // Values for other types pass through unchanged; for a card, 1.2 or -0.1 throws and
            // 0.58 is returned as is.
            if( !( d is PileFlowCard ) )
                return baseValue;

            double val = ( double )( baseValue );
            if( ( val < 0 ) || ( val > 1 ) )
            {
                throw new InvalidDataException( "Reflection opacity value provided needs to be between 0 and 1." );
            }

            return val;
        }

        private static void OnReflectionOpacityChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            PileFlowCard instance = ( d as PileFlowCard );

            if( ( instance != null ) && ( instance.m_ReflectionBorder != null ) )
            {
                instance.ApplyReflection();
            }
        }

        private void PileFlowCard_SizeChanged( object sender, SizeChangedEventArgs e )
        {
            if( this.m_ContentHolder != null )
            {
                this.m_ContentHolder.MaxWidth = e.NewSize.Width;
                // For example, a 200x300 card gives the holder a maximum and actual size of
                // 200x150, so the content gets the top half.
                this.m_ContentHolder.MaxHeight = ( e.NewSize.Height / 2 );

                this.m_ContentHolder.Width = e.NewSize.Width;
                this.m_ContentHolder.Height = ( e.NewSize.Height / 2 );
            }
        }

        private void m_ContentHolder_SizeChanged( object sender, SizeChangedEventArgs e )
        {
            // Sizes the border to the visible part of the content, the smaller of element and
            // holder in each direction; a 250-wide element in a 200-wide holder gives a 200-wide
            // border.
            if( ( this.m_ReflectionBorder != null ) && ( this.m_ContentHolder.Content != null ) )
            {
                FrameworkElement element = ( this.m_ContentHolder.Content as FrameworkElement );
                if( element != null )
                {
                    double u = Math.Min( element.ActualHeight, this.m_ContentHolder.ActualHeight );
                    double t = Math.Min( element.ActualWidth, this.m_ContentHolder.ActualWidth );

                    this.m_ReflectionBorder.Width = t;
                    this.m_ReflectionBorder.Height = u;

                    double halfY = ( this.ActualHeight / 2 );
                    // If the template gives the border a VisualBrush background with a
                    // ScaleTransform, the transform's center is moved to the middle of the border
                    // so the scale acts around the middle instead of the corner.
                    VisualBrush brush = ( this.m_ReflectionBorder.Background as VisualBrush );
                    if( brush != null )
                    {
                        ScaleTransform transform = ( brush.Transform as ScaleTransform );
                        if( transform != null )
                        {
                            transform.CenterX = ( t / 2 );
                            transform.CenterY = ( u / 2 );
                        }
                    }
                }
            }
        }

        private void ApplyReflection()
        {
            if( this.m_ReflectionBorder != null )
            {
                // Only the alpha of the mask matters: a vertical gradient from top to bottom whose
                // alpha is opacity times 255, rounded by Convert.ToByte, so 0.58 gives 148 at the
                // top and 0 gives 0 at the bottom.
                this.m_ReflectionBorder.OpacityMask = new LinearGradientBrush( Color.FromArgb( System.Convert.ToByte( ( this.BeginReflectionOpacity ) * 255 ), 0, 0, 0 ), Color.FromArgb( System.Convert.ToByte( ( this.EndReflectionOpacity ) * 255 ), 0, 0, 0 ), new Point( 0.5, 0 ), new Point( 0.5, 1 ) );
            }
        }

        void IAddChild.AddChild( object value )
        {
            this.Child = ( value as UIElement );
        }

        void IAddChild.AddText( string text )
        {
            // Text content is wrapped in a new Label that replaces any current Child.
            Label label = new Label();
            label.Content = text;
            this.Child = label;
        }
        #endregion
    }
}
