/*
 * Implements a text box whose watermark acts as a floating label. At rest the label sits inside
 * the field; when raised it is shifted up and shrunk to WatermarkScaleFactor, and its foreground
 * switches between WatermarkForeground and WatermarkFocusBrush. The focus and text-change
 * overrides use WatermarkMode to decide when to animate the label up or down. UpdateWatermark
 * snaps it into place without animation after the template is applied, on load, and when the mode
 * or scale factor changes. All moves go through transforms found inside the PART_Watermark
 * presenter's TransformGroup, and a separate callback chain keeps MaterialAccent,
 * MaterialAccentBrush and MaterialForeground in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The template should supply a ContentPresenter named PART_Watermark whose RenderTransform is a
  /// TransformGroup holding a TranslateTransform and a ScaleTransform, because the lookups and
  /// animations below search that group.
  /// </summary>
  [TemplatePart(Name = PART_Watermark, Type = typeof(ContentPresenter))]
  public class MaterialTextField : TextBox, IMaterialBrushes
  {
    private const string PART_Watermark = "PART_Watermark";
    /// <summary>
    /// Length of each position, scale and color animation; at 100 the watermark moves in a tenth of
    /// a second.
    /// </summary>
    private const int AnimationDurationInMS = 100;
    /// <summary>
    /// Set in OnApplyTemplate and null when the template has no matching ContentPresenter, in which
    /// case each animation method returns without doing anything.
    /// </summary>
    private ContentPresenter _watermark;

    public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register(nameof(LineBrush), typeof(Brush), typeof(MaterialTextField), new UIPropertyMetadata(null));
    public static readonly DependencyProperty LineFocusBrushProperty = DependencyProperty.Register(nameof(LineFocusBrush), typeof(Brush), typeof(MaterialTextField), new UIPropertyMetadata(null));
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(object), typeof(MaterialTextField), new UIPropertyMetadata(null));
    public static readonly DependencyProperty WatermarkFocusBrushProperty = DependencyProperty.Register(nameof(WatermarkFocusBrush), typeof(Brush), typeof(MaterialTextField), new UIPropertyMetadata(null));
    public static readonly DependencyProperty WatermarkForegroundProperty = DependencyProperty.Register(nameof(WatermarkForeground), typeof(Brush), typeof(MaterialTextField), new UIPropertyMetadata(null));
    /// <summary>
    /// Defaults to OnFocus; any change re-snaps the watermark through UpdateWatermark.
    /// </summary>
    public static readonly DependencyProperty WatermarkModeProperty = DependencyProperty.Register(nameof(WatermarkMode), typeof(MaterialTextFieldModeEnum), typeof(MaterialTextField), new FrameworkPropertyMetadata(MaterialTextFieldModeEnum.OnFocus, OnWatermarkModeChanged));
    /// <summary>
    /// Size of the raised watermark relative to its rest size, 0.9 by default, so a raised label is
    /// drawn at 90 percent; changes re-snap through UpdateWatermark.
    /// </summary>
    public static readonly DependencyProperty WatermarkScaleFactorProperty = DependencyProperty.Register(nameof(WatermarkScaleFactor), typeof(double), typeof(MaterialTextField), new UIPropertyMetadata(0.9, OnWatermarkScaleFactorChanged));
    public static readonly DependencyProperty WatermarkTemplateProperty = DependencyProperty.Register(nameof(WatermarkTemplate), typeof(DataTemplate), typeof(MaterialTextField), new UIPropertyMetadata(null));

    /// <summary>
    /// Shared with MaterialButton through AddOwner but with this class's own defaults and
    /// callbacks; a change here flows on to MaterialAccentBrush and from there to
    /// MaterialForeground.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(typeof(MaterialTextField), new UIPropertyMetadata(DefaultMaterialBrushes.DefaultMaterialAccent, new PropertyChangedCallback(OnMaterialAccentChanged)));
    public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(typeof(MaterialTextField), new UIPropertyMetadata(DefaultMaterialBrushes.GetMaterialAccentBrush(DefaultMaterialBrushes.DefaultMaterialAccent), new PropertyChangedCallback(OnMaterialAccentBrushChanged)));
    public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(typeof(MaterialTextField), new UIPropertyMetadata(DefaultMaterialBrushes.GetMaterialForeground(DefaultMaterialBrushes.DefaultMaterialAccent)));

    static MaterialTextField()
    {
      // Points the default style lookup at this type, so the control picks up its own themed
      // template rather than the TextBox one.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialTextField), new FrameworkPropertyMetadata(typeof(MaterialTextField)));
    }

    public MaterialTextField()
    {
      // OnTextChanged ignores text set before loading, so the initial watermark position is
      // settled by this handler once the control has loaded.
      Loaded += MaterialTextField_Loaded;
    }

    public Brush LineBrush
    {
      get { return (Brush)GetValue(LineBrushProperty); }
      set { SetValue(LineBrushProperty, value); }
    }

    public Brush LineFocusBrush
    {
      get { return (Brush)GetValue(LineFocusBrushProperty); }
      set { SetValue(LineFocusBrushProperty, value); }
    }

    public object Watermark
    {
      get { return (object)GetValue(WatermarkProperty); }
      set { SetValue(WatermarkProperty, value); }
    }

    public Brush WatermarkFocusBrush
    {
      get { return (Brush)GetValue(WatermarkFocusBrushProperty); }
      set { SetValue(WatermarkFocusBrushProperty, value); }
    }

    public Brush WatermarkForeground
    {
      get { return (Brush)GetValue(WatermarkForegroundProperty); }
      set { SetValue(WatermarkForegroundProperty, value); }
    }

    public MaterialTextFieldModeEnum WatermarkMode
    {
      get { return (MaterialTextFieldModeEnum)GetValue(WatermarkModeProperty); }
      set { SetValue(WatermarkModeProperty, value); }
    }

    private static void OnWatermarkModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((MaterialTextField)d).OnWatermarkModeChanged((MaterialTextFieldModeEnum)e.OldValue, (MaterialTextFieldModeEnum)e.NewValue);
    }

    /// <summary>
    /// Re-snaps without animation because a mode switch can change where the label belongs; for
    /// example, UpdateWatermark treats Disabled as raised even on an empty field.
    /// </summary>
    protected virtual void OnWatermarkModeChanged(MaterialTextFieldModeEnum oldValue, MaterialTextFieldModeEnum newValue)
    {
      UpdateWatermark();
    }

    public double WatermarkScaleFactor
    {
      get { return (double)GetValue(WatermarkScaleFactorProperty); }
      set { SetValue(WatermarkScaleFactorProperty, value); }
    }

    private static void OnWatermarkScaleFactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((MaterialTextField)d).OnWatermarkScaleFactorChanged((double)e.OldValue, (double)e.NewValue);
    }

    protected virtual void OnWatermarkScaleFactorChanged(double oldValue, double newValue)
    {
      UpdateWatermark();
    }

    public DataTemplate WatermarkTemplate
    {
      get { return (DataTemplate)GetValue(WatermarkTemplateProperty); }
      set { SetValue(WatermarkTemplateProperty, value); }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Null when the template lacks the part or it is not a ContentPresenter; UpdateWatermark
      // then finds no transforms and changes nothing.
      _watermark = Template.FindName(PART_Watermark, this) as ContentPresenter;
      UpdateWatermark();
    }

    /// <summary>
    /// In OnFocus mode, gaining focus raises the label even when the field is empty. The focus
    /// brush is applied in every mode except OnTyping, and in OnTyping only when text is already
    /// present, so an empty OnTyping field keeps its normal watermark color until the user types.
    /// </summary>
    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      base.OnGotKeyboardFocus(e);
      if (WatermarkMode == MaterialTextFieldModeEnum.OnFocus)
      {
        AnimateWatermarkUp();
      }
      if ((WatermarkMode != MaterialTextFieldModeEnum.OnTyping) || (!string.IsNullOrEmpty(Text)))
      {
        AnimateWatermarkBrush(WatermarkFocusBrush);
      }
    }

    /// <summary>
    /// Lowering is requested only in OnFocus mode, and AnimateWatermarkDown itself skips it when
    /// text is present, so a filled field keeps its raised label; the color returns to
    /// WatermarkForeground in every mode.
    /// </summary>
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      base.OnLostKeyboardFocus(e);
      if (WatermarkMode == MaterialTextFieldModeEnum.OnFocus)
      {
        AnimateWatermarkDown();
      }
      AnimateWatermarkBrush(WatermarkForeground);
    }

    /// <summary>
    /// Text changes made before Loaded are ignored here and picked up by the Loaded handler
    /// instead.
    /// </summary>
    protected override void OnTextChanged(TextChangedEventArgs e)
    {
      base.OnTextChanged(e);
      if (!IsLoaded)
      {
        return;
      }
      // Reacts on every edit in OnTyping mode, but in OnFocus mode only while focus is elsewhere,
      // such as text set from code or a binding. With focus inside, an OnFocus label is already
      // handled by the focus overrides, and Disabled mode does not react here.
      if ((WatermarkMode == MaterialTextFieldModeEnum.OnTyping) || ((WatermarkMode == MaterialTextFieldModeEnum.OnFocus) && (!IsKeyboardFocusWithin)))
      {
        // Empty text lowers the label and restores its normal color; any text raises it and
        // applies the focus brush.
        if (string.IsNullOrEmpty(Text))
        {
          AnimateWatermarkDown();
          AnimateWatermarkBrush(WatermarkForeground);
        }
        else
        {
          AnimateWatermarkUp();
          AnimateWatermarkBrush(WatermarkFocusBrush);
        }
      }
    }

    /// <summary>
    /// Exposes the control to UI Automation through the toolkit's generic peer.
    /// </summary>
    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
      return new GenericAutomationPeer(this);
    }

    /// <summary>
    /// Snaps the watermark into position with SetCurrentValue instead of animating it, so bindings
    /// on the transforms are not replaced. It does nothing before initialization finishes or while
    /// the template part or its transforms are missing.
    /// </summary>
    private void UpdateWatermark()
    {
      if (!IsInitialized)
      {
        return;
      }
      // Text present or Disabled mode selects the raised position, shifted up by
      // GetWatermarkYOffset and scaled to WatermarkScaleFactor; otherwise the label rests at
      // offset 0 and scale 1.
      if ((!string.IsNullOrEmpty(Text)) || (WatermarkMode == MaterialTextFieldModeEnum.Disabled))
      {
        var translateTransform = GetWatermarkTranslateTransform();
        translateTransform?.SetCurrentValue(TranslateTransform.YProperty, GetWatermarkYOffset());
        var scaleTransform = GetWatermarkScaleTransform();
        if (scaleTransform != null)
        {
          scaleTransform.SetCurrentValue(ScaleTransform.ScaleXProperty, WatermarkScaleFactor);
          scaleTransform.SetCurrentValue(ScaleTransform.ScaleYProperty, WatermarkScaleFactor);
        }
      }
      else
      {
        var translateTransform = GetWatermarkTranslateTransform();
        translateTransform?.SetCurrentValue(TranslateTransform.YProperty, 0.0);
        var scaleTransform = GetWatermarkScaleTransform();
        if (scaleTransform != null)
        {
          scaleTransform.SetCurrentValue(ScaleTransform.ScaleXProperty, 1.0);
          scaleTransform.SetCurrentValue(ScaleTransform.ScaleYProperty, 1.0);
        }
      }
    }

    /// <summary>
    /// Returns the first TranslateTransform in the watermark's TransformGroup, or null when there
    /// is no watermark, the RenderTransform is not a TransformGroup, or the group holds none.
    /// </summary>
    private TranslateTransform GetWatermarkTranslateTransform()
    {
      if (_watermark == null)
      {
        return null;
      }
      var transformGroup = _watermark.RenderTransform as TransformGroup;
      if (transformGroup != null)
      {
        foreach (var transform in transformGroup.Children)
        {
          if (transform is TranslateTransform)
          {
            return transform as TranslateTransform;
          }
        }
      }
      return null;
    }

    private ScaleTransform GetWatermarkScaleTransform()
    {
      if (_watermark == null)
      {
        return null;
      }
      var transformGroup = _watermark.RenderTransform as TransformGroup;
      if (transformGroup != null)
      {
        foreach (var transform in transformGroup.Children)
        {
          if (transform is ScaleTransform)
          {
            return transform as ScaleTransform;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Gives the index of that same first TranslateTransform within the group's Children, which the
    /// animation property paths need; -1 stands for not found.
    /// </summary>
    private int GetWatermarkTranslateTransformID()
    {
      if (_watermark == null)
      {
        return -1;
      }
      var transformGroup = _watermark.RenderTransform as TransformGroup;
      if (transformGroup != null)
      {
        for (int i = 0; i < transformGroup.Children.Count; i++)
        {
          if (transformGroup.Children[i] is TranslateTransform)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Same search as GetWatermarkTranslateTransformID, but for the first ScaleTransform.
    /// </summary>
    private int GetWatermarkScaleTransformID()
    {
      if (_watermark == null)
      {
        return -1;
      }
      var transformGroup = _watermark.RenderTransform as TransformGroup;
      if (transformGroup != null)
      {
        for (int i = 0; i < transformGroup.Children.Count; i++)
        {
          if (transformGroup.Children[i] is ScaleTransform)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Distance the raised label moves, proportional to the font size so it clears the text line:
    /// with FontSize 12 the offset is -18, which is 18 units up.
    /// </summary>
    private double GetWatermarkYOffset()
    {
      return -FontSize * 1.5;
    }

    /// <summary>
    /// Animates from the transforms' current values to the raised scale and offset over
    /// AnimationDurationInMS. Callers invoke it whatever the text, so a label that is already
    /// raised just animates in place.
    /// </summary>
    private void AnimateWatermarkUp()
    {
      if (_watermark == null)
      {
        return;
      }
      var storyboard = new Storyboard();
      var translateTransform = GetWatermarkTranslateTransform();
      var scaleTransform = GetWatermarkScaleTransform();

      var scaleAnimationX = new DoubleAnimation(scaleTransform.ScaleX, WatermarkScaleFactor, TimeSpan.FromMilliseconds(AnimationDurationInMS));
      Storyboard.SetTarget(scaleAnimationX, _watermark);
      // In the path, (0) resolves to RenderTransform, (1) to the TransformGroup children indexed
      // by the scale transform's position, and (2) to ScaleX; with the scale transform at index 1
      // the path reads RenderTransform.Children[1].ScaleX.
      Storyboard.SetTargetProperty(scaleAnimationX, new PropertyPath("(0).(1)[" + GetWatermarkScaleTransformID().ToString() + "].(2)", RenderTransformProperty, TransformGroup.ChildrenProperty, ScaleTransform.ScaleXProperty));
      storyboard.Children.Add(scaleAnimationX);

      var scaleAnimationY = new DoubleAnimation(scaleTransform.ScaleX, WatermarkScaleFactor, TimeSpan.FromMilliseconds(AnimationDurationInMS));
      Storyboard.SetTarget(scaleAnimationY, _watermark);
      Storyboard.SetTargetProperty(scaleAnimationY, new PropertyPath("(0).(1)[" + GetWatermarkScaleTransformID().ToString() + "].(2)", RenderTransformProperty, TransformGroup.ChildrenProperty, ScaleTransform.ScaleYProperty));
      storyboard.Children.Add(scaleAnimationY);

      // Moves from the current Y to an offset computed from the current FontSize, so a font change
      // takes effect on the next raise.
      var translateAnimation = new DoubleAnimation(translateTransform.Y, GetWatermarkYOffset(), TimeSpan.FromMilliseconds(AnimationDurationInMS));
      Storyboard.SetTarget(translateAnimation, _watermark);
      Storyboard.SetTargetProperty(translateAnimation, new PropertyPath("(0).(1)[" + GetWatermarkTranslateTransformID().ToString() + "].(2)", RenderTransformProperty, TransformGroup.ChildrenProperty, TranslateTransform.YProperty));
      storyboard.Children.Add(translateAnimation);

      // Each call builds a fresh storyboard; under WPF's default hand-off behavior, a new
      // storyboard on the same properties replaces the earlier animations.
      storyboard.Begin(this);
    }

    /// <summary>
    /// Lowers the label only when the field is empty, so callers need not check the text
    /// themselves.
    /// </summary>
    private void AnimateWatermarkDown()
    {
      if (_watermark == null)
      {
        return;
      }
      if (string.IsNullOrEmpty(Text))
      {
        var storyboard = new Storyboard();

        // These animations give only a target value, so each starts from whatever value the
        // property currently shows, including a value left by an unfinished raise.
        var scaleAnimationX = new DoubleAnimation(1.0, TimeSpan.FromMilliseconds(AnimationDurationInMS));
        Storyboard.SetTarget(scaleAnimationX, _watermark);
        Storyboard.SetTargetProperty(scaleAnimationX, new PropertyPath("(0).(1)[" + GetWatermarkScaleTransformID().ToString() + "].(2)", RenderTransformProperty, TransformGroup.ChildrenProperty, ScaleTransform.ScaleXProperty));
        storyboard.Children.Add(scaleAnimationX);

        var scaleAnimationY = new DoubleAnimation(1.0, TimeSpan.FromMilliseconds(AnimationDurationInMS));
        Storyboard.SetTarget(scaleAnimationY, _watermark);
        Storyboard.SetTargetProperty(scaleAnimationY, new PropertyPath("(0).(1)[" + GetWatermarkScaleTransformID().ToString() + "].(2)", RenderTransformProperty, TransformGroup.ChildrenProperty, ScaleTransform.ScaleYProperty));
        storyboard.Children.Add(scaleAnimationY);

        var translateAnimation = new DoubleAnimation(0.0, TimeSpan.FromMilliseconds(AnimationDurationInMS));
        Storyboard.SetTarget(translateAnimation, _watermark);
        Storyboard.SetTargetProperty(translateAnimation, new PropertyPath("(0).(1)[" + GetWatermarkTranslateTransformID().ToString() + "].(2)", RenderTransformProperty, TransformGroup.ChildrenProperty, TranslateTransform.YProperty));
        storyboard.Children.Add(translateAnimation);

        storyboard.Begin(this);
      }
    }

    /// <summary>
    /// Switches the watermark's foreground to newBrush. When both the new and the current
    /// foreground are SolidColorBrush, the change is animated as a color; otherwise, for example
    /// with a gradient or a null brush, the brush is set at once.
    /// </summary>
    private void AnimateWatermarkBrush(Brush newBrush)
    {
      if (_watermark == null)
      {
        return;
      }
      if ((newBrush is SolidColorBrush) && (_watermark.GetValue(Control.ForegroundProperty) is SolidColorBrush))
      {
        var storyboard = new Storyboard();

        var colorAnimation = new ColorAnimation(((SolidColorBrush)newBrush).Color, TimeSpan.FromMilliseconds(AnimationDurationInMS));
        Storyboard.SetTarget(colorAnimation, _watermark);
        // Animates the Color of the presenter's current Foreground brush toward the new color
        // rather than swapping in the new brush object.
        Storyboard.SetTargetProperty(colorAnimation, new PropertyPath("(Control.Foreground).Color"));
        storyboard.Children.Add(colorAnimation);

        storyboard.Begin(this);
      }
      else
      {
        // SetCurrentValue leaves any binding or template value on the presenter's Foreground in
        // place.
        _watermark.SetCurrentValue(Control.ForegroundProperty, newBrush);
      }
    }

    /// <summary>
    /// Re-snaps the label once loaded, covering text assigned before the control was shown.
    /// </summary>
    private void MaterialTextField_Loaded(object sender, RoutedEventArgs e)
    {
      UpdateWatermark();
    }

    public MaterialAccentEnum MaterialAccent
    {
      get { return (MaterialAccentEnum)GetValue(MaterialAccentProperty); }
      set { SetValue(MaterialAccentProperty, value); }
    }

    private static void OnMaterialAccentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as MaterialTextField).OnMaterialAccentChanged((MaterialAccentEnum)e.OldValue, (MaterialAccentEnum)e.NewValue);
    }

    /// <summary>
    /// Replaces the accent brush with the palette brush for the new accent, which fires
    /// OnMaterialAccentBrushChanged and so also updates MaterialForeground.
    /// </summary>
    protected virtual void OnMaterialAccentChanged(MaterialAccentEnum oldValue, MaterialAccentEnum newValue)
    {
      this.SetCurrentValue(MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush(newValue));
    }

    public Brush MaterialAccentBrush
    {
      get { return (Brush)GetValue(MaterialAccentBrushProperty); }
      set { SetValue(MaterialAccentBrushProperty, value); }
    }

    private static void OnMaterialAccentBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as MaterialTextField).OnMaterialAccentBrushChanged((Brush)e.OldValue, (Brush)e.NewValue);
    }

    /// <summary>
    /// Derives the foreground from the new accent brush, so setting MaterialAccentBrush directly
    /// also keeps MaterialForeground in step.
    /// </summary>
    protected virtual void OnMaterialAccentBrushChanged(Brush oldValue, Brush newValue)
    {
      this.SetCurrentValue(MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground(newValue));
    }

    public Brush MaterialForeground
    {
      get { return (Brush)GetValue(MaterialForegroundProperty); }
      set { SetValue(MaterialForegroundProperty, value); }
    }
  }
}
