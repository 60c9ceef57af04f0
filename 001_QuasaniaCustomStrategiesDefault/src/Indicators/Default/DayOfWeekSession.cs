/*
 * Tracks the high-low range of a daily time window on selected weekdays and exposes it as five
 * series. SetDefaults selects Monday to Friday with a window from 00:00 to 08:00. DataLoaded
 * creates the series and, when plots are shown, adds the Upper and Lower lines without creating a
 * pane for them. On each bar, OnBarUpdate asks GetSessionDay which session day the bar belongs to,
 * with IsSelected filtering by weekday, and updates private fields that carry the session state
 * between bars. The Indicator and Strategy helpers create the indicator and copy all twelve
 * parameters onto it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Chart.Classes;
using Quasania.Chart.Enums;
using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Custom.Indicators.Default;

namespace Quasania.Custom.Indicators.Default
{
    /// <summary>
    /// The price range of a trading session: the bars from StartHour:StartMinute up to (not
    /// including) EndHour:EndMinute on the chosen weekdays (a session whose end is not after its
    /// start runs past midnight and belongs to the day it starts). Upper and Lower are the highest
    /// high and lowest low of the session so far, kept after it ends until the next one starts
    /// (0 before the first session). Signal is the sign of the session's last close against its
    /// first open. With ExtendTradingPeriod, LastUpper and LastLower carry the previous session's
    /// range (0 otherwise).
    /// </summary>
    [DrawableClass]
    public class DayOfWeekSession : Indicator
    {
        private const string IndicatorName = "Day Of Week Session";
        private const string IndicatorGuid = "A9E4C2B7-5D1F-4A30-8E6C-1B7D9F3A2C58";
        private const string Parameters = "Parameters";
        private const string Days = "Days";

        /// <summary>
        /// True while the previous bar lay in a session; together with _sessionDay, it tells
        /// OnBarUpdate when the current bar starts a new one.
        /// </summary>
        private bool _inSession;
        private System.DateTime _sessionDay;
        private double _sessionOpen;
        /// <summary>
        /// Running range of the current or most recent session. Both stay 0 until the first session
        /// bar, and outside sessions they are left alone, so the series keep the last range.
        /// </summary>
        private double _upper;
        private double _lower;
        /// <summary>
        /// Range of the session before the current one, copied from _upper and _lower when a new
        /// session starts.
        /// </summary>
        private double _lastUpper;
        private double _lastLower;
        /// <summary>
        /// Holds -1, 0 or 1 and keeps its value between sessions.
        /// </summary>
        private double _signal;

        [QuasaniaProperty]
        [Display(Name = "Monday", GroupName = Days, Order = 1)]
        public bool Monday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Tuesday", GroupName = Days, Order = 2)]
        public bool Tuesday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Wednesday", GroupName = Days, Order = 3)]
        public bool Wednesday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Thursday", GroupName = Days, Order = 4)]
        public bool Thursday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Friday", GroupName = Days, Order = 5)]
        public bool Friday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Saturday", GroupName = Days, Order = 6)]
        public bool Saturday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Sunday", GroupName = Days, Order = 7)]
        public bool Sunday { get; set; }

        [QuasaniaProperty]
        [Display(Name = "StartHour", GroupName = Parameters, Order = 8)]
        public int StartHour { get; set; }

        [QuasaniaProperty]
        [Display(Name = "StartMinute", GroupName = Parameters, Order = 9)]
        public int StartMinute { get; set; }

        [QuasaniaProperty]
        [Display(Name = "EndHour", GroupName = Parameters, Order = 10)]
        public int EndHour { get; set; }

        [QuasaniaProperty]
        [Display(Name = "EndMinute", GroupName = Parameters, Order = 11)]
        public int EndMinute { get; set; }

        [QuasaniaProperty]
        [Display(Name = "ExtendTradingPeriod", GroupName = Parameters, Order = 12)]
        public bool ExtendTradingPeriod { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Upper { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Lower { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> LastUpper { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> LastLower { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Signal { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                Monday = Tuesday = Wednesday = Thursday = Friday = true;
                Saturday = Sunday = false;
                StartHour = 0;
                StartMinute = 0;
                EndHour = 8;
                EndMinute = 0;
                ExtendTradingPeriod = false;
            }
            else if (State == State.DataLoaded)
            {
                Upper = new Series<double> { Name = "Upper" };
                AddSeries(Upper);
                Lower = new Series<double> { Name = "Lower" };
                AddSeries(Lower);
                LastUpper = new Series<double> { Name = "LastUpper" };
                AddSeries(LastUpper);
                LastLower = new Series<double> { Name = "LastLower" };
                AddSeries(LastLower);
                Signal = new Series<double> { Name = "Signal" };
                AddSeries(Signal);

                // Only ShowPlots is checked, and the lines are added through AddPanePlot without a
                // pane of their own, unlike ADXSuit and MACD.
                if (Options.ShowPlots)
                {
                    CreatePlots();
                }
            }
        }

        private void CreatePlots()
        {
            AddPanePlot(new Plot(Colors.SeaGreen, "Upper", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = Upper });
            AddPanePlot(new Plot(Colors.IndianRed, "Lower", 1d, PlotLineType.Line, PlotChartType.Line) { DataSource = Lower });
        }

        public override void OnBarUpdate()
        {
            System.DateTime time = DateTime[0];
            // Null means the bar lies outside every selected session.
            System.DateTime? sessionDay = GetSessionDay(time);

            if (sessionDay.HasValue)
            {
                // A new session starts after a bar outside sessions, or when the session day
                // changes between two in-session bars. With start and end both at 00:00, every bar
                // is in a session, so only the date check splits one day from the next.
                if (!_inSession || sessionDay.Value != _sessionDay)
                {
                    // A new session: the range so far becomes the previous session's.
                    _lastUpper = _upper;
                    _lastLower = _lower;
                    _sessionDay = sessionDay.Value;
                    // The first bar's open is kept so that Signal can compare every later close in
                    // the session against it.
                    _sessionOpen = Open[0];
                    _upper = High[0];
                    _lower = Low[0];
                    _inSession = true;
                }
                else
                {
                    _upper = Math.Max(_upper, High[0]);
                    _lower = Math.Min(_lower, Low[0]);
                }

                // Recomputed on each session bar, so it follows the latest close. Example: a first
                // open of 100 and a close of 99.5 give Sign(-0.5) = -1.
                _signal = Math.Sign(Close[0] - _sessionOpen);
            }
            else
            {
                // Leaving a session only clears the flag; the range and signal stay, so the series
                // keep showing them until the next session starts.
                _inSession = false;
            }

            Upper[0] = _upper;
            Lower[0] = _lower;
            // The previous range is tracked either way, but it is only written out when
            // ExtendTradingPeriod is on; otherwise these series hold 0.
            LastUpper[0] = ExtendTradingPeriod ? _lastUpper : 0;
            LastLower[0] = ExtendTradingPeriod ? _lastLower : 0;
            Signal[0] = _signal;
        }

        /// <summary>
        /// The day the session a bar time belongs to started on, or null outside every session.
        /// </summary>
        private System.DateTime? GetSessionDay(System.DateTime time)
        {
            // TimeSpan does not limit hours to 0-23, so EndHour 24 gives an end of one whole day,
            // and a window from 08:00 to 24:00 covers the rest of the day.
            TimeSpan start = new TimeSpan(StartHour, StartMinute, 0);
            TimeSpan end = new TimeSpan(EndHour, EndMinute, 0);
            TimeSpan timeOfDay = time.TimeOfDay;
            System.DateTime day;

            // This is a window inside one day, where the start is included and the end excluded.
            // For example, 00:00-08:00 takes a 07:55 bar but not an 08:00 bar.
            if (start < end)
            {
                if (timeOfDay < start || timeOfDay >= end)
                {
                    return null;
                }

                day = time.Date;
            }
            else if (timeOfDay >= start)
            {
                // The end is not after the start, so the window runs past midnight. A bar at or
                // after the start belongs to the session starting that day; with 22:00-06:00, a
                // Tuesday 23:00 bar gets Tuesday.
                day = time.Date;
            }
            else if (timeOfDay < end)
            {
                // Before the end on the following day, the bar belongs to the session that began
                // yesterday. With 22:00-06:00, a Wednesday 03:00 bar gets Tuesday, so Tuesday's
                // checkbox decides.
                day = time.Date.AddDays(-1);
            }
            else
            {
                // This is the gap between the end and the start of a wrapping window, for example
                // 10:00 with 22:00-06:00.
                return null;
            }

            // The weekday test uses the day the session started, not the bar's own date.
            return IsSelected(day.DayOfWeek) ? day : null;
        }

        private bool IsSelected(DayOfWeek dayOfWeek)
        {
            // Every named day except Sunday has its own case, so default serves Sunday.
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return Monday;
                case DayOfWeek.Tuesday:
                    return Tuesday;
                case DayOfWeek.Wednesday:
                    return Wednesday;
                case DayOfWeek.Thursday:
                    return Thursday;
                case DayOfWeek.Friday:
                    return Friday;
                case DayOfWeek.Saturday:
                    return Saturday;
                default:
                    return Sunday;
            }
        }
    }
}

namespace Quasania.Custom.Indicators
{
    public partial class Indicator
    {
        public DayOfWeekSession DayOfWeekSession(ISeries<double> Input, bool Monday, bool Tuesday, bool Wednesday, bool Thursday, bool Friday, bool Saturday, bool Sunday, int StartHour, int StartMinute, int EndHour, int EndMinute, bool ExtendTradingPeriod, ScriptOptions Options = null)
        {
            // The parameter names shadow the properties, so each value is copied through the
            // indicator prefix in the callback.
            return AddIndicator(new DayOfWeekSession(), Input, Options, indicator =>
            {
                indicator.Monday = Monday;
                indicator.Tuesday = Tuesday;
                indicator.Wednesday = Wednesday;
                indicator.Thursday = Thursday;
                indicator.Friday = Friday;
                indicator.Saturday = Saturday;
                indicator.Sunday = Sunday;
                indicator.StartHour = StartHour;
                indicator.StartMinute = StartMinute;
                indicator.EndHour = EndHour;
                indicator.EndMinute = EndMinute;
                indicator.ExtendTradingPeriod = ExtendTradingPeriod;
            });
        }

        public DayOfWeekSession DayOfWeekSession(bool Monday, bool Tuesday, bool Wednesday, bool Thursday, bool Friday, bool Saturday, bool Sunday, int StartHour, int StartMinute, int EndHour, int EndMinute, bool ExtendTradingPeriod, ScriptOptions Options = null)
        {
            return DayOfWeekSession(Input, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday, StartHour, StartMinute, EndHour, EndMinute, ExtendTradingPeriod, Options);
        }
    }
}

namespace Quasania.Custom.Strategies
{
    public partial class Strategy
    {
        public DayOfWeekSession DayOfWeekSession(ISeries<double> Input, bool Monday, bool Tuesday, bool Wednesday, bool Thursday, bool Friday, bool Saturday, bool Sunday, int StartHour, int StartMinute, int EndHour, int EndMinute, bool ExtendTradingPeriod, ScriptOptions Options = null)
        {
            // Hands this strategy's data context to the shared _indicator object before
            // delegating.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.DayOfWeekSession(Input, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday, StartHour, StartMinute, EndHour, EndMinute, ExtendTradingPeriod, Options);
        }

        public DayOfWeekSession DayOfWeekSession(bool Monday, bool Tuesday, bool Wednesday, bool Thursday, bool Friday, bool Saturday, bool Sunday, int StartHour, int StartMinute, int EndHour, int EndMinute, bool ExtendTradingPeriod, ScriptOptions Options = null)
        {
            // The overload without an input forwards the strategy's own Input.
            _indicator.SetDataCalcContext(GetDataCalcContext());
            return _indicator.DayOfWeekSession(Input, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday, StartHour, StartMinute, EndHour, EndMinute, ExtendTradingPeriod, Options);
        }
    }
}
