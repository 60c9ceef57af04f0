namespace Quasania.Core.DataProviders.Htx.Enums;

/// <summary>
/// The unit letters of a series' period, as EnumHelper.ToAbbr gives them.
/// </summary>
public static class PeriodTypes
{
    public const string Second = "s";
    public const string Minute = "m";
    public const string Hour = "h";
    public const string Day = "d";
    public const string Week = "w";
}
