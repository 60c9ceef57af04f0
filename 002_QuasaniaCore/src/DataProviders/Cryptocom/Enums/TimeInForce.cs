using System.Runtime.Serialization;

namespace Quasania.Core.DataProviders.Cryptocom.Enums
{
    /// <summary>
    /// The EnumMember values, not the member names, are the text sent to and read from the
    /// exchange; numeric values are fixed explicitly.
    /// </summary>
    public enum TimeInForce
    {
        [EnumMember(Value = "GOOD_TILL_CANCEL")]
        GTC = 0,  // Order will work until cancelled unless rejected

        [EnumMember(Value = "IMMEDIATE_OR_CANCEL")]
        IOC = 1,  // Immediately execute transaction for as much as possible and cancel any remaining balance

        [EnumMember(Value = "FILL_OR_KILL")]
        FOK = 2   // Immediately execute order for entire amount or cancel the entire order
    }
}
