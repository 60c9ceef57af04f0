// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: MaterialDropDown); not the library's code.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// A button whose click opens a popup with DropDownContent. The template holds a ToggleButton
  /// and a Popup bound to IsOpen; Escape or a click outside closes it.
  /// </summary>
  [TemplatePart( Name = PART_Popup, Type = typeof( Popup ) )]
  public class DropDownButton : ContentControl
  {
    private const string PART_Popup = "PART_Popup";
    private Popup _popup;

    static DropDownButton()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof( DropDownButton ), new FrameworkPropertyMetadata( typeof( DropDownButton ) ) );
    }

    public DropDownButton()
    {
      this.KeyDown += this.DropDownButton_KeyDown;
    }

    public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register( "DropDownContent", typeof( object ), typeof( DropDownButton ), new UIPropertyMetadata( null ) );
    public object DropDownContent
    {
      get { return GetValue( DropDownContentProperty ); }
      set { SetValue( DropDownContentProperty, value ); }
    }

    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register( "IsOpen", typeof( bool ), typeof( DropDownButton ),
      new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault ) );
    public bool IsOpen
    {
      get { return ( bool )GetValue( IsOpenProperty ); }
      set { SetValue( IsOpenProperty, value ); }
    }

    public override void OnApplyTemplate()
    {
      if( _popup != null )
      {
        _popup.Closed -= this.Popup_Closed;
      }

      base.OnApplyTemplate();

      _popup = this.GetTemplateChild( PART_Popup ) as Popup;
      if( _popup != null )
      {
        _popup.Closed += this.Popup_Closed;
      }
    }

    private void Popup_Closed( object sender, System.EventArgs e )
    {
      // A popup that closes itself (StaysOpen false, click outside) closes the drop-down too.
      this.SetCurrentValue( IsOpenProperty, false );
    }

    private void DropDownButton_KeyDown( object sender, KeyEventArgs e )
    {
      if( e.Key == Key.Escape && this.IsOpen )
      {
        this.SetCurrentValue( IsOpenProperty, false );
        e.Handled = true;
      }
    }
  }
}
