// STAND-IN: the first commit calls t8.Ͳ61(id) (BitStamp.cs) for strings that were hidden from its
// source, with ids from the classes of namespace O; the helper that held them is missing. This
// stand-in decodes nothing: it returns a fixed marker built from the id alone ("t8" + id), never
// the hidden text. Names compared with it do not match the real ones.
namespace O.AI
{
    /// <summary>
    /// Hidden-strings stand-in (decodes nothing).
    /// </summary>
    public static class t8
    {
        public static string Ͳ61(int id)
        {
            return "t8" + id;
        }
    }
}
