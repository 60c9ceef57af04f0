/*
 * Attached property that sizes a ListView's GridView columns from a semicolon-separated spec such
 * as "100;2*;Auto". Setting it waits for the next layout pass, finds the GridView and applies the
 * widths, then reapplies them whenever the ListView's size changes. Fixed entries take their pixel
 * value and Auto entries get 50. Star entries share the ListView width left after fixed entries,
 * in proportion to their weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quasania.Core.Classes.UI
{
	public class GridViewColumnsBehavior
	{
		public static readonly DependencyProperty ProportionalWidthsProperty =
			DependencyProperty.RegisterAttached(
				"ProportionalWidths",
				typeof(string),
				typeof(GridViewColumnsBehavior),
				new PropertyMetadata(null, ProportionalWidthsChanged));

		public static string GetProportionalWidths(DependencyObject obj)
		{
			return (string)obj.GetValue(ProportionalWidthsProperty);
		}

		public static void SetProportionalWidths(DependencyObject obj, string value)
		{
			obj.SetValue(ProportionalWidthsProperty, value);
		}

		private static void ProportionalWidthsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not ListView lv)
			{
				return;
			}

			// The handler unhooks itself first, so the lookup runs on the first layout pass only.
			void OnLayoutUpdated(object s, EventArgs ev)
			{
				lv.LayoutUpdated -= OnLayoutUpdated;

				// if gridview is alrdy assigned
				if (lv.View is GridView gv)
				{
					SetGridViewColWidths(lv, gv);
					return;
				}

				// If View isn't a GridView, templates are applied so the visual tree exists before
				// it is searched.
				lv.ApplyTemplate();
				FindVisualChild<ScrollViewer>(lv)?.ApplyTemplate();

				gv = FindVisualChild<GridView>(lv);
				if (gv != null)
				{
					SetGridViewColWidths(lv, gv);
				}
			}

			lv.LayoutUpdated += OnLayoutUpdated;
		}

		private static void SetGridViewColWidths(ListView lv, GridView gv)
		{
			void UpdateWidth(object o, SizeChangedEventArgs e)
			{
				UpdateColumnWidths(lv, gv);
			}

			// re-run logic on size changes
			lv.SizeChanged += UpdateWidth;

			UpdateColumnWidths(lv, gv);
		}

		private static void UpdateColumnWidths(ListView lv, GridView gv)
		{
			string[] strWidths = GetProportionalWidths(lv)?.Split(';');

			// A missing spec, or one whose entry count differs from the column count, leaves every
			// width unchanged.
			if (strWidths?.Length != gv.Columns.Count)
				return;

			double totalWidthForStars = lv.ActualWidth;
			double totalAbsoluteWidth = 0;

			foreach (string strWidth in strWidths)
			{
				if (strWidth.EndsWith("*")) continue;
				if (strWidth == "Auto") continue;
				if (double.TryParse(strWidth, out double absoluteWidth))
					totalAbsoluteWidth += absoluteWidth;
			}

			// Auto entries are not subtracted here. The result is clamped at 0 so fixed widths
			// wider than the ListView can't give star columns negative widths. Example: at width
			// 400, "100;2*;*" leaves 300, so 2* gets 200 and * gets 100.
			totalWidthForStars = Math.Max(0, totalWidthForStars - totalAbsoluteWidth);

			double totalStars = 0;
			List<double> parsedWidths = [];

			foreach (string strWidth in strWidths)
			{
				if (strWidth.EndsWith("*"))
				{
					// A bare "*" trims to an empty string, fails to parse and counts as weight 1.
					if (double.TryParse(strWidth.TrimEnd('*'), out double relativeWidth))
					{
						parsedWidths.Add(relativeWidth);
						totalStars += relativeWidth;
					}
					else
					{
						parsedWidths.Add(1);
						totalStars += 1;
					}
				}
				else
				{
					// Non-star entries add weight 0 so parsedWidths stays index-aligned with
					// strWidths.
					parsedWidths.Add(0);
				}
			}


			for (int i = 0; i < gv.Columns.Count; i++)
			{
				if (strWidths[i].EndsWith("*"))
				{
					if (totalStars > 0)
					{
						double proportion = parsedWidths[i] / totalStars;
						gv.Columns[i].Width = totalWidthForStars * proportion;
					}
					else
					{
						// Reached only when every star weight is 0. The star space is then divided
						// by the total column count: "0*;0*;100" at width 400 gives each star
						// column 100.
						gv.Columns[i].Width = totalWidthForStars / gv.Columns.Count;
					}
				}
				else if (strWidths[i] == "Auto")
				{
					gv.Columns[i].Width = 50;
				}
				else
				{
					// Parsing uses the current culture's number format. An unparsable entry leaves
					// that column's width as it was.
					if (double.TryParse(strWidths[i], out double value))
						gv.Columns[i].Width = value;
				}
			}
		}

		/// <summary>
		/// Depth-first search that checks each child before descending into it. It returns the
		/// first descendant of type T, or null if there is none.
		/// </summary>
		private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
		{
			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				var child = VisualTreeHelper.GetChild(obj, i);

				if (child is T tChild)
					return tChild;

				var childOfChild = FindVisualChild<T>(child);

				if (childOfChild != null)
					return childOfChild;
			}

			return null;
		}
	}
}
