// STAND-IN: the first commit calls o.gtx(id) for numbers that were hidden from its source; the
// helper that held them is missing. This stand-in decodes nothing: it always returns the fixed
// marker 0, never the hidden value.
namespace Quasania.Core
{
    /// <summary>
    /// Hidden-numbers stand-in (decodes nothing).
    /// </summary>
    public static class o
    {
        public static int gtx(int id)
        {
            return 0;
        }
    }
}
