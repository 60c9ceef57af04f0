// STAND-IN for System.Windows.Interactivity (see Behavior.cs): the Interaction.Behaviors attached
// collection that XAML fills.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// This stub has only Behaviors; the library's Interaction also offers GetTriggers.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
