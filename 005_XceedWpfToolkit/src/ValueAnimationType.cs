namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The easing of a RadialGauge's value animation.
  /// </summary>
  public enum ValueAnimationType
  {
    Linear,
    BackEase,
    BounceEase,
    ElasticEase,
    PowerEase
  }
}
