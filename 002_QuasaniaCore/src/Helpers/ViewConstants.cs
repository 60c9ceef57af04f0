namespace Quasania.Core.Helpers;

/// <summary>
/// Codes of the saved column layouts (ViewOptions rows) of the provider views.
/// </summary>
public static class ViewConstants
{
	public const string BitGet = "BitGet";
}
