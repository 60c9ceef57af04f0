/*
 * Pairs any enum value with text that ToString returns for display.
 */
namespace Quasania.Core.Helpers;

using System;

public class ValueDescription
{
	public Enum Value { get; set; }

	public String Description { get; set; }

	public override string ToString() => Description;
}
