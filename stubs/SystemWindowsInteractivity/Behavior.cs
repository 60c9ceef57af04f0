// STAND-IN for System.Windows.Interactivity (Blend SDK behaviours; its successor
// Microsoft.Xaml.Behaviors.Wpf is not served here). Written from its callers in Quasania.Core,
// not copied from the real library: a behaviour attached to one element, with the attach and
// detach hooks the callers override.
namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject, IAttachedObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject is not T associatedObject)
            {
                throw new InvalidOperationException("The behaviour cannot be attached to " + dependencyObject?.GetType().Name + ".");
            }
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject != null)
            {
                OnDetaching();
                AssociatedObject = null;
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
