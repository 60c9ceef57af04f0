/*
 * Cancels an exchange order by choosing one of four cancel calls based on the instrument type
 * ("SPOT" or "FUTURE") and on whether the order is a stop or stop-limit order. Each branch builds
 * its own request model and awaits the matching POST helper. A null Data in the response counts as
 * failure and throws with the response's ErrorMessage. Every exception is then rewrapped with a
 * 'CancelOrder' prefix. A spot margin order that is not a stop order and was cancelled
 * successfully is then passed to RepayAndWithdraw.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Request;
using Quasania.Core.DataProviders.Htx.Models.Request;
using Quasania.Core.DataProviders.Htx.Models.Response;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Htx
{
    public partial class HtxClient : CommonClient
    {
        /// <summary>
        /// Отмена ордера.
        /// Реализует логику обработки СПОТОВОГО и ФЬЮЧЕРСНОГО ордера
        /// </summary>
        public override async Task CancelOrder(IRequest request)
        {
            // Exceptions thrown in the branches below reach the catch and are rewrapped, so a
            // caller sees the outer prefix followed by the branch message, with the original kept
            // as InnerException.
            try
            {
                // A request of any other type falls through, and the method completes without
                // sending anything.
                if (request is CancelOrderRequest cancelRequest)
                {
                    var order = cancelRequest.Order;

                    // Type is compared as exact, case-sensitive text; any value other than "SPOT"
                    // or "FUTURE" ends in the unknown-instrument exception.
                    if (order.Instrument.Type == "SPOT")
                    {
                        // определить тип ордера
                        if (order.OrderType == OrderType.Stop || order.OrderType == OrderType.StopLimit)
                        {
                            // stop-limit ордер: НЕОБХОДИМО ПЕРЕДАВАТЬ МАССИВ ИД ! БЕЗ ИДЕГО НЕ ОТМЕНЯЕТСЯ !! ФАКТ !!!
                            var requestForCancel = new HtxCancelSpotStopOrderRequest
                            {
                                ClientOrderIds = new List<string>(){order.Guid.ToString()}
                            };
                            // The spot stop cancel identifies the order by its Guid, sent as a
                            // one-element list of client order ids, rather than by the exchange id
                            // Sid.
                            var cancelResponse = await CancelSpotStopOrder(requestForCancel);
                            if (cancelResponse.Data == null)
                            {
                                throw new Exception("Не удалось отменить СПОТОВЫЙ СТОП-ордер (Htx): " +
                                                    cancelResponse.ErrorMessage);
                            }
                        }
                        else
                        {
                            // обычный (limit или market) ордер -- можно передать только ид ордера
                            var requestForCancel = new HtxCancelSpotOrderRequest()
                            {
                                OrderId = order.Sid,
                                Symbol = order.Instrument.Symbol.ToLower()
                            };
                            // The regular spot cancel sends Sid and the lowercased symbol, so
                            // "BTCUSDT" becomes "btcusdt"; CancelSpotOrder also builds both values
                            // into the endpoint.
                            var cancelResponse = await CancelSpotOrder(requestForCancel);
                            if (cancelResponse.Data != null)
                            {
                                // Если ордер маржинальный, то его надо отдельно закрыть (не отменить продажей токена), который взят взаймы
                                if (order.IsMargin)
                                {   
                                    // Runs only after a successful cancel, because a failed cancel
                                    // throws first; margin stop orders take the other branch and
                                    // never reach this call.
                                    await RepayAndWithdraw(order);
                                }
                                
                            }
                            else
                            {
                                throw new Exception("Не удалось отменить СПОТОВЫЙ ордер (Htx): " +
                                                    cancelResponse.ErrorMessage);
                            }
                        }
                    }
                    else if (order.Instrument.Type == "FUTURE")
                    {
                        // Both futures branches derive the same identifiers from an underscore
                        // symbol: "BTC_USDT" gives ContractCode "BTC-USDT" and Pair "BTC-USDT"
                        // (the first part plus "-USDT"), always with contract type "swap".
                        if (order.OrderType == OrderType.Stop || order.OrderType == OrderType.StopLimit)
                        {
                            // stop-limit ордер
                            var requestForCancel = new HtxCancelFutureStopOrderRequest
                            {
                                OrderId = order.Sid,
                                ContractCode = order.Instrument.Symbol.Replace("_", "-"),
                                Pair = order.Instrument.Symbol.Split('_')[0] + "-USDT",
                                ContractType = "swap"
                            };
                            var cancelResponse = await CancelFutureStopOrder(requestForCancel);
                            if (cancelResponse.Data == null)
                            {
                                throw new Exception("Не удалось отменить ФЬЮЧЕРСНЫЙ СТОП-ордер (Htx): " +
                                                    cancelResponse.ErrorMessage);
                            }
                        }
                        else
                        {
                            // обычный ордер
                            var requestForCancel = new HtxCancelFutureOrderRequest
                            {
                                OrderId = order.Sid,
                                ContractCode = order.Instrument.Symbol.Replace("_", "-"),
                                Pair = order.Instrument.Symbol.Split('_')[0] + "-USDT",
                                ContractType = "swap"
                            };
                            var cancelResponse = await CancelFutureOrder(requestForCancel);
                            if (cancelResponse.Data == null)
                            {
                                throw new Exception("Не удалось отменить ФЬЮЧЕРСНЫЙ ордер (Htx): " +
                                                    cancelResponse.ErrorMessage);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Неизвестный тип торгового инструмента: " + order.Instrument.Type);
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Ошибка выполнения 'CancelOrder': " + exc.Message, exc);
            }
        }
        
        /// <summary>
        /// Спот. Отмена ордера по его идентификатору
        /// </summary>
        public async Task<HtxOrderResponse> CancelSpotOrder(HtxCancelSpotOrderRequest request)
        {
            // Unlike the other three helpers, this one puts the order id and symbol into the
            // endpoint itself, while still serializing the same request as the JSON body.
            var endpoint = HtxEndpoints.Trade.CancelSpotOrder(request.OrderId, request.Symbol);

            // Returns the deserialized HtxOrderResponse; CancelOrder reads only its Data and
            // ErrorMessage.
            return await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(
                endpoint,
                content: new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Спот. Отмена Stop-Limit ордера по его идентификатору
        /// </summary>
        public async Task<HtxOrderResponse> CancelSpotStopOrder(HtxCancelSpotStopOrderRequest request)
        {
            // The endpoint takes no arguments, here and in both futures helpers, so all
            // identifiers travel in the UTF-8 JSON body.
            var endpoint = HtxEndpoints.Trade.CancelSpotStopOrder();

            return await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(
                endpoint,
                content: new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Фьючерс. Отмена ордера по его идентификатору
        /// </summary>
        public async Task<HtxOrderResponse> CancelFutureOrder(HtxCancelFutureOrderRequest request)
        {
            var endpoint = HtxEndpoints.Trade.CancelFutureOrder();

            return await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(
                endpoint,
                content: new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Фьючерс. Отмена Stop-Limit ордера по его идентификатору
        /// </summary>
        public async Task<HtxOrderResponse> CancelFutureStopOrder(HtxCancelFutureStopOrderRequest request)
        {
            var endpoint = HtxEndpoints.Trade.CancelFutureStopOrder();

            return await _apiProcessor.ProcessPostRequest<HtxOrderResponse>(
                endpoint,
                content: new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
        }
    }
}
