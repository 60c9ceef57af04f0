/*
 * Static argument checks that throw ArgumentNullException when a string is null or empty, an
 * object is null, or a DateTime equals DateTime.MinValue.
 */
namespace Quasania.Core.DataProviders.Utility;

using System;

public class Guard
	{
		public static void AgainstNullOrEmpty(string param, string name = null)
		{
			if (string.IsNullOrEmpty(param))
			{
				// Without a caller-supplied name, the exception reports "param" as the argument
				// name.
				throw new ArgumentNullException(name ?? nameof(param));
			}
		}

		public static void AgainstNull(object param, string name = null)
		{
			if (param == null)
			{
				throw new ArgumentNullException(name ?? nameof(param));
			}
		}
		public static void AgainstDateTimeMin(DateTime param, string name = null)
		{
			if (param == DateTime.MinValue)
			{
				throw new ArgumentNullException(name ?? nameof(param));
			}
		}
	}
