/*
 * Holds one timestamped log message and formats it as a single text line.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Quasania.Core.Annotations;

namespace Quasania.Core.Classes
{
    public class LogMessage : INotifyPropertyChanged
    {
        private DateTime _dateTime;

        private string _message;

        public DateTime DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                _dateTime = value;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        public override string ToString()
        {
            // The timestamp uses a four-digit year, a 24-hour clock and milliseconds. The literal
            // "!!!" separates it from the message text.
            return DateTime.ToString("yyyy/MM/dd HH:mm:ss.fff") + "!!!" + Message;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
