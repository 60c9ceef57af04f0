/*
 * Rejects a string that has more than MaxDecimalDigits characters after the culture's decimal
 * separator. Non-strings and strings without a separator pass.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Quasania.Core.Classes.Validators
{
	public class DecimalPrecisionValidationRule : ValidationRule
	{
		public int MaxDecimalDigits { get; set; } = 26;

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value is string stringValue)
			{
				// Only the separator's first character is matched, at its first occurrence. Every
				// character after it counts, so with a limit of 2 and ".", "3.141" has 3 and
				// fails.
				char decimalSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator[0];
				int decimalIndex = stringValue.IndexOf(decimalSeparator);

				// Если есть десятичный разделитель, проверяем количество знаков после него
				if (decimalIndex >= 0)
				{
					int decimalCount = stringValue.Substring(decimalIndex + 1).Length;
					if (decimalCount > MaxDecimalDigits)
					{
						return new ValidationResult(false, $"Слишком много знаков после запятой (максимум {MaxDecimalDigits}).");
					}
				}
			}

			return ValidationResult.ValidResult;
		}
	}
}
