namespace Quasania.Model.Const
{
    /// <summary>
    /// Constants shared by the model and its users.
    /// </summary>
    public static class ModelConstants
    {
        /// <summary>
        /// The name of the sub-account every client starts with.
        /// </summary>
        public const string DEFAULT_SUBACCOUNT = "Default";
    }
}
