namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Gate's texts for orders: the client-text prefix and how an order finished.</summary>
    public static class GateIoConstants
    {
        public static class OrderReceipt
        {
            /// <summary>Gate accepts a client order text only with this prefix.</summary>
            public const string BaseReceipt = "t-";

            public const string FinishedReceipt = OrderFinishAs.Succeeded;
        }

        public static class OrderFinishAs
        {
            public const string Succeeded = "succeeded";
        }
    }
}
