/*
 * Wraps one hamburger menu entry and plays its entry animation when the owning
 * MaterialHamburgerMenu calls Animate. OnApplyTemplate caches the template's root border, which is
 * the element that slides. Animate builds one storyboard that snaps the border off-screen along
 * the menu's axis, then slides it back to zero while the whole item fades in, both after a delay
 * that grows with the item's index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The template must contain a Border named PART_RootBorder for Animate to do anything.
  /// </summary>
  [TemplatePart( Name = PART_RootBorder, Type = typeof( Border ) )]
  public class MaterialHamburgerMenuItem : ContentControl
  {
    private const String PART_RootBorder = "PART_RootBorder";
    /// <summary>
    /// Length of the fade-in; for the last item of a menu the fade ends at 250 + index × 60 + 350
    /// ms.
    /// </summary>
    private const double FadeInDurationnInMS = 350d;
    /// <summary>
    /// Used both as the base delay before an item moves and as the length of the slide back into
    /// place.
    /// </summary>
    private const double MoveDurationInMS = 250d;
    /// <summary>
    /// Extra start delay added per item index; for example, item 3 starts moving at 250 + 3 × 60 =
    /// 430 ms.
    /// </summary>
    private const double DelayDurationInMS = 60d;

    /// <summary>
    /// Cached from the template in OnApplyTemplate; null if the template lacks PART_RootBorder,
    /// which makes Animate return without animating.
    /// </summary>
    private Border _rootBorder;

    static MaterialHamburgerMenuItem()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialHamburgerMenuItem ), new FrameworkPropertyMetadata( typeof( MaterialHamburgerMenuItem ) ) );
    }

    public MaterialHamburgerMenuItem()
    {
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      _rootBorder = Template.FindName( PART_RootBorder, this ) as Border;

      // A Separator entry gets a transparent background so it does not show the item's highlight
      // fill.
      if( Content is Separator )
        Background = Brushes.Transparent;
    }

    internal void Animate( HamburgerLocation location, double menuWidth, double menuHeight, int delay )
    {
      if( _rootBorder == null )
        return;

      Storyboard sb = new Storyboard();

      // Start offset equals the full menu size, pointing toward the menu's edge. Example: a Left
      // menu 300 wide gives −300 on X, a Right menu gives +300, and a Top menu 400 high gives −400
      // on Y.
      double from = ( location == HamburgerLocation.Left ? -menuWidth : menuWidth );
      if( location == HamburgerLocation.Top
          || location == HamburgerLocation.Bottom )
        from = ( location == HamburgerLocation.Top ? -menuHeight : menuHeight );
      // A zero-length animation that holds the item at its off-screen offset until the slide
      // begins. The property path only resolves when the border's RenderTransform is a
      // TranslateTransform.
      DoubleAnimation da = new DoubleAnimation( from, TimeSpan.FromMilliseconds( 0 ) );

      Storyboard.SetTarget( da, _rootBorder );
      Storyboard.SetTargetProperty( da, new PropertyPath( "(0).(1)"
                                                        , UIElement.RenderTransformProperty
                                                        , ( location == HamburgerLocation.Left || location == HamburgerLocation.Right
                                                                ? TranslateTransform.XProperty
                                                                : TranslateTransform.YProperty ) ) );
      sb.Children.Add( da );

      // The opacity animation targets the item itself rather than the border, so the whole entry
      // fades in over the same delay as the slide.
      DoubleAnimation daOpacity = new DoubleAnimation( 0, 1, TimeSpan.FromMilliseconds( FadeInDurationnInMS ) );
      daOpacity.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
      daOpacity.BeginTime = TimeSpan.FromMilliseconds( MoveDurationInMS + delay * DelayDurationInMS );

      Storyboard.SetTarget( daOpacity, this );
      Storyboard.SetTargetProperty( daOpacity, new PropertyPath( Border.OpacityProperty ) );
      sb.Children.Add( daOpacity );

      // The slide back to offset 0 starts at 250 + index × 60 ms and also lasts 250 ms, easing
      // out.
      DoubleAnimation da2 = new DoubleAnimation( 0, TimeSpan.FromMilliseconds( MoveDurationInMS ) );
      da2.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
      da2.BeginTime = TimeSpan.FromMilliseconds( MoveDurationInMS + delay * DelayDurationInMS );

      Storyboard.SetTarget( da2, _rootBorder );
      Storyboard.SetTargetProperty( da2, new PropertyPath( "(0).(1)"
                                                         , UIElement.RenderTransformProperty
                                                         , ( location == HamburgerLocation.Left || location == HamburgerLocation.Right
                                                                 ? TranslateTransform.XProperty
                                                                 : TranslateTransform.YProperty ) ) );
      sb.Children.Add( da2 );

      // Begins the storyboard with this item as the containing object and as controllable, so the
      // animations can later be paused or stopped through it.
      sb.Begin( this, true );
    }
  }
}
