/*
 * Keeps a hotkey's text form (Value) and parsed form (HotKey) in step. Setting either one writes
 * the other's backing field directly and raises change notifications for both properties.
 */
using Quasania.Core.UI.Controls;
using Quasania.Core.ViewModels;

namespace Quasania.Core.Classes.HotKeys
{
	public class HotkeyValue : ViewModelBase
    {
		public string Name { get; set; }
		public string Code { get; set; }
		public string Value
		{
			get { return _Value; }
			set
			{
				if (_Value != value)
				{
					_Value = value;
					OnPropertyChanged("Value");

					UpdateHotKey();
				}
			}
		}

		private string _Value;

		public HotKey HotKey
		{
			get { return _HotKey; }
			set
			{
				if (_HotKey != value)
				{
					_HotKey = value;
					OnPropertyChanged("HotKey");

					UpdateValue();
				}
			}
		}
		private HotKey _HotKey;

		/// <summary>
		/// Writes _Value rather than Value, so the Value setter doesn't reparse and call back into
		/// UpdateHotKey. A null HotKey becomes an empty string.
		/// </summary>
		private void UpdateValue()
		{
			var val = HotKey?.ToString() ?? string.Empty;
			if (_Value != val)
			{
				_Value = val;
				OnPropertyChanged("Value");
			}
		}

		/// <summary>
		/// Stores the parse result in _HotKey, bypassing the HotKey setter so UpdateValue isn't
		/// triggered again.
		/// </summary>
		private void UpdateHotKey()
		{
			var val = Helpers.HotKeyParser.Parse(_Value);
			if (_HotKey != val)
			{
				_HotKey = val;
				OnPropertyChanged("HotKey");
			}
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
