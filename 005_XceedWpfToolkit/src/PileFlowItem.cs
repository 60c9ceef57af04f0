/*
 * Wraps one panel child in a translate-then-scale render transform and a storyboard of five
 * DoubleAnimations (X, Y, scale X, scale Y, opacity) so the owning PileFlowPanel can move, resize
 * and fade it. StartItemAnimation takes the item's new index and offsets, sets the animation
 * targets and decides visibility by comparing the index's distance from zero with the panel's
 * FlowItemsCount. It then restarts the storyboard. The index also sets the z-order, so items
 * nearer index 0 draw on top. A static counter shared by all items tracks running storyboards, and
 * when the last one leaves the Active state the panel's OnAnimationFinished is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System;

namespace Xceed.Wpf.Toolkit
{
    public class PileFlowItem
    {
        #region Members

        #region Illustration

        // Local variables
        private bool m_bIsHidden = false;

        //--->
        // PileFlowPanel Reference
        private PileFlowPanel m_panel;

        //--->
        // StoryBoard
        private Storyboard m_storyBoard;

        //--->
        // The inner element
        private FrameworkElement m_element;

        //--->
        // position in the list
        private int m_index;

        //--->
        // Animations and transforms
        private DoubleAnimation xAnimation;
        private DoubleAnimation yAnimation;
        private TranslateTransform moveTransform;
        private ScaleTransform scaleTransform;
        private DoubleAnimation scaleXAnimation;
        private DoubleAnimation scaleYAnimation;
        private DoubleAnimation opacityAnimation;

        private bool m_bAnimationStarted = false;
        /// <summary>
        /// Shared by every instance: it goes up when an idle item's storyboard starts and down when
        /// that storyboard stops being active, so zero means no item is animating.
        /// </summary>
        private static int m_iActions = 0;

        #endregion

        #endregion



        #region Properties

        public FrameworkElement Element {
            get {
                return m_element;
            }
        }

        public DoubleAnimation OpacityAnimation {
            get {
                return opacityAnimation;
            }
        }

        public DoubleAnimation XAnimation {
            get {
                return xAnimation;
            }
        }

        public DoubleAnimation YAnimation {
            get {
                return yAnimation;
            }
        }

        public DoubleAnimation WidthAnimation {
            get {
                return scaleXAnimation;
            }
        }

        public DoubleAnimation HeightAnimation {
            get {
                return scaleYAnimation;
            }
        }

        public TranslateTransform MoveTransform {
            get {
                return moveTransform;
            }
        }

        public ScaleTransform ScaleTransform {
            get {
                return scaleTransform;
            }
        }

        public int Index {
            get { return m_index; }
            // Only a changed value recomputes the z-index.
            set {
                if (value != m_index) {
                    m_index = value;
                    UpdateZIndex();
                }
            }
        }

        #endregion



        #region Constructors

        public PileFlowItem(PileFlowPanel parentPanel, FrameworkElement element, int index)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // A private name scope lets the names below be registered on this element, so
            // Storyboard.Begin(Element) can resolve its target names; each item gets its own scope
            // so the same names don't clash between items.
            NameScope.SetNameScope(element, new NameScope());

            m_panel = parentPanel;
            m_element = element;

            TransformGroup tg = new TransformGroup();

            // Transform properties
            moveTransform = new TranslateTransform(0, 0);
            scaleTransform = new ScaleTransform(1, 1, 0, 0);

            // Register the transformations and Opacity to make them accessible for animations
            element.RegisterName("opacity", element);
            element.RegisterName("moveTransform", MoveTransform);
            element.RegisterName("scaleTransform", ScaleTransform);

            // Add the translate transformation to the TransformGroup
            tg.Children.Add(moveTransform);
            // Translate comes before scale and the scale is centered at (0,0), so the translation
            // offset is multiplied by the scale as well.
            tg.Children.Add(scaleTransform);

            // Inform the element that the transformations are going to be performed using the TransformGroup
            element.RenderTransform = tg;

            // Create animations
            xAnimation = new DoubleAnimation(0, new Duration(new TimeSpan(100)));
            yAnimation = new DoubleAnimation(0, new Duration(new TimeSpan(100)));
            scaleXAnimation = new DoubleAnimation(0, new Duration(new TimeSpan(100)));
            scaleYAnimation = new DoubleAnimation(0, new Duration(new TimeSpan(100)));
            opacityAnimation = new DoubleAnimation(0, new Duration(new TimeSpan(100)));

            // Set up each animation
            Storyboard.SetTargetName(xAnimation, "moveTransform");
            Storyboard.SetTargetProperty(xAnimation, new PropertyPath(TranslateTransform.XProperty));

            Storyboard.SetTargetName(yAnimation, "moveTransform"); 
            Storyboard.SetTargetProperty(yAnimation, new PropertyPath(TranslateTransform.YProperty));

            Storyboard.SetTargetName(scaleXAnimation, "scaleTransform");
            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath(ScaleTransform.ScaleXProperty));

            Storyboard.SetTargetName(scaleYAnimation, "scaleTransform");
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath(ScaleTransform.ScaleYProperty));

            Storyboard.SetTargetName(opacityAnimation, "opacity");
            Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath((UIElement.OpacityProperty)));

            // Set up the StoryBoard and its events
            m_storyBoard = new Storyboard();
            m_storyBoard.CurrentStateInvalidated += new EventHandler(m_storyBoard_CurrentStateInvalidated);

            // Add the animations to the StoryBoard
            m_storyBoard.Children.Add(xAnimation);
            m_storyBoard.Children.Add(yAnimation);
            m_storyBoard.Children.Add(scaleXAnimation);
            m_storyBoard.Children.Add(scaleYAnimation);
            m_storyBoard.Children.Add(opacityAnimation);

            m_index = index;
        }

        #endregion 



        #region Methodes

        public void StartItemAnimation(double offsetX, double offsetY, double scaleWidth, double scaleHeight, double duration, int index, double moveRatio, double decelerationRatio)
        {
            Index = index;

            UpdateZIndex();

            // X and Y targets accumulate: two calls with offsetX 50 aim at 100, while the scale
            // targets are simply replaced.
            XAnimation.To += offsetX;
            YAnimation.To += offsetY;
            WidthAnimation.To = scaleWidth;
            HeightAnimation.To = scaleHeight;

            // Items beyond FlowItemsCount fade to 0; with FlowItemsCount 3, index -4 gives 0. They
            // are collapsed at once only when duration is 0, and otherwise stay visible while
            // fading. An item coming back into range is shown before the animation starts.
            double targetOpacity = Math.Abs(index) <= m_panel.FlowItemsCount ? 1 : 0;
            OpacityAnimation.To = targetOpacity;

            if (m_bIsHidden && Math.Abs(index) <= m_panel.FlowItemsCount)
                ShowElement();
            else if (Math.Abs(index) > m_panel.FlowItemsCount && duration == 0)
                HideElement();

            RestartItemAnimation(duration, moveRatio, decelerationRatio);

            // With zero duration the storyboard jumps straight to its end values.
            if (duration == 0) {
                m_storyBoard.SkipToFill(this.Element);
            }
        }

        public void RestartItemAnimation(double duration, double moveRatio, double decelerationRatio)
        {
            // An item already animating is paused and begun again without touching the counter; an
            // idle item adds itself to the shared counter.
            if (m_bAnimationStarted)
            {
                this.m_storyBoard.Pause(this.Element);
            }
            else
            {
                m_iActions++;
                m_bAnimationStarted = true;
            }
            m_storyBoard.Duration = new Duration(TimeSpan.FromMilliseconds(duration));
            foreach (Timeline child in m_storyBoard.Children)
            {
                child.Duration = new Duration(TimeSpan.FromMilliseconds(duration));
            }
            m_storyBoard.DecelerationRatio = decelerationRatio;
            m_storyBoard.SpeedRatio = 1;
            // SnapshotAndReplace starts from the current animated values so a running move blends
            // into the new one. The controllable flag is what allows Pause, SetSpeedRatio,
            // SkipToFill and GetCurrentProgress on Element. The timeline's ratio is reset to 1,
            // and moveRatio then goes to the live clock.
            this.m_storyBoard.Begin(this.Element, HandoffBehavior.SnapshotAndReplace, true);
            this.m_storyBoard.SetSpeedRatio(this.Element, moveRatio);
        }

        public void UpdateZIndex()
        {
            // With FlowItemsCount 3, index 0 gives 4, ±2 gives 2 and ±4 gives 0, while ±6 gives
            // -2, which becomes -1.
            int zIndex = m_panel.FlowItemsCount + 1 - Math.Abs(Index);
            zIndex = ( zIndex < 0 ) ? -1 : zIndex;
            OnZIndexChanged(zIndex);
        }

        public void SetSpeedRatio(double ratio)
        {
            if (m_bAnimationStarted)
            {
                m_storyBoard.SetSpeedRatio(this.Element, ratio);
            }
        }

        public double GetAnimationProgress()
        {
            // Returns progress between 0 and 1, or 0 when idle, when no progress is available, or
            // when the query throws.
            double speedRatio = 0;
            if (m_bAnimationStarted)
            {
                try
                {
                    double? value = m_storyBoard.GetCurrentProgress(this.Element);
                    speedRatio = (value != null) ? value.Value : 0;
                }
                catch { }
            }
            return speedRatio;
        }

        public virtual void OnZIndexChanged(int zIndex)
        {
            if (m_element != null)
            {
                Panel.SetZIndex(m_element, zIndex);
            }
        }

        public void HideElement()
        {
            if (!m_bIsHidden)
            {
                this.Element.Visibility = Visibility.Collapsed;
                m_bIsHidden = true;
            }
        }

        public void ShowElement()
        {
            if (m_bIsHidden)
            {
                this.Element.Visibility = Visibility.Visible;
                m_bIsHidden = false;
                // The panel is asked to arrange again, since the element was collapsed during
                // earlier arrange passes.
                m_panel.InvalidateArrange();
            }
        }

        private void m_storyBoard_CurrentStateInvalidated(object sender, EventArgs e)
        {
            ClockState state;
            var clock = (sender as Clock);
            // Fires on every clock state change, but only the move out of Active while still
            // marked started ends this item's run, so the counter drops once per run.
            if (clock != null && m_bAnimationStarted && ( ( state = clock.CurrentState) != ClockState.Active ) )
            {
                m_bAnimationStarted = false;
                m_iActions--;
                if (m_iActions == 0)
                {
                    m_panel.OnAnimationFinished();
                }
            }
        }

        #endregion
    }
}
