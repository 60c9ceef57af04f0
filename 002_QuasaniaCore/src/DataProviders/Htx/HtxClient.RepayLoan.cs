/*
 * Posts a loan repayment to the Htx trade API and returns the parsed collection of RepayResult
 * unchanged. The request object is serialized to JSON and sent through the API processor that the
 * partial HtxClient holds.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Common.Response;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Htx.Models.WebSockets;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;
using Quasania.Core.ViewModels.DataSeries;
using Quasania.Core.Controllers;
using Quasania.Chart.Interfaces;
using Quasania.Model.Model;
using TAccountOrderSide = Quasania.Core.Enums.OrderSide;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        public async Task<BaseCollectionResponse<RepayResult>> RepayLoanEndPoint(HtxRepayLoanRequest request)
        {
            // The repayment endpoint data comes from HtxEndpoints and tells the processor where to
            // post.
            var endpointData = HtxEndpoints.Trade.RepayLoan();

            // The request object is sent as a UTF-8 JSON body.
            var response = await _apiProcessor.ProcessPostRequest<BaseCollectionResponse<RepayResult>>(
                    endpointData,
                    content: new StringContent(
                        JsonConvert.SerializeObject(request),
                        Encoding.UTF8,
                        "application/json")
                );
            // No exception is caught here, so any failure in serializing or posting reaches the
            // caller.
            return response;

        }
    }
}
