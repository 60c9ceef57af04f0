/*
 * A combo box item that draws an ink ellipse when it is clicked, when the pointer enters it with
 * the left button held, or when Enter is pressed. The ellipse grows from the pointer until it
 * covers the item, and the text color animates toward a material foreground at the same time. Each
 * ink setting is read from the item first and falls back to the parent MaterialComboBox, which is
 * found through the item-container relationship. While a timed animation runs, other items lose
 * focusability and their ellipses, and a mouse-up or Enter event that arrives is held back. When
 * the animation completes, the held event is replayed and focusability is restored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// The template should supply an Ellipse named PART_Ellipse. Without one, every ellipse step is
    /// skipped, but the foreground color changes still run.
    /// </summary>
    [TemplatePart(Name = PART_Ellipse, Type = typeof(Ellipse))]
    public class MaterialComboBoxItem : ComboBoxItem, IMaterialBrushes
    {
        // Instance members
        private Ellipse _ellipse;
        /// <summary>
        /// Records the Foreground the item had before the first SetForeground call.
        /// RemoveEllipseAnimation restores it, and UpdateForeground uses it for unselected items.
        /// </summary>
        private Brush _defaultForeground;
        /// <summary>
        /// True only between the start of a timed (nonzero duration) ellipse animation and its
        /// Completed handler. Zero-duration redraws never set it.
        /// </summary>
        private bool _isAnimating;
        /// <summary>
        /// A mouse-up that arrived during an animation, replayed by EllipseAnimation_Completed.
        /// While it is non-null, CanStartEllipseAnimation returns false.
        /// </summary>
        private MouseButtonEventArgs _mouseUpEventArgs;
        /// <summary>
        /// Enter key args stored by StartEllipseAnimationFromKeyboard and re-raised after the
        /// animation completes. While they are non-null, no new animation can start.
        /// </summary>
        private KeyEventArgs _keyEventArgs;

        // Constants
        private const string PART_Ellipse = "PART_Ellipse";
        /// <summary>
        /// Full growth time of the ellipse. The opacity fade-in takes half of it, 250 ms.
        /// </summary>
        private const double EllipseDurationInMS = 500d;

        // Dependency Properties
        /// <summary>
        /// Defines the InkEffectBrush Dependency Property.
        /// </summary>
        public static readonly DependencyProperty InkEffectBrushProperty = MaterialButton.InkEffectBrushProperty.AddOwner(typeof(MaterialComboBoxItem), new UIPropertyMetadata(null,
            OnInkEffectBrushChanged));

        /// <summary>
        /// Defines the InkEffectOpacity Dependency Property.
        /// </summary>
        public static readonly DependencyProperty InkEffectOpacityProperty = MaterialListBoxItem.InkEffectOpacityProperty.AddOwner(typeof(MaterialComboBoxItem), new UIPropertyMetadata(null, 
            OnInkEffectOpacityChanged));

        /// <summary>
        /// Defines the IsInkEffectActive Dependency Property.
        /// </summary>
        public static readonly DependencyProperty IsInkEffectActiveProperty = MaterialListBoxItem.IsInkEffectActiveProperty.AddOwner(typeof(MaterialComboBoxItem), new UIPropertyMetadata(null, 
            OnIsInkEffectActiveChanged));

        /// <summary>
        /// Defines the MaterialAccent Dependency Property.
        /// </summary>
        public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(typeof(MaterialComboBoxItem), new UIPropertyMetadata(DefaultMaterialBrushes.DefaultMaterialAccent,
            OnMaterialAccentChanged));

        /// <summary>
        /// Defines the MaterialAccentBrush Dependency Property.
        /// </summary>
        public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(typeof(MaterialComboBoxItem), new UIPropertyMetadata(null, 
            OnMaterialAccentBrushChanged));

        /// <summary>
        /// Defines the MaterialForeground Dependency Property.
        /// </summary>
        public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(typeof(MaterialComboBoxItem), new UIPropertyMetadata(null,
            OnMaterialForegroundChanged));

        static MaterialComboBoxItem()
        {
            // Makes WPF look up the theme style keyed by this type instead of the ComboBoxItem
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialComboBoxItem), new FrameworkPropertyMetadata(typeof(MaterialComboBoxItem)));
        }

        public MaterialComboBoxItem()
            : base()
        {
            // On load, a selected item redraws its ellipse instantly. On unload, the ellipse fades
            // out.
            this.Loaded += MaterialComboBoxItem_Loaded;
            this.Unloaded += MaterialComboBoxItem_Unloaded;
        }

        #region InkEffectBrush
        /// <summary>
        /// Brush used for the ink effect fill value.
        /// </summary>
        public Brush InkEffectBrush
        {
            get
            {
                return (Brush)GetValue(InkEffectBrushProperty);
            }
            set
            {
                SetValue(InkEffectBrushProperty, value);
            }
        }

        /// <summary>
        /// Forwards the old and new values to the virtual instance method so derived classes can
        /// react.
        /// </summary>
        private static void OnInkEffectBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaterialComboBoxItem).OnInkEffectBrushChanged(e.OldValue as Brush, e.NewValue as Brush);
        }

        /// <summary>
        /// Called when InkEffectBrush has changed.
        /// </summary>
        protected virtual void OnInkEffectBrushChanged(Brush oldValue, Brush newValue)
        {
            // Unselected items are not touched here, because StartEllipseAnimation reads
            // GetInkEffectBrush again on every start.
            if (this.IsSelected) // the dependency has impact only on selected item
            {
                UpdateEllipseBrush();
            }
        }
        #endregion

        #region InkEffectOpacity
        /// <summary>
        /// Opacity of the ink effect.
        /// </summary>
        public double? InkEffectOpacity
        {
            get
            {
                return (double?)GetValue(InkEffectOpacityProperty);
            }
            set
            {
                SetValue(InkEffectOpacityProperty, value);
            }
        }

        /// <summary>
        /// Forwards the typed values to the overridable instance handler.
        /// </summary>
        private static void OnInkEffectOpacityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaterialComboBoxItem).OnInkEffectOpacityChanged(e.OldValue as double?, e.NewValue as double?);
        }

        /// <summary>
        /// Called when InkEffectOpacity has changed.
        /// </summary>
        protected virtual void OnInkEffectOpacityChanged(double? oldValue, double? newValue)
        {
            // For unselected items the new opacity applies at the next animation start, which
            // reads GetInkEffectOpacity each time.
            if (this.IsSelected) // the dependency has impact only on selected item
            {
                UpdateEllipseOpacity();
            }
        }
        #endregion

        #region IsInkEffectActive
        /// <summary>
        /// Determines whether the ink effect is active for the control.
        /// </summary>
        public bool? IsInkEffectActive
        {
            get
            {
                return (bool?)GetValue(IsInkEffectActiveProperty);
            }
            set
            {
                SetValue(IsInkEffectActiveProperty, value);
            }
        }

        private static void OnIsInkEffectActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaterialComboBoxItem).OnIsInkEffectActiveChanged(e.OldValue as bool?, e.NewValue as bool?);
        }

        /// <summary>
        /// Called when IsInkEffectActive has changed.
        /// </summary>
        protected virtual void OnIsInkEffectActiveChanged(bool? oldValue, bool? newValue)
        {
            if (this.IsSelected) // the dependency has impact only on selected item
            {
                // On a selected item, turning ink on redraws the ellipse at full size with zero
                // duration. Turning it off fades the ellipse out and restores the default
                // foreground.
                UpdateIsInkEffectActive();
            }
        }
        #endregion

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The lookup is repeated on every template application, so a replaced template gets
            // its own ellipse. It yields null when the template has no such part.
            _ellipse = this.Template.FindName(PART_Ellipse, this) as Ellipse;

            // Sets the text color to match the current selection state, with no animation.
            UpdateForeground();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // do nothing if an item is animating
            MaterialComboBox parentMaterialComboBox = this.GetParentMaterialComboBox();
            // While any sibling item is animating, the press is dropped entirely and even the base
            // handling is skipped.
            if ((parentMaterialComboBox != null) && parentMaterialComboBox.IsAnyComboBoxItemAnimating())
            {
                return;
            }

            base.OnMouseLeftButtonDown(e);

            // The base handling runs first. The full-length ink then starts, provided ink is
            // active and no mouse-up or Enter event is still pending.
            if (this.CanStartEllipseAnimation())
            {
                StartEllipseAnimation(EllipseDurationInMS);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // in case user holdes mouse button and moves to an item, ellipse should perform a smaller animation (illustrating the move)
            if ((e.LeftButton == MouseButtonState.Pressed) && this.CanStartEllipseAnimation())
            {
                StartEllipseAnimation(EllipseDurationInMS);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_isAnimating) // if ellipse is in the process of animation, wait until it's complete
            {
                // EllipseAnimation_Completed passes these args to the base handler. A second
                // release before completion overwrites the stored args.
                _mouseUpEventArgs = e; // event will be raised once animation is complete
                return;
            }

            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // do nothing if the animate is animating
            MaterialComboBox parentMaterialComboBox = this.GetParentMaterialComboBox();
            if ((parentMaterialComboBox != null) && parentMaterialComboBox.IsAnyComboBoxItemAnimating())
            {
                return;
            }
            
            // Enter with ink available skips base.OnKeyDown for now; the event is re-raised after
            // the animation. Other keys, and Enter when ink is inactive or an event is pending, go
            // straight to the base handler.
            if (this.CanStartEllipseAnimation() && (e.Key == Key.Return))
            {
                StartEllipseAnimationFromKeyboard(e);
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        #region internal methods
        /// <summary>
        /// Fades out the ellipse and returns the foreground to the captured default over 250 ms.
        /// </summary>
        internal void RemoveEllipse()
        {
            RemoveEllipseAnimation();
        }

        internal void UpdateIsInkEffectActive()
        {
            // Ink active and nothing pending: the ellipse appears at its end size at once (zero
            // duration, so Completed is not hooked). Otherwise it fades out.
            if (this.CanStartEllipseAnimation())
            {
                StartEllipseAnimation(0);
            }
            else
            {
                RemoveEllipseAnimation();
            }
        }

        internal void UpdateEllipseBrush()
        {
            if (_ellipse != null)
            {
                // Applied directly with no animation. A null result from the fallback chain leaves
                // the ellipse with no fill.
                _ellipse.Fill = GetInkEffectBrush();
            }
        }

        internal void UpdateEllipseOpacity()
        {
            if (_ellipse != null)
            {
                // A zero-length storyboard is used because an earlier storyboard holds Opacity
                // after it ends, and that would hide a plain local value.
                var animation = new Storyboard();
                var opacityAnimation = new DoubleAnimation(GetInkEffectOpacity(), TimeSpan.FromMilliseconds(0));
                Storyboard.SetTarget(opacityAnimation, _ellipse);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(Ellipse.OpacityProperty));
                animation.Children.Add(opacityAnimation);
                animation.Begin(this);
            }
        }

        internal bool IsAnimating()
        {
            return _isAnimating;
        }

        internal bool CanStartEllipseAnimation()
        {
            // Ink must be active on the item or its parent, and neither a mouse-up nor an Enter
            // event may be waiting. A waiting event means a timed animation has not finished yet.
            return (this.GetIsInkEffectActive() && (_keyEventArgs == null) && (_mouseUpEventArgs == null));
        }

        internal void StartEllipseAnimationFromKeyboard(KeyEventArgs e)
        {
            // Runs the full 500 ms ink. The position still comes from the mouse, wherever the
            // pointer happens to be.
            if (this.GetIsInkEffectActive())
            {
                StartEllipseAnimation(EllipseDurationInMS);
            }

            // Keeping the args makes CanStartEllipseAnimation false until
            // EllipseAnimation_Completed re-raises and clears them.
            _keyEventArgs = e; // user pressed Enter key - after animation is complete we nee to raise the event again
        }
        #endregion

        #region private methods
        private void StartEllipseAnimation(double animationDuration)
        {
            if (_ellipse != null)
            {
                // Position relative to this item. It becomes the starting center of the ellipse.
                Point position = Mouse.GetPosition(this);

                _ellipse.Fill = GetInkEffectBrush();

                // Example: for a 200x40 item, maxDimension is 200. The ellipse grows from 40 to
                // 280, so at its end it is wider than the item on both axes and fills it.
                double maxDimension = Math.Max(this.ActualWidth, this.ActualHeight);
                double ellipseStart = maxDimension * 0.2;
                double ellipseEnd = maxDimension * 1.4;


                Storyboard ellipseAnimation = new Storyboard();

                // Opacity rises from 0 to the ink opacity in half the duration. With a duration of
                // 0, every animation jumps straight to its end value.
                var opacityAnimation = new DoubleAnimation(0, GetInkEffectOpacity(), TimeSpan.FromMilliseconds(animationDuration / 2d));
                opacityAnimation.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
                Storyboard.SetTarget(opacityAnimation, _ellipse);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(Ellipse.OpacityProperty));
                ellipseAnimation.Children.Add(opacityAnimation);

                var widthAnimation = new DoubleAnimation(ellipseStart, ellipseEnd, TimeSpan.FromMilliseconds(animationDuration));
                widthAnimation.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
                Storyboard.SetTarget(widthAnimation, _ellipse);
                Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(Ellipse.WidthProperty));
                ellipseAnimation.Children.Add(widthAnimation);

                var heightAnimation = new DoubleAnimation(ellipseStart, ellipseEnd, TimeSpan.FromMilliseconds(animationDuration));
                heightAnimation.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
                ellipseAnimation.Children.Add(heightAnimation);
                Storyboard.SetTarget(heightAnimation, _ellipse);
                Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(Ellipse.HeightProperty));

                // The ellipse moves from centered on the pointer to centered on the item. Example:
                // 200x40 item with the pointer at x=50: Left goes from 50-20=30 to 100-140=-40.
                // This only positions the ellipse if it sits in a Canvas.
                var leftAnimation = new DoubleAnimation(position.X - ellipseStart / 2, this.ActualWidth / 2 - ellipseEnd / 2, TimeSpan.FromMilliseconds(animationDuration));
                leftAnimation.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
                Storyboard.SetTarget(leftAnimation, _ellipse);
                Storyboard.SetTargetProperty(leftAnimation, new PropertyPath(Canvas.LeftProperty));
                ellipseAnimation.Children.Add(leftAnimation);

                // Same centering vertically. With the pointer at y=20, Top goes from 20-20=0 to
                // 20-140=-120.
                var topAnimation = new DoubleAnimation(position.Y - ellipseStart / 2, this.ActualHeight / 2 - ellipseEnd / 2, TimeSpan.FromMilliseconds(animationDuration));
                topAnimation.EasingFunction = new PowerEase { Power = 2, EasingMode = EasingMode.EaseOut };
                Storyboard.SetTarget(topAnimation, _ellipse);
                Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                ellipseAnimation.Children.Add(topAnimation);

                // Only timed runs lock the other items and hook Completed. Zero-duration redraws
                // from Loaded or UpdateIsInkEffectActive replay nothing.
                if (animationDuration > 0)
                {
                    var parentMaterialComboBox = this.GetParentMaterialComboBox();
                    if (parentMaterialComboBox != null)
                    {
                        // Other items stay unfocusable until EllipseAnimation_Completed restores
                        // them. Their ellipses are removed so only this item shows ink.
                        parentMaterialComboBox.SetOtherItemsFocusable(false, this);
                        parentMaterialComboBox.RemoveEllipseOnOtherItems(this);
                    }

                    _isAnimating = true;
                    ellipseAnimation.Completed += new EventHandler(EllipseAnimation_Completed);
                }

                ellipseAnimation.Begin(this);
            }

            // The text color follows over the same duration, even when the template has no
            // ellipse.
            SetForeground(this.GetMaterialForeground(), animationDuration);
        }

        private void RemoveEllipseAnimation()
        {
            // The fade runs only when the ellipse is visible. The Opacity read here is the
            // animated value, if one is held.
            if ((_ellipse != null) && (_ellipse.Opacity > 0))
            {
                var ellipseAnimation = new Storyboard();
                var fadeoutAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(250));
                Storyboard.SetTarget(fadeoutAnimation, _ellipse);
                Storyboard.SetTargetProperty(fadeoutAnimation, new PropertyPath(Ellipse.OpacityProperty));
                ellipseAnimation.Children.Add(fadeoutAnimation);

                ellipseAnimation.Begin(this);
            }

            // The foreground is restored whether or not a fade was needed.
            SetForeground(_defaultForeground, 250);
        }

        private bool GetIsInkEffectActive()
        {
            // The item's own value wins. Null defers to the parent. Example: item null and parent
            // true gives true; item null and no parent gives false.
            if (this.IsInkEffectActive.HasValue && this.IsInkEffectActive.HasValue)
            {
                return this.IsInkEffectActive.Value;
            }
            else
            {
                var parentMaterialComboBox = this.GetParentMaterialComboBox();
                return ((parentMaterialComboBox != null) && parentMaterialComboBox.IsInkEffectActive);
            }
        }

        private Brush GetInkEffectBrush()
        {
            // Order: item brush, then parent brush, otherwise null.
            if (this.InkEffectBrush != null)
            {
                return this.InkEffectBrush;
            }
            else
            {
                var parentMaterialComboBox = this.GetParentMaterialComboBox();
                if (parentMaterialComboBox != null)
                {
                    return parentMaterialComboBox.InkEffectBrush;
                }
            }

            return null;
        }

        private double GetInkEffectOpacity()
        {
            // Order: item value, then parent value, then 0.5 when the item has no MaterialComboBox
            // parent.
            if (this.InkEffectOpacity.HasValue && this.InkEffectOpacity.HasValue)
            {
                return this.InkEffectOpacity.Value;
            }
            else
            {
                var parentMaterialComboBox = this.GetParentMaterialComboBox();
                if (parentMaterialComboBox != null)
                {
                    return parentMaterialComboBox.InkEffectOpacity;
                }
            }
            
            return 0.5;
        }

        private Brush GetMaterialForeground()
        {
            // Returns null when neither the item nor the parent sets a foreground. SetForeground
            // then applies that null through SetCurrentValue.
            if (this.MaterialForeground != null)
            {
                return this.MaterialForeground;
            }
            else
            {
                var parentMaterialComboBox = this.GetParentMaterialComboBox();
                if (parentMaterialComboBox != null)
                {
                    return parentMaterialComboBox.MaterialForeground;
                }
            }

            return null;
        }

        private void UpdateForeground()
        {
            // Selected items take the material foreground. Unselected ones take the captured
            // default, or the current Foreground when none has been captured yet. The change has
            // no duration.
            SetForeground(this.IsSelected ? this.GetMaterialForeground() : (_defaultForeground ?? this.Foreground), 0);
        }

        private void SetForeground(Brush newForeground, double animationDuration)
        {
            // Only the first call records the original, so every later restore returns to the
            // pre-ink color.
            if (_defaultForeground == null)
            {
                _defaultForeground = this.Foreground;
            }
            
            // A color animation is possible only when both the current and target brushes are
            // SolidColorBrush. Any other combination is swapped instantly.
            if ((newForeground is SolidColorBrush) && (this.Foreground is SolidColorBrush))
            {
                // A fresh copy is animated because the existing brush may be frozen or shared with
                // other elements. Animating its Color could then fail or recolor them as well.
                this.Foreground = new SolidColorBrush((this.Foreground as SolidColorBrush).Color);

                var materialForeground = newForeground as SolidColorBrush;

                var animForeground = new Storyboard();
                // Animates from the copy's color to the target color. With a duration of 0, the
                // target color is applied at once.
                var animation = new ColorAnimation((this.Foreground as SolidColorBrush).Color, materialForeground.Color, TimeSpan.FromMilliseconds(animationDuration));
                Storyboard.SetTarget(animation, this);
                // The path "(0).(1)" walks from Foreground to that brush's Color.
                Storyboard.SetTargetProperty(animation, new PropertyPath("(0).(1)", new DependencyProperty[] { Control.ForegroundProperty, SolidColorBrush.ColorProperty }));
                animForeground.Children.Add(animation);

                animForeground.Begin(this);
            }
            else
            {
                // SetCurrentValue changes the effective value without replacing an existing
                // binding or style as its source.
                this.SetCurrentValue(Control.ForegroundProperty, newForeground);
            }
        }

        private MaterialComboBox GetParentMaterialComboBox()
        {
            // Null when the item was not generated by a MaterialComboBox. Every fallback then uses
            // its built-in default.
            return ItemsControl.ItemsControlFromItemContainer(this) as MaterialComboBox;
        }

        private void MaterialComboBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            // A selected item with ink shows the finished ellipse at once. Otherwise only the text
            // color is synced.
            if (this.IsSelected && this.CanStartEllipseAnimation())
            {
                StartEllipseAnimation(0);
            }
            else
            {
                UpdateForeground();
            }
        }

        private void MaterialComboBoxItem_Unloaded(object sender, RoutedEventArgs e)
        {
            // Starts the fade-out and foreground restore when the item leaves the tree.
            RemoveEllipse();
        }

        private void EllipseAnimation_Completed(object sender, EventArgs e)
        {
            // Cleared first, so the parent's animating check no longer counts this item when the
            // held events are replayed.
            _isAnimating = false;
            
            var parentMaterialComboBox = this.GetParentMaterialComboBox();
            if (parentMaterialComboBox != null)
            {
                // Undoes the lock set by StartEllipseAnimation.
                parentMaterialComboBox.SetOtherItemsFocusable(true, this);
            }

            if (_mouseUpEventArgs != null) // mouse button was released during the animation - generate mouse left button event again
            {
                // The base handler is called directly, which bypasses this override's _isAnimating
                // check.
                base.OnMouseLeftButtonUp(_mouseUpEventArgs);
                _mouseUpEventArgs = null;
            }

            if (_keyEventArgs != null) // user pressed Enter key - after animation is complete we nee to raise the event again
            {
                // While this re-raised KeyDown runs, _keyEventArgs is still set, so OnKeyDown sees
                // CanStartEllipseAnimation as false and passes Enter to the base handler instead
                // of starting new ink. That is why the args are cleared only afterwards.
                this.RaiseEvent(_keyEventArgs);
                _keyEventArgs = null;
            }
        }
        #endregion
        
        #region IMaterialBrushes implementation
        /// <summary>
        /// Automatic generates MaterialAccentBrush and MaterialForeground base on given material accent color.
        /// </summary>        
        public MaterialAccentEnum MaterialAccent
        {
            get
            {
                return (MaterialAccentEnum)this.GetValue(MaterialAccentProperty);
            }
            set
            {
                this.SetValue(MaterialAccentProperty, value);
            }
        }

        private static void OnMaterialAccentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaterialComboBoxItem).OnMaterialAccentChanged((MaterialAccentEnum)e.OldValue, (MaterialAccentEnum)e.NewValue);
        }

        protected virtual void OnMaterialAccentChanged(MaterialAccentEnum oldValue, MaterialAccentEnum newValue)
        {
            // The callback runs only when the value differs from the default accent, so any
            // explicit change throws, including one set from XAML.
            throw new InvalidOperationException("MaterialAccent property is not used in MaterialComboBoxItem. Use InkEffectBrush property instead.");
        }

        /// <summary>
        /// Brush used for element drawing (i.e. Background or BorderBrush of a control). 
        /// </summary>
        public Brush MaterialAccentBrush
        {
            get
            {
                return (Brush)GetValue(MaterialAccentBrushProperty);
            }
            set
            {
                SetValue(MaterialAccentBrushProperty, value);
            }
        }

        private static void OnMaterialAccentBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaterialComboBoxItem).OnMaterialAccentBrushChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        protected virtual void OnMaterialAccentBrushChanged(Brush oldValue, Brush newValue)
        {
            // Assigning any value other than the current one, which starts as null, throws.
            throw new InvalidOperationException("MaterialAccentBrush property is not used in MaterialComboBoxItem. Use InkEffectBrush property instead.");
        }

        /// <summary>
        /// Brush used for text rendering in visual components.
        /// </summary>
        public Brush MaterialForeground
        {
            get
            {
                return (Brush)GetValue(MaterialForegroundProperty);
            }
            set
            {
                SetValue(MaterialForegroundProperty, value);
            }
        }

        private static void OnMaterialForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MaterialComboBoxItem).OnMaterialForegroundChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        /// <summary>
        /// A new value shows at the next ink start or UpdateForeground call, since both read
        /// GetMaterialForeground.
        /// </summary>
        protected virtual void OnMaterialForegroundChanged(Brush oldValue, Brush newValue)
        {
            // do not overwrite original Control.Foreground property here, because item's foreground change depends on whether it's selected or not
        }
        #endregion
    }
}
