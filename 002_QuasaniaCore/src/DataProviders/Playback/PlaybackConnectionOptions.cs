/*
 * Holds the settings for a playback connection. Name is shown first and read-only in the Main
 * group, DataProvider is hidden from property grids, and both accessors only store values.
 */
using Quasania.Core.DataProviders.Common;
using System.ComponentModel.DataAnnotations;

namespace Quasania.Core.DataProviders.Playback
{
    public sealed class PlaybackConnectionOptions : ConnectionOptionsBase
    {
        private string _name;
        private string _dataProvider;

        [Display(Name = "Name", GroupName = "Main", Order = 1)]
        [System.ComponentModel.ReadOnly(true)]
        public override string Name
        {
            get => _name;
            set => _name = value;
        }

      
        [System.ComponentModel.Browsable(false)]
        public override string DataProvider
        {
            get => _dataProvider;
            set => _dataProvider = value;
        }
    }
}
