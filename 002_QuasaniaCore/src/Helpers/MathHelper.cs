namespace Quasania.Core.Helpers;

using System;
using System.Globalization;
using System.Linq;

public static class MathHelper
{
	/// <summary>
	/// Округляет значение до ближайшего значения, кратного размеру тика
	/// </summary>
	/// <param name="value">Значение для округления</param>
	/// <param name="tickSize">Размер тика</param>
	/// <returns>Округленное значение</returns>
	public static double RoundToTickSize(this double value, double tickSize)
	{
		// Double remainder is inexact: 0.3 % 0.1 gives about 0.1 rather than 0, so exact multiples
		// can still be moved to a neighbouring tick.
		var remainder = value % tickSize;
		if (remainder == default)
		{
			return value;
		}

		// For negative values the remainder is negative, so it is shifted by one tick to keep
		// lowerTick below value as in the positive case.
		if (remainder < 0)
		{
			remainder += tickSize;
		}

		var lowerTick = value - remainder;
		var upperTick = lowerTick + tickSize;

		// Ties go to the upper tick: 1.05 with tick 0.1 compares 0.05 < 0.05, false, so the result
		// is about 1.1.
		return remainder < (upperTick - value) ? lowerTick : upperTick;
	}

	/// <summary>
	/// Округляет размер лота до ближайшей кратной величины инструмента.
	/// </summary>
	/// <param name="value">Рассчитанный размер лота</param>
	/// <param name="minLotSize">Минимальный размер инструмента (например, 0.01, 0.0001)</param>
	/// <returns>Округленное значение, кратное minLotSize</returns>
	public static double RoundToMinLotSize(this double value, double minLotSize)
	{
		// Проверка на валидность минимального размера лота
		if (minLotSize <= 0 || double.IsNaN(minLotSize) || double.IsInfinity(minLotSize))
		{
			// Если минимальный размер лота недействителен, возвращаем исходное значение
			return value;
		}

		// Zero and negative sizes collapse to 0 before any division, so the lot count below cannot
		// go negative.
		if (value <= 0)
		{
			return 0;
		}

		// Working in decimal avoids binary drift in the division; casting a double beyond decimal
		// range throws OverflowException.
		var valueDecimal = (decimal)value;
		var minLotSizeDecimal = (decimal)minLotSize;

		// Рассчитываем, сколько раз minLotSize помещается в valueDecimal
		var lots = Math.Round(valueDecimal / minLotSizeDecimal, MidpointRounding.AwayFromZero);

		// Unreachable after the value check above, kept as a floor for the lot count.
		if (lots < 0)
		{
			lots = 0;
		}


		// Умножаем обратно, чтобы получить размер лота, кратный minLotSize
		var roundedValue = lots * minLotSizeDecimal;

		// Определяем количество десятичных знаков
		var decimalPlaces = GetDecimalPlaces(minLotSize);

		// Округляем до необходимого количества десятичных знаков
		var result = Math.Round(roundedValue, decimalPlaces, MidpointRounding.AwayFromZero);

		// Example: 0.123 with minLotSize 0.01 gives 12.3 lots, rounded to 12, then 0.12 at 2
		// places.
		return (double)result;
	}


	/// <summary>
	/// Определяет количество десятичных знаков в числе.
	/// Метод корректно обрабатывает случаи, когда число представлено в экспоненциальной форме.
	/// </summary>
	/// <param name="number">Число для анализа.</param>
	/// <returns>Количество десятичных знаков.</returns>
	/// <example>
	/// GetDecimalPlaces(1.23450) → 4
	/// GetDecimalPlaces(0.0001)   → 4
	/// GetDecimalPlaces(1e-5)     → 5
	/// GetDecimalPlaces(999.999)  → 3
	/// </example>
	private static int GetDecimalPlaces(double number)
	{
		// Проверка на некорректные значения
		if (number <= 0 || double.IsNaN(number) || double.IsInfinity(number))
		{
			// Invalid or non-positive numbers report zero places, so the caller rounds to whole
			// units.
			return 0;
		}

		// Small steps such as 1E-05 print in exponent form, so only they need the exponent branch.
		if (number < 1.0)
		{
			// Используем строковое представление для точного подсчёта десятичных знаков
			var numberStr = number.ToString(CultureInfo.InvariantCulture);

			// Обработка экспоненциальной формы (например, 1E-05)
			if (numberStr.Contains('E') || numberStr.Contains('e'))
			{
				// "1E-05" splits into "1" and "-05"; the exponent's magnitude plus the mantissa's
				// places is the place count, so "1.5E-05" gives 6.
				var parts = numberStr.ToUpper().Split('E', StringSplitOptions.None);
				if (parts.Length == 2 && parts[1].StartsWith("-"))
				{
					if (int.TryParse(parts[1], out var exponent))
					{
						var mantissaDot = parts[0].IndexOf('.');
						return Math.Abs(exponent) + (mantissaDot == -1 ? 0 : parts[0].Length - mantissaDot - 1);
					}
				}
			}

			// Поиск десятичной точки в обычной форме
			var decimalPointIndex = numberStr.IndexOf('.');
			if (decimalPointIndex != -1)
			{
				// Count of characters after the point, e.g. "0.0001" gives 4.
				return numberStr.Length - decimalPointIndex - 1;
			}
		}

		// Для чисел не меньше 1 или если десятичная точка не найдена
		var normalStr = number.ToString(CultureInfo.InvariantCulture);
		var dotIndex = normalStr.IndexOf('.');
		if (dotIndex == -1)
		{
			return 0;
		}
		// Numbers of 1 or more also count places after the point, e.g. "999.999" gives 3; whole
		// numbers give 0.
		return normalStr.Length - dotIndex - 1;
	}

	/// <summary>
	/// Возвращает вес младшего десятичного разряда, основываясь на точности, указанной в строке.
	/// </summary>
	/// <param name="number">Число для анализа.</param>
	/// <returns>Вес младшего разряда (например, 0.0001 для "1.2345").</returns>
	public static double GetLastDigitWeight(double number)
	{
		// Преобразуем число в строку
		// Используйте CultureInfo.InvariantCulture для консистентного формата с точками
		var numberStr = number.ToString(CultureInfo.InvariantCulture);

		// Small numbers print in exponent form (e.g. "1E-05"), so the weight comes from the exponent
		var expIndex = numberStr.IndexOf('E');
		if (expIndex != -1 && numberStr[expIndex + 1] == '-')
		{
			var mantissa = numberStr.Substring(0, expIndex);
			var mantissaDot = mantissa.IndexOf('.');
			var mantissaPlaces = mantissaDot == -1 ? 0 : mantissa.Length - mantissaDot - 1;
			var exponent = int.Parse(numberStr.Substring(expIndex + 1), CultureInfo.InvariantCulture);
			return Math.Pow(10, exponent - mantissaPlaces);
		}

		// Проверка на наличие десятичной части
		if (!numberStr.Contains("."))
		{
			// Целое число, последний разряд имеет вес 1 (например, "1234" -> 1)
			return 1.0;
		}

		// Large numbers print in exponent form without a point and are treated as integers with
		// weight 1 above.
		var parts = numberStr.Split(['.'], StringSplitOptions.None);
		// Длина дробной части, например, "2345" -> 4
		var decimalPlaces = parts[1].Length;

		// Результат: 10 в степени (-4) для 4 знаков
		return Math.Pow(10, -decimalPlaces);
	}
}
