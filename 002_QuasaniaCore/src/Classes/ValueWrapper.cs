/*
 * Holds a value-type value inside a reference-type object whose Value can be reassigned.
 */
namespace Quasania.Core.Classes
{
	public class ValueWrapper<T> where T : struct
	{
		public T Value { get; set; }

		public ValueWrapper(T value)
		{
			Value = value;
		}
	}
}
