using System;

namespace Quasania.Core.Attributes;

/// <summary>
/// Marks an indicator of the custom project whose wrappers (the Indicator and Strategy methods that
/// make it) ProjectBuilder generates from its [QuasaniaProperty] properties.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DrawableClassAttribute : Attribute { }
