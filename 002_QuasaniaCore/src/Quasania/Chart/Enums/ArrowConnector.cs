namespace Quasania.Chart.Enums
{
    /// <summary>
    /// LastPoint ties the arrow to the price it is drawn at; None draws it free.
    /// </summary>
    public enum ArrowConnector
    {
        None,
        LastPoint
    }
}
