/*
 * A templated control holding one UIElement as Child, which XAML can fill as direct content
 * through the ContentProperty attribute and IAddChild. Its look comes from the default style keyed
 * to its own type, set in the static constructor.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.Toolkit
{
    [ContentProperty( "Child" )]
    internal class PileFlowLabel : Control, IAddChild
    {
        #region Members

        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register( "Child", typeof( UIElement ), typeof( PileFlowLabel ), new PropertyMetadata( null, new PropertyChangedCallback( OnContentChanged ) ) );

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

        #endregion 



        #region Constructors

        static PileFlowLabel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( PileFlowLabel ), new FrameworkPropertyMetadata( typeof( PileFlowLabel ) ) );
        }

        private static void OnContentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
        }

        #endregion 



        #region Methodes

        void IAddChild.AddChild( object value )
        {
            this.Child = ( value as UIElement );
        }

        void IAddChild.AddText( string text )
        {
            // Plain text becomes the content of a new Label that replaces any current Child.
            Label label = new Label();
            label.Content = text;
            this.Child = label;
        }

        #endregion
    }
}
