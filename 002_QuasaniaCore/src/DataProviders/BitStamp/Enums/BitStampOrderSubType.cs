namespace Quasania.Core.DataProviders.BitStamp.Enums
{
    /// <summary>
    /// The order subtype of order requests and order messages. ToDictionary sends a subtype only
    /// through its EnumMember text; the exchange's text for Market is not known from the code, so
    /// none is given and the field is left out of the form.
    /// </summary>
    public enum BitStampOrderSubType
    {
        Market
    }
}
