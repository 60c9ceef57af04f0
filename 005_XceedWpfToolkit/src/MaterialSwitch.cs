/*
 * Extends a toggle switch so the thumb's solid background colour fades between its unchecked and
 * checked brushes whenever IsChecked changes. The slide and track animations from the base class
 * are stretched to the same 400 ms with a quadratic ease. After the template is applied, the thumb
 * part is cached, and every colour write goes through that reference. Colour handling happens only
 * while ThumbStyle still comes from the default style, so a custom thumb style is left untouched.
 * A chain of accent properties shared with MaterialButton turns an accent enum into an accent
 * brush and then a foreground brush.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Combines ToggleSwitch's checked-state logic with the accent brushes required by
    /// IMaterialBrushes.
    /// </summary>
    public class MaterialSwitch : ToggleSwitch, IMaterialBrushes
    {
        #region members

        /// <summary>
        /// Name the template must give the thumb element. If no element by this name is a Thumb,
        /// every colour update is skipped.
        /// </summary>
        private const string PART_Thumb = @"PART_Thumb";
        /// <summary>
        /// One duration shared by the thumb colour fade and both overridden base animations, so
        /// they start and finish together.
        /// </summary>
        private const double AnimationDurationInMS = 400;
        
        /// <summary>
        /// Stays null until OnApplyTemplate finds the part; each writer checks for null before
        /// touching it.
        /// </summary>
        private Thumb _thumb;

        #endregion

        #region Constructors

        static MaterialSwitch()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialSwitch ), new FrameworkPropertyMetadata( typeof( MaterialSwitch ) ) );
        }

        /// <summary>
        /// Loaded can fire again when the control is re-added to a tree. The handler only acts
        /// while ThumbHeight is still zero, so later loads keep the first computed value.
        /// </summary>
        public MaterialSwitch()
        {
            Loaded += MaterialSwitch_Loaded;
        }


        #endregion //Constructors
        
        #region Public Properties

        #region ThumbCheckedBackground

        /// <summary>
        /// Defaults to null. While it is null or not a SolidColorBrush, AnimateThumbColor does
        /// nothing on toggle.
        /// </summary>
        public static readonly DependencyProperty ThumbCheckedBackgroundProperty =
                     DependencyProperty.Register
                     (
                         "ThumbCheckedBackground",
                         typeof( Brush ),
                         typeof( MaterialSwitch ),
                         new UIPropertyMetadata( null, OnThumbCheckedBackgroundChanged )
                     );

        public Brush ThumbCheckedBackground
        {
            get
            {
                return ( Brush )GetValue( ThumbCheckedBackgroundProperty );
            }
            set
            {
                SetValue( ThumbCheckedBackgroundProperty, value );
            }
        }

        static void OnThumbCheckedBackgroundChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
             ( d as MaterialSwitch ).OnThumbCheckedBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
        }

        /// <summary>
        /// Applies a new checked brush immediately only while the switch is checked. Otherwise the
        /// value is picked up by the next toggle animation. The thumb receives a fresh brush built
        /// from the colour, so it never shares this property's brush instance, which the animation
        /// later clones and mutates.
        /// </summary>
        protected virtual void OnThumbCheckedBackgroundChanged( Brush oldValue, Brush newValue )
        {
            if( IsUsingDefaultThumbStyle() && IsChecked.HasValue && IsChecked == true && newValue is SolidColorBrush && _thumb != null )
                _thumb.SetCurrentValue( Control.BackgroundProperty, new SolidColorBrush( ( newValue as SolidColorBrush ).Color ) );
        }

        #endregion
        
        #endregion //Public Properties

        #region Base Class Overrides

        #region OnApplyTemplate

        /// <summary>
        /// Sets the thumb's starting colour without animation. A null IsChecked (indeterminate)
        /// uses ThumbBackground, the same as unchecked. SetCurrentValue is used so any binding or
        /// style setter on the thumb's Background is not removed.
        /// </summary>
        public override void OnApplyTemplate()
        { 
            base.OnApplyTemplate();

            _thumb = Template.FindName( PART_Thumb, this ) as Thumb;

            if( IsUsingDefaultThumbStyle() && _thumb != null)
                _thumb.SetCurrentValue( Control.BackgroundProperty, ( IsChecked.HasValue && IsChecked.Value ) ? ThumbCheckedBackground : ThumbBackground );
        }

        #endregion

        #region OnCheckedValueChanged

        /// <summary>
        /// Calls the base first so its own state handling runs before the colour fade starts. A
        /// null newValue leads AnimateThumbColor to leave the colour unchanged.
        /// </summary>
        protected override void OnIsCheckedValueChanged( bool? oldValue, bool? newValue )
        {
            base.OnIsCheckedValueChanged( oldValue, newValue );

            if( IsUsingDefaultThumbStyle() )
                AnimateThumbColor( newValue, AnimationDurationInMS );
        }

        #endregion

        #region GetBackgroundAnimation()

        /// <summary>
        /// If the base returns a DoubleAnimation, it is retimed in place to 400 ms with an
        /// ease-in-out of power 2. A timeline of any other type comes back from the "as" cast as
        /// null.
        /// </summary>
        protected override AnimationTimeline GetBackgroundAnimation()
        {
            DoubleAnimation animation = base.GetBackgroundAnimation() as DoubleAnimation;

            if( animation != null )
            {
                animation.Duration = TimeSpan.FromMilliseconds( AnimationDurationInMS );
                animation.EasingFunction = new PowerEase()
                {
                    Power = 2,
                    EasingMode = EasingMode.EaseInOut
                };
            }

            return animation;
        }

        #endregion

        #region GetThumbAnimation()

        /// <summary>
        /// Applies the same 400 ms, power-2 ease-in-out retiming as the background animation, so
        /// the thumb's slide and the track change move in step.
        /// </summary>
        protected override AnimationTimeline GetThumbAnimation()
        {
            DoubleAnimation animation = base.GetThumbAnimation() as DoubleAnimation;

            if( animation != null )
            {
                animation.Duration = TimeSpan.FromMilliseconds( AnimationDurationInMS );
                animation.EasingFunction = new PowerEase()
                {
                    Power = 2,
                    EasingMode = EasingMode.EaseInOut
                };
            }

            return animation;
        }

        #endregion

        #region OnThumbBackgroundChanged

        /// <summary>
        /// Mirror of the checked-brush handler: a new unchecked brush is copied onto the thumb
        /// right away only while IsChecked is false.
        /// </summary>
        protected override void OnThumbBackgroundChanged( Brush oldValue, Brush newValue )
        {
            if( IsUsingDefaultThumbStyle() && IsChecked.HasValue && IsChecked == false && newValue is SolidColorBrush && _thumb != null )
                _thumb.SetCurrentValue( Control.BackgroundProperty, new SolidColorBrush( ( newValue as SolidColorBrush ).Color ) );
        }

        #endregion

        #region OnCreateAutomationPeer()

        /// <summary>
        /// Replaces the base class's automation peer with a GenericAutomationPeer for this control.
        /// </summary>
        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer( this );
        }

        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// Runs only when both thumb brushes are solid and the state is known. For example, if
        /// unchecked is grey and checked is blue, switching to checked fades the thumb's current
        /// colour to blue over animationDuration ms.
        /// </summary>
        private void AnimateThumbColor( bool? isChecked, double animationDuration )
        {
            if( ThumbBackground is SolidColorBrush && ThumbCheckedBackground is SolidColorBrush && isChecked.HasValue )
            {
                Color resultColor = isChecked.Value
                                        ? ( ThumbCheckedBackground as SolidColorBrush ).Color
                                        : ( ThumbBackground as SolidColorBrush ).Color;

                if( _thumb != null )
                {
                    Storyboard storyboard = new Storyboard();

                    // The brush currently on the thumb may be frozen or shared with a property
                    // value, and animating such a brush would fail or recolour the shared brush.
                    // Cloning gives the animation an unfrozen brush of its own.
                    _thumb.SetCurrentValue( Control.BackgroundProperty, _thumb.Background.Clone() );

                    var animation = new ColorAnimation( resultColor, TimeSpan.FromMilliseconds( animationDuration ) );

                    Storyboard.SetTarget( animation, _thumb );
                    // The indexed path resolves to Background.Color, so the animation changes the
                    // colour inside the cloned brush rather than replacing the brush.
                    Storyboard.SetTargetProperty( animation, new PropertyPath( "(0).(1)", BackgroundProperty, SolidColorBrush.ColorProperty ) );

                    storyboard.Children.Add( animation );

                    // The lambda captures this run's target colour, so each completion writes the
                    // colour its own animation was heading to.
                    storyboard.Completed += ( s, e ) => ThumbColorAnimation_Completed( storyboard, resultColor );
                    storyboard.Begin( this );
                }
            }
        }

        /// <summary>
        /// True only while ThumbStyle's base value comes from the theme's default style. A local
        /// value, a style setter or a template binding makes it false, and every thumb colour
        /// change is then skipped.
        /// </summary>
        private bool IsUsingDefaultThumbStyle()
        {
            return DependencyPropertyHelper.GetValueSource( this, ThumbStyleProperty ).BaseValueSource == BaseValueSource.DefaultStyle;
        }
        #endregion

        #region Events handlers

        /// <summary>
        /// Once the fade ends, a new solid brush with the final colour replaces the animated clone.
        /// The storyboard parameter is not read.
        /// </summary>
        private void ThumbColorAnimation_Completed( Storyboard storyboard, Color finalColor )
        {
            if( _thumb != null )
                _thumb.SetCurrentValue( Control.BackgroundProperty, new SolidColorBrush( finalColor ) );
        }

        /// <summary>
        /// For example, an ActualHeight of 30 gives a ThumbHeight of 39.
        /// </summary>
        private void MaterialSwitch_Loaded( object sender, RoutedEventArgs e )
        {
            // We want to change the ThumbHeight according to the height;
            // Only if this property was not already set.
            if( ThumbHeight == 0 )
                SetCurrentValue( ThumbHeightProperty, ActualHeight * 1.3 );
        }

        #endregion //Events handlers

        #region IMaterialBrushes

        #region MaterialAccent

        /// <summary>
        /// AddOwner reuses MaterialButton's property identifier with new metadata for this type, so
        /// the same attached value and styles apply to both controls.
        /// </summary>
        public static readonly DependencyProperty MaterialAccentProperty = Xceed.Wpf.Toolkit.MaterialButton.MaterialAccentProperty.AddOwner( typeof( MaterialSwitch ),
             new UIPropertyMetadata( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

        public MaterialAccentEnum MaterialAccent
        {
            get
            {
                return ( MaterialAccentEnum )GetValue( MaterialAccentProperty );
            }
            set
            {
                SetValue( MaterialAccentProperty, value );
            }
        }

        static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( d as MaterialSwitch ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
        }

        /// <summary>
        /// First link of the chain: a new accent sets MaterialAccentBrush, whose own callback then
        /// sets MaterialForeground.
        /// </summary>
        protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
        {
            SetCurrentValue( MaterialAccentBrushProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
        }

        #endregion

        #region MaterialAccentBrush

        /// <summary>
        /// The default is derived from the default accent, because change callbacks do not run for
        /// metadata defaults; this keeps the brush consistent with MaterialAccent's initial value.
        /// </summary>
        public static readonly DependencyProperty MaterialAccentBrushProperty = Xceed.Wpf.Toolkit.MaterialButton.MaterialAccentBrushProperty.AddOwner( typeof( MaterialSwitch ),
             new UIPropertyMetadata( MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );

        public Brush MaterialAccentBrush
        {
            get
            {
                return ( Brush )GetValue( MaterialAccentBrushProperty );
            }
            set
            {
                SetValue( MaterialAccentBrushProperty, value );
            }
        }

        static void OnMaterialAccentBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( d as MaterialSwitch ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
        }

        /// <summary>
        /// Derives the foreground from whichever brush is now the accent. A brush set directly,
        /// without changing MaterialAccent, still updates the foreground.
        /// </summary>
        protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
        {
            SetCurrentValue( MaterialForegroundProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
        }

        #endregion

        #region MaterialForeground

        /// <summary>
        /// Like the accent brush, the default foreground is computed from the default accent so the
        /// three properties agree before any change occurs.
        /// </summary>
        public static readonly DependencyProperty MaterialForegroundProperty = Xceed.Wpf.Toolkit.MaterialButton.MaterialForegroundProperty.AddOwner( typeof( MaterialSwitch ),
             new UIPropertyMetadata( MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

        public Brush MaterialForeground
        {
            get
            {
                return ( Brush )GetValue( MaterialForegroundProperty );
            }
            set
            {
                SetValue( MaterialForegroundProperty, value );
            }
        }

        #endregion


        #endregion
    }
}
