/*
 * Keeps each calendar day button's background, foreground, border brush and blackout template in
 * step with the CalendarConfig attached to its parent Calendar. An instance is bound to a button
 * through the ConfigObject attached property, whose change handler stores the button in a private
 * dependency property; that property's callback moves the Loaded and Unloaded subscriptions from
 * the old button to the new one. On load, the instance finds the parent Calendar, takes its
 * CalendarConfig, and subscribes to that config's change events and to the button's mouse and
 * focus events. It then pushes the computed values. Every later event asks the CalendarConfig for
 * a value for this button and writes it as an attached property on the button, or clears it when
 * the answer is null. Unloading removes those subscriptions, and the next load repeats the lookup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Derives from DependencyObject so that the bound button can live in a dependency property and
    /// use its change callback to swap subscriptions.
    /// </summary>
    internal class CalendarDayButtonConfig : DependencyObject
    {
        /// <summary>
        /// Assigned on every InitHandlers call and never reset by RemoveHandlers. RemoveHandlers
        /// relies on it still being the instance that was subscribed to, and every Update method
        /// reads it.
        /// </summary>
        private CalendarConfig _calendarConfig;

        #region ConfigObject

        /// <summary>
        /// Set on a CalendarDayButton with a config instance as the value; that assignment is what
        /// binds the instance to the button.
        /// </summary>
        internal static readonly DependencyProperty ConfigObjectProperty
          = DependencyProperty.RegisterAttached( "ConfigObject", typeof( CalendarDayButtonConfig ), typeof( CalendarDayButtonConfig ),
                                                 new PropertyMetadata( OnConfigObjectChanged ) );

        internal static void SetConfigObject( DependencyObject obj, CalendarDayButtonConfig calendarDayButtonConfig )
        {
            obj.SetValue( ConfigObjectProperty, calendarDayButtonConfig );
        }

        internal static CalendarDayButtonConfig GetConfigObject( DependencyObject obj )
        {
            return ( CalendarDayButtonConfig )obj.GetValue( ConfigObjectProperty );
        }

        /// <summary>
        /// Targets other than a CalendarDayButton keep the value, but nothing is wired. The old
        /// instance is detached only if it still points at this button. Example: config A is set on
        /// button 1 and then on button 2, so A now points at button 2. Later clearing A from button
        /// 1 leaves A bound to button 2.
        /// </summary>
        private static void OnConfigObjectChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var calendarDayButton = d as CalendarDayButton;
            if( calendarDayButton == null )
                return;

            var oldValue = e.OldValue as CalendarDayButtonConfig;
            if( oldValue != null && ( oldValue.CalendarDayButton == calendarDayButton ) )
            {
                oldValue.CalendarDayButton = null;
            }

            var newValue = e.NewValue as CalendarDayButtonConfig;
            if( newValue != null)
            {
                newValue.CalendarDayButton = calendarDayButton;
            }
        }
        #endregion ConfigObject

        #region Background

        /// <summary>
        /// Written by UpdateBackground onto the button itself, not onto the config instance. When
        /// the computed brush is null, the local value is cleared, so the property falls back to
        /// any style value or the null default.
        /// </summary>
        internal static readonly DependencyProperty BackgroundProperty
          = DependencyProperty.RegisterAttached( "Background", typeof( Brush ), typeof( CalendarDayButtonConfig ),
                                                 new PropertyMetadata( null ) );

        internal static void SetBackground( DependencyObject obj, Brush background )
        {
            obj.SetValue( BackgroundProperty, background );
        }

        internal static Brush GetBackground( DependencyObject obj )
        {
            return ( Brush )obj.GetValue( BackgroundProperty );
        }

        #endregion Background

        #region BorderBrush

        /// <summary>
        /// Holds the per-button border brush, which UpdateBorderBrush sets or clears on focus
        /// changes.
        /// </summary>
        internal static readonly DependencyProperty BorderBrushProperty
          = DependencyProperty.RegisterAttached( "BorderBrush", typeof( Brush ), typeof( CalendarDayButtonConfig ),
                                                 new PropertyMetadata( null ) );

        internal static void SetBorderBrush( DependencyObject obj, Brush borderBrush )
        {
            obj.SetValue( BorderBrushProperty, borderBrush );
        }

        internal static Brush GetBorderBrush( DependencyObject obj )
        {
            return ( Brush )obj.GetValue( BorderBrushProperty );
        }

        #endregion BorderBrush

        #region Foreground

        /// <summary>
        /// Holds the per-button foreground, set or cleared by UpdateForeground in the same way as
        /// the background.
        /// </summary>
        internal static readonly DependencyProperty ForegroundProperty
          = DependencyProperty.RegisterAttached( "Foreground", typeof( Brush ), typeof( CalendarDayButtonConfig ),
                                                 new PropertyMetadata( null ) );

        internal static void SetForeground( DependencyObject obj, Brush foreground )
        {
            obj.SetValue( ForegroundProperty, foreground );
        }

        internal static Brush GetForeground( DependencyObject obj )
        {
            return ( Brush )obj.GetValue( ForegroundProperty );
        }

        #endregion Foreground

        #region BlackoutDataTemplate

        /// <summary>
        /// Holds the template the config computes for blacked-out days, set or cleared by
        /// UpdateBlackoutTemplate.
        /// </summary>
        internal static readonly DependencyProperty BlackoutDataTemplateProperty
          = DependencyProperty.RegisterAttached( "BlackoutDataTemplate", typeof( DataTemplate ), typeof( CalendarDayButtonConfig ),
                                                 new PropertyMetadata( null ) );

        internal static void SetBlackoutDataTemplate( DependencyObject obj, DataTemplate blackoutDataTemplate )
        {
            obj.SetValue( BlackoutDataTemplateProperty, blackoutDataTemplate );
        }

        internal static DataTemplate GetBlackoutDataTemplate( DependencyObject obj )
        {
            return ( DataTemplate )obj.GetValue( BlackoutDataTemplateProperty );
        }

        #endregion BlackoutDataTemplate

        #region CalendarDayButton

        /// <summary>
        /// Backed by a dependency property so that assignment runs OnCalendarDayButtonChanged. Only
        /// OnConfigObjectChanged assigns it.
        /// </summary>
        private CalendarDayButton CalendarDayButton
        {
            get
            {
                return ( CalendarDayButton )GetValue( CalendarDayButtonProperty );
            }
            set
            {
                SetValue( CalendarDayButtonProperty, value );
            }
        }

        private static readonly DependencyProperty CalendarDayButtonProperty
          = DependencyProperty.Register( "CalendarDayButton", typeof( CalendarDayButton ), typeof( CalendarDayButtonConfig ),
                                         new PropertyMetadata( null, OnCalendarDayButtonChanged ) );

        private static void OnCalendarDayButtonChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
        {
            var config = o as CalendarDayButtonConfig;
            if( config != null )
            {
                config.OnCalendarDayButtonChanged( ( CalendarDayButton )e.OldValue, ( CalendarDayButton )e.NewValue );
            }
        }

        /// <summary>
        /// The old button is unwired before its Loaded and Unloaded handlers are dropped. The new
        /// button gets Load and Unload hooks, so wiring follows its lifetime in the visual tree.
        /// </summary>
        protected virtual void OnCalendarDayButtonChanged( CalendarDayButton oldValue, CalendarDayButton newValue )
        {
            if( oldValue != null )
            {
                RemoveHandlers( oldValue );
                oldValue.Loaded -= Button_Loaded;
                oldValue.Unloaded -= Button_Unloaded;
            }

            if( newValue != null )
            {
                newValue.Loaded += Button_Loaded;
                newValue.Unloaded += Button_Unloaded;

                // A button that is already loaded will not raise Loaded for its current load, so
                // wiring has to happen now or it would wait for a later reload.
                if( newValue.IsLoaded )
                {
                    InitHandlers( newValue );
                }
            }
        }

        #endregion CalendarDayButton

        private void InitHandlers( CalendarDayButton button )
        {
            // Outside a Calendar, or with no CalendarConfig attached, nothing is wired.
            Calendar calendar = TreeHelper.FindParent<Calendar>( button );

            // The parent Calendar is found by walking up from the button. Its CalendarConfig is
            // read from the Calendar's own ConfigObject attached property.
            _calendarConfig = ( calendar != null ) ? calendar.GetValue( CalendarConfig.ConfigObjectProperty ) as CalendarConfig : null;
            if( _calendarConfig == null )
                return;
            if( _calendarConfig != null )
            {
                _calendarConfig.SelectionChanged += CalendarConfig_SelectionChanged;
                _calendarConfig.HighlightedChanged += CalendarConfig_HighlightedChanged;
                _calendarConfig.DraggingChanged += CalendarConfig_DraggingChanged;
                _calendarConfig.BlackoutChanged += CalendarConfig_BlackoutChanged;
                _calendarConfig.CalendarDisplayDateChanged += CalendarConfig_CalendarDisplayDateChanged;
                _calendarConfig.TodayDateChanged += CalendarConfig_TodayDateChanged;
            }

            // Button events are hooked only after a config was found. The Update methods they call
            // therefore always have _calendarConfig set.
            button.MouseEnter += Button_MouseEnter;
            button.MouseLeave += Button_MouseLeave;
            button.GotFocus += Button_GotFocus;
            button.LostFocus += Button_LostFocus;

            // Initial push of the state-driven values. The border brush is computed only when
            // focus changes.
            UpdateBackground();
            UpdateForeground();
            UpdateBlackoutTemplate();
        }

        /// <summary>
        /// Button events are removed even if InitHandlers returned early; removing a handler that
        /// was never added does nothing.
        /// </summary>
        private void RemoveHandlers( CalendarDayButton button )
        {
            if( _calendarConfig != null )
            {
                _calendarConfig.SelectionChanged -= CalendarConfig_SelectionChanged;
                _calendarConfig.HighlightedChanged -= CalendarConfig_HighlightedChanged;
                _calendarConfig.DraggingChanged -= CalendarConfig_DraggingChanged;
                _calendarConfig.BlackoutChanged -= CalendarConfig_BlackoutChanged;
                _calendarConfig.CalendarDisplayDateChanged -= CalendarConfig_CalendarDisplayDateChanged;
                _calendarConfig.TodayDateChanged -= CalendarConfig_TodayDateChanged;
            }

            button.MouseEnter -= Button_MouseEnter;
            button.MouseLeave -= Button_MouseLeave;
            button.GotFocus -= Button_GotFocus;
            button.LostFocus -= Button_LostFocus;
        }

        /// <summary>
        /// Non-null brushes are set as a local value on the button. A null brush clears the local
        /// value rather than storing null, so lower-priority sources can show through.
        /// </summary>
        private void UpdateBackground()
        {
            Brush background = _calendarConfig.GetCalculatedBackground( CalendarDayButton );
            if( background != null )
            {
                CalendarDayButton.SetValue( BackgroundProperty, background );
            }
            else
            {
                CalendarDayButton.ClearValue( BackgroundProperty );
            }
        }

        private void UpdateForeground()
        {
            Brush foreground = _calendarConfig.GetCalculatedForeground( CalendarDayButton );
            if( foreground != null )
            {
                CalendarDayButton.SetValue( ForegroundProperty, foreground );
            }
            else
            {
                CalendarDayButton.ClearValue( ForegroundProperty );
            }
        }

        private void UpdateBlackoutForeground()
        {

        }

        /// <summary>
        /// Reached only from the GotFocus and LostFocus handlers.
        /// </summary>
        private void UpdateBorderBrush()
        {
            Brush borderBrush = _calendarConfig.GetCalculatedBorderBrush( CalendarDayButton );
            if( borderBrush != null )
            {
                CalendarDayButton.SetValue( BorderBrushProperty, borderBrush );
            }
            else
            {
                CalendarDayButton.ClearValue( BorderBrushProperty );
            }
        }

        /// <summary>
        /// Same set-or-clear rule as the brushes, applied to the blackout DataTemplate.
        /// </summary>
        private void UpdateBlackoutTemplate()
        {
            DataTemplate template = _calendarConfig.GetCalculatedBlackoutDataTemplate( CalendarDayButton );
            if( template != null )
            {
                CalendarDayButton.SetValue( BlackoutDataTemplateProperty, template );
            }
            else
            {
                CalendarDayButton.ClearValue( BlackoutDataTemplateProperty );
            }
        }

        /// <summary>
        /// Runs on every load. Each reload repeats the Calendar lookup, so a button placed under
        /// another Calendar picks up that Calendar's config.
        /// </summary>
        private void Button_Loaded( object sender, RoutedEventArgs e )
        {
            var button = sender as CalendarDayButton;
            if( button == null )
                return;

            InitHandlers( button );
        }

        /// <summary>
        /// Pairs with Button_Loaded, so subscriptions on the config and the button exist only while
        /// the button is loaded.
        /// </summary>
        private void Button_Unloaded( object sender, RoutedEventArgs e )
        {
            var button = sender as CalendarDayButton;
            if( button == null )
                return;

            RemoveHandlers( button );
        }

        /// <summary>
        /// Both focus gain and loss recompute the border brush from the config.
        /// </summary>
        private void Button_GotFocus( object sender, RoutedEventArgs e )
        {
            UpdateBorderBrush();
        }

        private void Button_LostFocus( object sender, RoutedEventArgs e )
        {
            UpdateBorderBrush();
        }

        /// <summary>
        /// Entering and leaving both recompute background and foreground; the new brush comes from
        /// the config's calculation for this button.
        /// </summary>
        private void Button_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
        }

        private void Button_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
        }

        /// <summary>
        /// Selection, highlight, dragging and today-date changes recompute only background and
        /// foreground, not the blackout template.
        /// </summary>
        private void CalendarConfig_SelectionChanged( object sender, EventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
        }

        private void CalendarConfig_HighlightedChanged( object sender, EventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
        }

        private void CalendarConfig_DraggingChanged( object sender, EventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
        }

        /// <summary>
        /// A blackout change refreshes the template without recomputing background or foreground.
        /// </summary>
        private void CalendarConfig_BlackoutChanged( object sender, EventArgs e )
        {
            UpdateBlackoutTemplate();
            UpdateBlackoutForeground();
        }

        private void CalendarConfig_TodayDateChanged( object sender, EventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
        }

        /// <summary>
        /// A display-date change is the only event that refreshes both brushes and the blackout
        /// template together.
        /// </summary>
        private void CalendarConfig_CalendarDisplayDateChanged( object sender, EventArgs e )
        {
            UpdateBackground();
            UpdateForeground();
            UpdateBlackoutTemplate();
        }
    }
}
