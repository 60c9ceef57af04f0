/*
 * Defines the attached property SubmenuPlacement, so XAML can set a PlacementMode on any
 * DependencyObject; it defaults to Bottom.
 */
namespace Quasania.Core.Helpers;

using System.Windows;
using System.Windows.Controls.Primitives;

public class MenuHelper {
	public static PlacementMode GetSubmenuPlacement(DependencyObject obj) => (PlacementMode)obj.GetValue(SubmenuPlacementProperty);

    public static void SetSubmenuPlacement(DependencyObject obj, PlacementMode value) => obj.SetValue(SubmenuPlacementProperty, value);

    /// <summary>
    /// XAML finds the accessors by the Get/Set plus registered-name pattern, so renaming either
    /// side breaks that link.
    /// </summary>
    public static readonly DependencyProperty SubmenuPlacementProperty =
			DependencyProperty.RegisterAttached(
				"SubmenuPlacement",
				typeof(PlacementMode),
				typeof(MenuHelper),
				new FrameworkPropertyMetadata(PlacementMode.Bottom));
}
