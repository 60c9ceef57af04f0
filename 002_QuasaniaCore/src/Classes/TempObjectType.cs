/*
 * Wraps a Type and exposes its short name, without namespace, as DisplayName.
 */
using System;

namespace Quasania.Core.Classes
{
	public class TempObjectType(Type type)
	{
		public string DisplayName => Type.Name;
		public Type Type { get; private set; } = type;
	}
}
