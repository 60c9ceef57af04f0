using System.Reflection;

namespace Quasania.Core.Helpers
{
    public static class CloneHelper
    {
        /// <summary>
        /// Copies every public property that the source can read and the target can write (matched
        /// by name and type) onto the target, and returns the target. The copy is shallow.
        /// </summary>
        public static T CloneTo<T>(T source, T target)
        {
            foreach (PropertyInfo sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                PropertyInfo targetProperty = target.GetType().GetProperty(sourceProperty.Name, BindingFlags.Public | BindingFlags.Instance);

                if (targetProperty == null || !targetProperty.CanWrite || targetProperty.GetSetMethod() == null
                    || !targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                {
                    continue;
                }

                targetProperty.SetValue(target, sourceProperty.GetValue(source));
            }

            return target;
        }
    }
}
