// STAND-IN: ids of strings hidden from the first commit's source, passed to t8.Ͳ61 (see
// O/AI/t8.cs). The real ids are unknown; each member holds a distinct number of its own.
namespace O
{
    /// <summary>
    /// Hidden-string ids (stand-in).
    /// </summary>
    public static class Ͱp11
    {
        public const int ͰCOe = 14;
    }
}
