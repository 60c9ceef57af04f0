/*
 * Declares attributes: three marker attributes with no members, VisibleAttribute holding a visible
 * flag with a list of PropertyVisibility values, and ExcludePriceTypeAttribute holding a list of
 * PriceType values.
 */
using System;
using Quasania.Core.Enums;

namespace Quasania.Core.Attributes;

public class VisibleAttribute : Attribute
{
    private readonly PropertyVisibility[] visibilities;
    private readonly bool visible;

    public VisibleAttribute(bool visible, params PropertyVisibility[] visibilities)
    {
        this.visible   = visible;
        this.visibilities = visibilities;
    }

    public PropertyVisibility[] Visibilities() { return visibilities; }

    public bool Visible() { return visible; }
}

public class QuasaniaPropertyAttribute : Attribute { }

public class CustomConnectionOptionAttribute : Attribute { }

public class QuasaniaTimePropertyAttribute : Attribute { }

public class ExcludePriceTypeAttribute : Attribute
{
    public  PriceType[] Exclude { get; private set; }

    /// <summary>
    /// With no arguments, params gives Exclude an empty array rather than null; an explicit null
    /// argument leaves it null.
    /// </summary>
    public ExcludePriceTypeAttribute(params PriceType[] exclude) { Exclude = exclude; }
}
