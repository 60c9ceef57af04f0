/*
 * A CheckBox with a check-mark brush, a corner radius and the same accent chain as MaterialButton.
 * The three accent properties are MaterialButton's own dependency properties, added to this type
 * with AddOwner. Setting MaterialAccent sets MaterialAccentBrush, which in turn sets
 * MaterialForeground, the same way it works on the button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
    public class MaterialCheckBox : System.Windows.Controls.CheckBox, IMaterialBrushes
    {
        #region Dependency Properties

        public static readonly DependencyProperty CheckMarkBrushProperty
          = DependencyProperty.Register( "CheckMarkBrush", typeof( Brush ), typeof( MaterialCheckBox ), new UIPropertyMetadata( null ) );

        /// <summary>
        /// The default CornerRadius has all four radii at 0.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty
          = DependencyProperty.Register( "CornerRadius", typeof( CornerRadius ), typeof( MaterialCheckBox ), new UIPropertyMetadata( new CornerRadius() ) );
        #endregion // Dependency Properties

        #region Constructors and Destructors

        static MaterialCheckBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialCheckBox ), new FrameworkPropertyMetadata( typeof( MaterialCheckBox ) ) );
        }

        public MaterialCheckBox()
        {
        }

        #endregion // Constructors and Destructors

        #region Properties

        #region CheckMarkBrush Property

        public Brush CheckMarkBrush
        {
            get
            {
                return ( Brush )GetValue( CheckMarkBrushProperty );
            }
            set
            {
                SetValue( CheckMarkBrushProperty, value );
            }
        }
        #endregion

        #region CornerRadius Property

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

        #endregion // Properties

        /// <summary>
        /// AddOwner reuses MaterialButton's identifier, so a setter or binding naming either type's
        /// field targets the same property. The metadata passed here gives this type its own
        /// default and its own change callback.
        /// </summary>
        public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner( typeof( MaterialCheckBox ), new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );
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

        /// <summary>
        /// The metadata is registered for this type, so d is a MaterialCheckBox or a subclass.
        /// </summary>
        private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( d as MaterialCheckBox ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
        }

        /// <summary>
        /// As on the button, SetCurrentValue updates the brush without dropping its binding or
        /// value source. The change then raises OnMaterialAccentBrushChanged below.
        /// </summary>
        protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
        {
            this.SetCurrentValue( MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
        }

        /// <summary>
        /// Declared after MaterialAccentProperty but used in its callback. That works because the
        /// callback runs only on a change, after all static fields are initialized.
        /// </summary>
        public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner( typeof( MaterialCheckBox ), new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialAccentBrush( DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );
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

        private static void OnMaterialAccentBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( d as MaterialCheckBox ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
        }

        /// <summary>
        /// Last step of the chain. MaterialForeground has no callback of its own, so the updates
        /// stop here.
        /// </summary>
        protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
        {
            this.SetCurrentValue( MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
        }

        /// <summary>
        /// The default is derived from DefaultMaterialAccent, like the default MaterialAccentBrush
        /// above, because default values raise no callback that could set it.
        /// </summary>
        public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner( typeof( MaterialCheckBox ), new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.DefaultMaterialAccent ) ) );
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
    }
}
