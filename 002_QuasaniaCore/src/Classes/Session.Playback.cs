using Quasania.Core.DataProviders.Playback;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// The session's playback: the replay that Tools > Playback loads and its window drives.
    /// </summary>
    public partial class Session
    {
        private Playback _playback;

        public Playback Playback => _playback ??= new Playback();
    }
}
