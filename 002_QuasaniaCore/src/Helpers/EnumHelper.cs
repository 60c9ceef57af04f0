namespace Quasania.Core.Helpers;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Quasania.Core.Enums;

/// <summary>
/// Texts of enum values: their Description or EnumMember attribute, or their name when the value
/// has none.
/// </summary>
public static class EnumHelper
{
	public static string Description(this Enum value)
	{
		var field = value.GetType().GetField(value.ToString());
		return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
	}

	public static string GetEnumMemberAttrValue(Enum value)
	{
		var field = value.GetType().GetField(value.ToString());
		return field?.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? value.ToString();
	}

	/// <summary>
	/// Every value of the enum type with its description, in declaration order, leaving out the
	/// excluded values.
	/// </summary>
	public static IEnumerable<ValueDescription> GetAllValuesAndDescriptions(Type enumType, object[] excluded)
	{
		return Enum.GetValues(enumType).Cast<Enum>()
			.Where(value => excluded == null || !excluded.Contains(value))
			.Select(value => new ValueDescription { Value = value, Description = Description(value) })
			.ToList();
	}

	/// <summary>
	/// The unit letter of a series type as interval texts use it: "t", "s", "m", "h", "d", "w", "M"; empty for
	/// types that are no time unit.
	/// </summary>
	public static string ToAbbr(this DataSeriesType type)
	{
		switch (type)
		{
			case DataSeriesType.Tick:
				return "t";
			case DataSeriesType.Second:
				return "s";
			case DataSeriesType.Minute:
				return "m";
			case DataSeriesType.Hour:
				return "h";
			case DataSeriesType.Day:
				return "d";
			case DataSeriesType.Week:
				return "w";
			case DataSeriesType.Month:
				return "M";
			default:
				return string.Empty;
		}
	}
}
