// STAND-IN for System.Windows.Interactivity (see Behavior.cs): an object attached to one element.
namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
