/*
 * Two forms, plain and arrow, of each of the Up and Down directions.
 */
namespace Quasania.Chart.Enums
{
    public enum ArrowDirection
    {
        Up,
        Down,
        UpArrow,
        DownArrow
    }
}
