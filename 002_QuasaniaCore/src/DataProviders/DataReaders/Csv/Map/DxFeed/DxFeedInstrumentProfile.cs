using AutoMapper;
using Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed.Classes;
using Quasania.Core.DataProviders.DxFeed.Models;

namespace Quasania.Core.DataProviders.DataReaders.Csv.Map.DxFeed
{
    /// <summary>
    /// Turns the instrument rows that InstrumentsDataReader reads into the feed's instruments,
    /// property by property of the same name.
    /// </summary>
    public class DxFeedInstrumentProfile : Profile
    {
        public DxFeedInstrumentProfile()
        {
            CreateMap<Future, DxFeedInstrument>();
            CreateMap<Classes.Index, DxFeedInstrument>();
            CreateMap<ProductIns, DxFeedInstrument>();
            CreateMap<Stock, DxFeedInstrument>();
        }
    }
}
