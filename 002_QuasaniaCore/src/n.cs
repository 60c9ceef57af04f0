// STAND-IN: the first commit calls n.gtx(id) for strings that were hidden from its source; the
// helper that held them is missing. This stand-in decodes nothing: it returns a fixed marker built
// from the id alone ("n" + id), never the hidden text. The marker is distinct per id so that
// dependency-property registrations stay unique; names compared with it do not match.
namespace Quasania.Core
{
    /// <summary>
    /// Hidden-strings stand-in (decodes nothing).
    /// </summary>
    public static class n
    {
        public static string gtx(int id)
        {
            return "n" + id;
        }
    }
}
