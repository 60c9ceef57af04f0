using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Interfaces;

namespace Quasania.Core.DataProviders.Okx;

public partial class OkxClient : CommonClient
{
}
