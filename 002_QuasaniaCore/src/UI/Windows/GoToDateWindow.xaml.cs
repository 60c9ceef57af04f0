/*
 * Lets the user pick a new replay position. Both properties start from the playback's current
 * date, the XAML edits them through DataContext, and OK writes the combined value back to the
 * playback.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Quasania.Core.UI.Windows
{
    public partial class GoToDateWindow : Window
    {
        private readonly Quasania.Core.DataProviders.Playback.Playback _playback;
        private DateTime _currentDate;
        private DateTime _currentTime;

        public DateTime CurrentDate
        {
            get { return _currentDate; }
            set
            {
                if (_currentDate != value)
                {
                    _currentDate = value;
                }
            }
        }

        public DateTime CurrentTime
        {
            get { return _currentTime; }
            set
            {
                if (_currentTime != value)
                {
                    _currentTime = value;
                }
            }
        }

        public GoToDateWindow(Quasania.Core.DataProviders.Playback.Playback playback)
        {
            InitializeComponent();
            _playback = playback;
            CurrentDate = playback.CurrentDate;
            // Seeded from the same value as CurrentDate, but only its time part is used when OK is
            // pressed.
            CurrentTime = playback.CurrentDate;
            DataContext = this;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Takes the day from CurrentDate and the hours, minutes and seconds from CurrentTime.
            // Sub-second parts are dropped, so a time of 14:30:15.5 lands on 14:30:15 of the
            // chosen day.
            _playback.CurrentDate = new DateTime(CurrentDate.Year, CurrentDate.Month, CurrentDate.Day, CurrentTime.Hour, CurrentTime.Minute, CurrentTime.Second);
            DialogResult = true;
        }
    }
}
