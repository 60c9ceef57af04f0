using StatDescriptive;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataCalc.CalcStat;

/// <summary>
/// This class collects trades across calls and keeps running totals in its fields, so you should
/// call Reset before evaluating a new set of trades.
/// </summary>
public class CalcStat
{
    /// <summary>
    /// Список сделок
    /// </summary>
    List<ITrade> TradeListResult { get; set; } = null!;

    /// <summary>
    /// Список доходностей сделок в процентах
    /// </summary>
    List<double> TradeProfitList { get; set; } = null!;

    /// <summary>
    /// Список просадок
    /// </summary>
    List<DrawDown> DrawDowns { get; set; } = null!;

    /// <summary>
    /// Статистика
    /// </summary>
    Dictionary<AnalyticalFeature, object> StatDictionary { get; set; } = null!;

    /// <summary>
    /// Наименование
    /// </summary>
    public string Name { get; set; }

    #region Статистика расчетов по сделкам
        // Кумулятивный результат
        double CumulativeProfit { get; set; }

        // Фиксированная комиссия и проскальзывание
        double CommissionSum { get; set; }

        // Последняя сделка
        ITrade? LastTrade { get; set; }

        // Максимальная эквити
        double MaxCumProfit;

        // Эквити в начале максимальной просадки
        double PeakValueCurve;

        // Максимальная просадка
        double MaxCumulativeDrawdown;

        // Дата максимальной просадки
        DateTime PeakDate;

        // Результат предыдущей сделки
        double CurrentDrawDown { get; set; }

        // Индекс последней сделки
        int TradeIndex { get; set; }

        // Суммарный результат по прибыльным сделкам
        double SumProfit { get; set; }

        // Колличество прибыльных сделок
        int WinTradeCount { get; set; }

        // Cуммарный результат по убыточным сделкам
        double SumLoss { get; set; }

        // Макимально прибыльных сделок подряд
        int MaxWinTrades { get; set; }

        // Максимально убыточных сделок подряд
        int MaxLoseTrades { get; set; }

        // Текущая серия прибыльных сделок
        int CurrentBestSeries { get; set; }

        // Текущая серия убыточных сделок
        int CurrentLoseSeries { get; set; }

        // Сумма результатов прибыльных сделок
        double CumulativePnLList { get; set; }

        // Сумма результатов убыточных сделок
        double CumulativeLossList { get; set; }

        // Минимальное значение кривой капитала
        double TotalMinCumProfit { get; set; }

        // Количество обновлений максимума эквити
        int NumberDaysNoEquityHigh { get; set; }

        // MAE
        double Mae { get; set; }

    #endregion

    /// <summary>
    /// Стартовый баланс расчетов
    /// </summary>
    public double StartingCapital { get; set; } = 0;

    /// <summary>
    /// Коструктор
    /// </summary>
    /// <param name="startingCapital">Начальный капитал</param>
    /// <param name="name">Имя</param>
    public CalcStat(double startingCapital = 0, string name = "")
    {
        // The name parameter is ignored, and every instance gets a new GUID string as its name.
        Name             = Guid.NewGuid().ToString();
        StartingCapital = startingCapital;
        Reset();
    }

    /// <summary>
    /// Словарь для статистики
    /// </summary>
    /// <returns>Шаблон статистики</returns>
    private Dictionary<AnalyticalFeature, object> GetStatTemplate()
    {
        Dictionary<AnalyticalFeature, object> result = new()
        {
            // Начальная дата
            { AnalyticalFeature.BeginDate, null! },

            // Конечная дата
            { AnalyticalFeature.EndDate, null! },

            // Стартовый капитал
            { AnalyticalFeature.StartingCapital, StartingCapital },

            // Общее количество трейдов
            { AnalyticalFeature.TotalNoOfTrades, 0 },

            // Winrate
            { AnalyticalFeature.WinRatePercent, 0d },

            // Средний трейд
            { AnalyticalFeature.AverageTradePnL, 0d },

            // Средний трейд в процентах
            { AnalyticalFeature.AverageTradePnLPercent, 0d },

            // Среднее по прибыльным
            { AnalyticalFeature.AvgProfitableTradePnL, 0d },

            // Среднее по прибыльным в процентах
            { AnalyticalFeature.ModalProfitableTrade, 0d },

            // Лучший трейд
            { AnalyticalFeature.MaxTradeProfit, 0d },

            // Номер лучшего трейда
            { AnalyticalFeature.MaxTradeProfitDate, 0 },

            // Лучший трейд в процентах
            { AnalyticalFeature.MaxTradeProfitPercent, 0d },

            // Номер лучшего трейда в процентах
            { AnalyticalFeature.MaxTradeProfitPercentDate, 0 },

            // Среднее по убыточным
            { AnalyticalFeature.AvgTradeLossPnL, 0d },

            // Среднее по убыточным в процентах
            { AnalyticalFeature.ModalLossPnL, 0d },

            // Худший трейд
            { AnalyticalFeature.MaxTradeLoss, 0d },

            // Номер худшего трейда
            { AnalyticalFeature.MaxTradeLossDate, 0 },

            // Худший трейд в процентах
            { AnalyticalFeature.MaxTradeLossPercent, 0d },

            // Номер худшего трейда в процентах
            { AnalyticalFeature.MaxTradeLossPercentDate, 0 },

            // Max серия прибыльных сделок
            { AnalyticalFeature.MaxWinSeriesTradeNo, 0 },

            // Максимальная серия убыточных
            { AnalyticalFeature.MaxLoseSeriesTradeNo, 0 },

            // Количество сделок в месяц
            { AnalyticalFeature.MonthlyProfitIPM, 0 },

            // Средняя продолжительность сделки в днях
            { AnalyticalFeature.AvgTradeDuration, 0 },

            // Максимальная просадка
            { AnalyticalFeature.MaxDDAmount, 0d },

            // Максимальная просадка в процентах
            { AnalyticalFeature.MaxDDPercent, 0d },

            // Max дней без обновления максимума эквити
            { AnalyticalFeature.DrawDownNoEquityHigh, 0d },

            // Ретурн
            { AnalyticalFeature.ReturnOnMaxDD, 0d },

            // Sharp
            { AnalyticalFeature.Sharp, 0d },

            // NVAR
            { AnalyticalFeature.NVAR, 0d },

            // Математическое ожидание
            { AnalyticalFeature.ExpectancyScore, 0d },

            // Профит фактор
            { AnalyticalFeature.ProfitFactor, 0d },

            // Комиссия
            { AnalyticalFeature.Commission, 0d },

            // Количество обновлений максимума эквити
            { AnalyticalFeature.CurrentDaysNoEquityHigh, 0 },

            // MAE
            { AnalyticalFeature.Mae, 0d }
        };
        return result;
    }

    /// <summary>
    /// Очистка статистики
    /// </summary>
    public void Reset()
    {
        TradeListResult           = new List<ITrade>();
        StatDictionary            = GetStatTemplate();
        TradeProfitList           = new List<double>();
        CumulativeProfit          = 0;
        CommissionSum             = 0;
        LastTrade                 = null;
        MaxCumProfit              = 0;
        PeakValueCurve            = 0;
        MaxCumulativeDrawdown     = 0;
        PeakDate                  = DateTime.MinValue;
        TradeIndex                = 1;
        SumProfit                 = 0;
        WinTradeCount             = 0;
        SumLoss                   = 0;
        DrawDowns                 = new List<DrawDown>();
        CurrentDrawDown           = 0;
        CumulativeLossList        = 0;
        CumulativePnLList         = 0;
        Mae                       = 0;
        TotalMinCumProfit         = 0;
        NumberDaysNoEquityHigh    = 0;
        MaxWinTrades              = 0;
        MaxLoseTrades             = 0;
        CurrentBestSeries         = 0;
        CurrentLoseSeries         = 0;
    }

    /// <summary>
    /// Расчет
    /// </summary>
    /// <param name="tradeList">Список трейдов</param>
    /// <param name="painTradeIndex">Индекс сделки, на которой закрылась позиция по критерию боли</param>
    /// <param name="painLevels">Правила по боли</param>
    /// <returns>Статистика</returns>
    public Dictionary<AnalyticalFeature, object> Calc(IEnumerable<ITrade> tradeList, out int painTradeIndex, IEnumerable<IRiskLevel>? painLevels = null)
    {
        painTradeIndex = -1;
        // Only closed trades are used, sorted by exit time. Every running total and every drawdown
        // depends on this order.
        List<ITrade> trades = tradeList.Where(w => w.IsClosed).OrderBy(o => o.ExitTime).ToList();
        // When there are no closed trades, the template is returned as it is, with null dates and
        // zero values. painTradeIndex stays -1 in that case.
        if (!trades.Any())
        {
            return StatDictionary;
        }

        // The trades are appended without calling Reset first. A second call on the same instance
        // therefore keeps adding to the previous lists and totals.
        TradeListResult.AddRange(trades);
        int count = TradeListResult.Count();

        DateTime firstTradeDate = TradeListResult.Min(o => o.EntryTime);
        // EndDate uses the latest entry time, not the latest exit time. The month and Sharp
        // calculations below use the latest exit time instead.
        DateTime lastTradeDate  = TradeListResult.Max(o => o.EntryTime);

        StatDictionary[AnalyticalFeature.BeginDate] = firstTradeDate;
        StatDictionary[AnalyticalFeature.EndDate]   = lastTradeDate;

        #region Проверка на закрытие по критерию боли, удаление лишних сделок по завершению теста

            painTradeIndex = CalcPain(trades, painLevels);

            StatDictionary[AnalyticalFeature.CurrentDaysNoEquityHigh] = NumberDaysNoEquityHigh;
            // StartingCapital in the result is overwritten with the final equity, rounded to whole
            // units, not the capital passed to the constructor.
            StatDictionary[AnalyticalFeature.StartingCapital]         = Math.Round(CumulativeProfit, 0);

            // If there were no losing trades, CumulativeLossList is 0 and this double division
            // gives Infinity, or NaN when there were also no wins. Neither case throws.
            StatDictionary[AnalyticalFeature.ProfitFactor] = Math.Round(Math.Abs(CumulativePnLList / CumulativeLossList), 4);

            StatDictionary[AnalyticalFeature.Commission] = Math.Round(CommissionSum, 4);

            if (painTradeIndex != -1)
            {
                // Удаление сделок, которые завершились после закрытия по боли
                count            = painTradeIndex + 1;
                TradeListResult = TradeListResult.Take(count).ToList();

                // Конечная дата анализируемых сделок ДО закрытия по боли
                StatDictionary[AnalyticalFeature.EndDate] = TradeListResult.Max(o => o.EntryTime);
            }

        #endregion

        StatDictionary[AnalyticalFeature.TotalNoOfTrades] = count;

        StatDictionary[AnalyticalFeature.WinRatePercent] = Math.Round(WinTradeCount / (double)count * 100, 4);

        StatDictionary[AnalyticalFeature.AverageTradePnL]        = Math.Round((CumulativeProfit - StartingCapital) / count, 0);
        // TradeProfitList still contains every trade processed before the pain stop, so it lines
        // up with TradeListResult after trimming.
        StatDictionary[AnalyticalFeature.AverageTradePnLPercent] = Math.Round(TradeProfitList.Sum() / TradeProfitList.Count, 4);

        List<double> profList = TradeListResult.Where(t => t.Profit > 0)
            .Select(t => t.Profit)
            .ToList();
        List<double> profPercentList = TradeProfitList.Where(t => t > 0)
            .ToList();
        double maxProfit = profList.DefaultIfEmpty(0)
            .Max();
        double maxProfitPercent = profPercentList.DefaultIfEmpty(0)
            .Max();

        // With no winning trades this divides 0 by 0, and Math.Round returns NaN. The loss
        // averages below behave the same way when there are no losses.
        StatDictionary[AnalyticalFeature.AvgProfitableTradePnL] = Math.Round(profList.Sum() / profList.Count, 0);
        StatDictionary[AnalyticalFeature.ModalProfitableTrade]  = Math.Round(profPercentList.Sum() / profPercentList.Count(), 4);

        StatDictionary[AnalyticalFeature.MaxTradeProfit] = Math.Round(maxProfit, 0);

        // Номер сделки с максимальным профитом
        StatDictionary[AnalyticalFeature.MaxTradeProfitDate] = TradeListResult.FindIndex(t => t.Profit.Equals(maxProfit)) + 1;

        StatDictionary[AnalyticalFeature.MaxTradeProfitPercent] = Math.Round(maxProfitPercent, 4);

        // Номер сделки с максимальным профитом в процентах
        StatDictionary[AnalyticalFeature.MaxTradeProfitPercentDate] = TradeProfitList.FindIndex(t => t.Equals(maxProfitPercent)) + 1;

        List<double> listLoss = TradeListResult.Where(t => t.Profit < 0)
            .Select(t => t.Profit)
            .ToList();
        List<double> listLossPercent = TradeProfitList.Where(t => t < 0)
            .ToList();
        double maxLoss = listLoss.DefaultIfEmpty(0)
            .Min();
        double maxLossPercent = listLossPercent.DefaultIfEmpty(0)
            .Min();

        // Средний убыток по убыточным
        StatDictionary[AnalyticalFeature.AvgTradeLossPnL] = Math.Round(listLoss.Sum() / listLoss.Count, 0);

        // Средний убыток в процентах
        StatDictionary[AnalyticalFeature.ModalLossPnL] = Math.Round(listLossPercent.Sum() / listLossPercent.Count, 4);

        StatDictionary[AnalyticalFeature.MaxTradeLoss] = Math.Round(maxLoss, 0);

        // Номер сделки с максимальным убытком
        StatDictionary[AnalyticalFeature.MaxTradeLossDate] = TradeListResult.FindIndex(t => t.Profit.Equals(maxLoss)) + 1;

        StatDictionary[AnalyticalFeature.MaxTradeLossPercent] = Math.Round(maxLossPercent, 4);

        // Номер сделки с максимальным убытком в процентах
        StatDictionary[AnalyticalFeature.MaxTradeLossPercentDate] = TradeProfitList.FindIndex(t => t.Equals(maxLossPercent)) + 1;

        StatDictionary[AnalyticalFeature.MaxWinSeriesTradeNo] = MaxWinTrades;

        StatDictionary[AnalyticalFeature.MaxLoseSeriesTradeNo] = MaxLoseTrades;

        DateTime beginDate = firstTradeDate;
        DateTime endDate   = TradeListResult.Max(o => o.ExitTime);

        // The trades-per-month figure is count × 30 / span in days. For example, 12 trades over 90
        // days gives 4. A span of 0 divides by zero, and the cast of Infinity to int is undefined.
        StatDictionary[AnalyticalFeature.MonthlyProfitIPM] = (int)(count * 30 / (endDate - beginDate).TotalDays);

        StatDictionary[AnalyticalFeature.AvgTradeDuration] = (int)(
                                                                  TradeListResult.Sum(o => (o.ExitTime - o.EntryTime).TotalDays) / count);

        StatDictionary[AnalyticalFeature.MaxDDAmount]  = Math.Round(MaxCumulativeDrawdown, 0);
        // PeakValueCurve is the equity before the deepest drawdown. If it is 0, for example with
        // zero starting capital and the deepest point on the first trade, this percentage becomes
        // infinite or NaN.
        StatDictionary[AnalyticalFeature.MaxDDPercent] = Math.Round(MaxCumulativeDrawdown / PeakValueCurve * 100, 4);

        // Максимальное количество дней без обновления максимума эквити
        double maxDaysNoEquityHigh = 0;

        if (DrawDowns.Count > 0)
        {
            // Уже завершенные просадки
            IEnumerable<DrawDown> days = DrawDowns.Where(x => x.EndDate != DateTime.MinValue);

            if (days.Any())
            {
                maxDaysNoEquityHigh = days.Max(d => (d.EndDate - d.StartDate).TotalDays);
            }

            // Проверяем последний трейд, так как незавершенная просадка не попадает в список завершенных
            if (TradeListResult[count - 1].CurrentDaysNoEquityHigh > maxDaysNoEquityHigh)
            {
                maxDaysNoEquityHigh = TradeListResult[count - 1].CurrentDaysNoEquityHigh;
            }
        }

        StatDictionary[AnalyticalFeature.DrawDownNoEquityHigh] = maxDaysNoEquityHigh;

        // The return on max drawdown uses the net profit, that is final equity minus the starting
        // capital.
        StatDictionary[AnalyticalFeature.ReturnOnMaxDD] = Math.Abs(Math.Round((CumulativeProfit - StartingCapital) / MaxCumulativeDrawdown, 4));

        // Both ratio helpers receive the starting capital, because CumulativeProfit already
        // includes it.
        StatDictionary[AnalyticalFeature.Sharp] = Math.Round(GetSharpRatio(TradeListResult, beginDate, endDate, CumulativeProfit, StartingCapital), 4);

        StatDictionary[AnalyticalFeature.NVAR] = Math.Round(NVAR(TradeListResult, beginDate, endDate, CumulativeProfit, StartingCapital), 4);

        // Математическое ожидание
        double winShare     = profList.Count / (double)count;
        double lossShare    = listLoss.Count / (double)count;
        double winLossRatio = 0;

        if (listLoss.Count > 0 && profList.Count > 0)
        {
            winLossRatio = profList.Average() / Math.Abs(listLoss.Average());
        }

        // The expectancy is win/loss ratio × win share − loss share. For example, with 60% wins,
        // 40% losses, an average win of 200 and an average loss of -100: 2 × 0.6 − 0.4 = 0.8.
        StatDictionary[AnalyticalFeature.ExpectancyScore] = winLossRatio * winShare - lossShare;

        StatDictionary[AnalyticalFeature.Mae] = Mae;

        return StatDictionary;
    }

    /// <summary>
    /// Получает  sharp ratio
    /// </summary>
    /// <param name="list">Список</param>
    /// <param name="d">Дата начала</param>
    /// <param name="d1">Дата окончания</param>
    /// <param name="cmPndlist">Результат прибылей - убытков</param>
    /// <param name="startingCapital">Начальный капитал</param>
    /// <returns>Sharp ratio</returns>
    private double GetSharpRatio(IEnumerable<ITrade> list, DateTime d, DateTime d1, double cmPndlist, double startingCapital = 0)
    {
        int    i    = (d1 - d).Days;
        // This scales the average profit per day to a month of 30.4 days. For example, 3040 over
        // 304 days gives 304 per month. A span shorter than one day makes i equal to 0.
        double risk = (cmPndlist - startingCapital) / i * 30.4;

        // Помесячные результаты
        double[] result = list.GroupBy(o => new
            {
                o.ExitTime.Month,
                o.ExitTime.Year
            })
            .Select(o => new
            {
                o.Key,
                PnL = Math.Round(o.Sum(t => t.Profit), 4)
            })
            .ToDictionary(o => o.Key, o => o.PnL)
            .OrderBy(o => o.Key.Year)
            .ThenBy(o => o.Key.Month)
            .Select(o => o.Value)
            .ToArray();

        // A standard deviation needs at least two months, so with one month or fewer the ratio is
        // reported as 0.
        if (result.Length <= 1)
        {
            return 0;
        }

        Descriptive descriptive = new(result);
        descriptive.Analyze();
        double sd = descriptive.Result.StdDev;

        return (risk - 0) / sd;
    }

    /// <summary>
    /// Отношение среднемесячной доходности к стандартному отклонению месячных просадок
    /// </summary>
    /// <param name="trade">Список трейдов</param>
    /// <param name="date1">Дата начала</param>
    /// <param name="date2">Дата окончания</param>
    /// <param name="endCumProfit">Итоговый результат</param>
    /// <param name="startBalans">Стартовый баланс</param>
    /// <returns>NVAR</returns>
    private double NVAR(IEnumerable<ITrade> trade, DateTime date1, DateTime date2, double endCumProfit, double startBalans = 0)
    {
        // Рассчитываем количество дней
        int count = (date2 - date1).Days;

        // Рассчитываем месячную доходность (IPM)
        double ipm = ((endCumProfit - startBalans) / count) * 30.4;

        // Группировка по месяцам и годам
        var groupedPnIByMonths = trade.GroupBy(t => new { t.ExitTime.Month, t.ExitTime.Year })
            .Select(g => new
            {
                g.Key,
                Trades = g.ToList()
            })
            .ToDictionary(g => g.Key, g => g.Trades);

        List<double> monthlyReturns = new();

        // Расчет максимальной просадки по каждому месяцу
        foreach (var monthKey in groupedPnIByMonths)
        {
            // Trades are cloned so that writing CumProfit and CurrentDrawDown for each month does
            // not overwrite the values on the real trades. CalcualteDrawDown still updates the
            // shared NumberDaysNoEquityHigh, TotalMinCumProfit and DrawDowns.
            IEnumerable<ITrade> monthTrades           = monthKey.Value.Select(t => CloneHelper.CloneTo<ITrade>(t, new Trade()));
            ITrade?             last                  = null;
            double              maxCumProfit          = 0;
            int                 tradeIndex            = 1;
            double              maxCumulativeDrawdown = 0; // Максимальная просадка
            double              peakValueCurve        = 0;
            DateTime            peakDate              = DateTime.MinValue;
            double              cumProfit             = 0;
            foreach (ITrade monthTrade in monthTrades)
            {
                cumProfit                  += monthTrade.Profit;
                monthTrade.CumProfit       =  cumProfit;
                monthTrade.CurrentDrawDown =  0;

                CalcualteDrawDown(tradeIndex - 1,
                                  monthTrade,
                                  last,
                                  ref maxCumProfit,
                                  ref maxCumulativeDrawdown,
                                  ref peakDate,
                                  ref peakValueCurve);

                tradeIndex += 1;
                last       =  monthTrade;
            }
            // Максимальная просадка за месяц
            monthlyReturns.Add(maxCumulativeDrawdown);
        }

        if (monthlyReturns.Count <= 1)
        {
            return 0;
        }

        Descriptive descriptive = new(monthlyReturns.ToArray());
        descriptive.Analyze();
        double sd = descriptive.Result.StdDev;

        return (ipm - 0) / sd;
    }

    /// <summary>
    /// для ограничения  по боли
    /// </summary>
    /// <param name="list">Список сделок</param>
    /// <param name="levels">Правила по боли</param>
    /// <returns>Индекс сделки, на которой закрылась позиция по критерию боли</returns>
    private int CalcPain(IEnumerable<ITrade> list, IEnumerable<IRiskLevel>? levels = null)
    {
        // <feature, last value>
        var dict = new Dictionary<AnalyticalFeature, IRiskLevel?>();

        bool anyChecks = false;

        if (levels != null)
        {
            var lst = levels.ToList();

            var threshold1 = lst.FirstOrDefault(l => l.Feature == AnalyticalFeature.MaxDDAmount);
            // Only the first level found for each feature is used. The MaxLoseSeriesTradeNo level
            // is stored here, but nothing in the loop below checks it.
            dict.Add(AnalyticalFeature.MaxDDAmount, threshold1);

            var threshold2 = lst.FirstOrDefault(l => l.Feature == AnalyticalFeature.DrawDownNoEquityHigh);
            dict.Add(AnalyticalFeature.DrawDownNoEquityHigh, threshold2);

            var threshold3 = lst.FirstOrDefault(l => l.Feature == AnalyticalFeature.MaxLoseSeriesTradeNo);
            dict.Add(AnalyticalFeature.MaxLoseSeriesTradeNo, threshold3);

            var threshold4 = lst.FirstOrDefault(l => l.Feature == AnalyticalFeature.MaxTradeLoss);
            dict.Add(AnalyticalFeature.MaxTradeLoss, threshold4);

            var threshold5 = lst.FirstOrDefault(l => l.Feature == AnalyticalFeature.Mae);
            dict.Add(AnalyticalFeature.Mae, threshold5);

            anyChecks = dict.Any(o => o.Value != null);
        }

        int painTradeIndex = -1;

        foreach (ITrade t in list)
        {
            // Equals(0) is an exact comparison, so only a running total of exactly zero avoids
            // dividing by zero here.
            if (CumulativeProfit.Equals(0))
            {
                t.TradePercent = 0; //Доходность сделки в процентах от прошлого CumProfit;
            }
            else
            {
                t.TradePercent = (t.Profit * 100) / CumulativeProfit; //Доходность сделки в процентах от прошлого CumProfit;
            }
            TradeProfitList.Add(t.TradePercent);

            t.CumProfitBefore =  CumulativeProfit;
            // Commission is taken out of t.Profit in place, so every later read of Profit,
            // including the win and loss sums and the pain checks, sees the net result.
            // TradePercent above is computed before this step, from the gross profit.
            t.Profit          -= t.Commission;
            CommissionSum     += t.Commission;
            //Реальный профит за вычетом комиссии и проскальзывания;
            CumulativeProfit += t.Profit;

            // The starting capital is added to the running total only once, after the first
            // trade's net profit. From then on CumulativeProfit is equity rather than pure profit,
            // so the first trade's TradePercent is always 0 when the total starts at zero.
            if (TradeIndex == 1)
            {
                CumulativeProfit += StartingCapital;
            }

            t.CumProfit = CumulativeProfit;

            // Расчет просадок
            CalcualteDrawDown(TradeIndex - 1,
                              t,
                              LastTrade,
                              ref MaxCumProfit,
                              ref MaxCumulativeDrawdown,
                              ref PeakDate,
                              ref PeakValueCurve);

            TradeIndex += 1;

            if (t.Profit > 0)
            {
                SumProfit      += t.Profit;
                WinTradeCount  += 1;

                CumulativePnLList += t.Profit;

                CurrentBestSeries += 1;

                // A win counts toward MaxWinTrades only when the previous trade's net profit,
                // which is kept in CurrentDrawDown, was positive. The first win of a streak
                // therefore never sets the maximum by itself.
                if (CurrentDrawDown > 0 && CurrentBestSeries > MaxWinTrades)
                {
                    MaxWinTrades = CurrentBestSeries;
                }

                CurrentLoseSeries = 0;
            }

            if (t.Profit < 0)
            {
                SumLoss += t.Profit;

                CumulativeLossList += t.Profit;
                CurrentLoseSeries  += 1;

                // The same rule applies to losses: the previous trade must also have been a loss.
                // A single isolated loss leaves MaxLoseTrades at 0.
                if (CurrentDrawDown < 0 && CurrentLoseSeries > MaxLoseTrades)
                {
                    MaxLoseTrades = CurrentLoseSeries;
                }
                CurrentBestSeries = 0;
            }

            if (t.Mae < Mae)
            {
                Mae = t.Mae;
            }

            // CurrentDrawDown here holds the previous trade's net profit, which the streak checks
            // above read on the next pass. It is not the per-trade drawdown that CalcualteDrawDown
            // writes to the trade.
            CurrentDrawDown = t.Profit;
            LastTrade       = t;

            // ограничение по боли пошагово происходит для закрытия ранее на анализируемой сделке, а не при завершении
            if (anyChecks)
            {
                // Максимальная просадка по кривой капитала
                if (dict[AnalyticalFeature.MaxDDAmount] != null)
                {
                    double threshold = dict[AnalyticalFeature.MaxDDAmount]!.PainValue;

                    dict[AnalyticalFeature.MaxDDAmount]!.OSValue = MaxCumulativeDrawdown;

                    // Drawdowns are stored as negative numbers, so the limit is breached when the
                    // drawdown falls below 1.1 times PainValue. For example, a PainValue of -1000
                    // stops the run once the drawdown is below -1100.
                    if (MaxCumulativeDrawdown < threshold * 1.1)
                    {
                        dict[AnalyticalFeature.MaxDDAmount]!.IsFalse = true;
                        // By this point TradeIndex has already been incremented for the current
                        // trade, so subtracting 2 gives the zero-based position of this trade in
                        // the sorted list. Calc keeps painTradeIndex + 1 trades, so the breaching
                        // trade stays in the result.
                        painTradeIndex                               = TradeIndex - 2;

                        // The break leaves the remaining trades out of every running total, but
                        // Calc still sets BeginDate from the full list and sets EndDate from the
                        // full list before trimming it.
                        break;
                    }
                }

                // Количество дней без обновления максимума эквити
                if (dict[AnalyticalFeature.DrawDownNoEquityHigh] != null)
                {
                    double threshold = dict[AnalyticalFeature.DrawDownNoEquityHigh]!.PainValue;

                    dict[AnalyticalFeature.DrawDownNoEquityHigh]!.OSValue = t.CurrentDaysNoEquityHigh;

                    // This limit is measured in days, is compared directly, and has no 1.1 margin.
                    if (t.CurrentDaysNoEquityHigh > threshold)
                    {
                        dict[AnalyticalFeature.DrawDownNoEquityHigh]!.IsFalse = true;
                        painTradeIndex                                        = TradeIndex - 2;

                        break;
                    }
                }

                // Убыток по сделке
                if (dict[AnalyticalFeature.MaxTradeLoss] != null)
                {
                    double threshold = dict[AnalyticalFeature.MaxTradeLoss]!.PainValue;

                    dict[AnalyticalFeature.MaxTradeLoss]!.OSValue = t.Profit;

                    if (t.Profit < threshold * 1.1)
                    {
                        dict[AnalyticalFeature.MaxTradeLoss]!.IsFalse = true;
                        painTradeIndex                                = TradeIndex - 2;

                        break;
                    }
                }

                // MAE
                if (dict[AnalyticalFeature.Mae] != null)
                {
                    double threshold = dict[AnalyticalFeature.Mae]!.PainValue;

                    dict[AnalyticalFeature.Mae]!.OSValue = t.Mae;

                    if (t.Mae < threshold * 1.1)
                    {
                        dict[AnalyticalFeature.Mae]!.IsFalse = true;
                        painTradeIndex                       = TradeIndex - 2;

                        break;
                    }
                }
            }
        }

        return painTradeIndex;
    }


    /// <summary>
    /// Расчет просадок по кривой капитала
    /// </summary>
    /// <param name="index">Индекс сделки</param>
    /// <param name="curTrade">Текущая сделка</param>
    /// <param name="lastTrade">Предыдущая сделка</param>
    /// <param name="cumulativeProfit">Максимум эквити</param>
    /// <param name="maxCumulativeDrawdown">Максимальная просадка</param>
    /// <param name="peakDate">Дата максимальной просадки</param>
    /// <param name="peakValueCurve">Эквити в начале максимальной просадки</param>
    private void CalcualteDrawDown(
        int     index,
        ITrade  curTrade,
        ITrade? lastTrade,
        ref double cumulativeProfit,
        ref double maxCumulativeDrawdown,
        ref DateTime peakDate,
        ref double peakValueCurve)
    {
        // The first trade has no earlier peak, so a profitable first trade becomes the peak. A
        // losing first trade is compared against the starting peak of 0.
        if (index == 0) // I Трейд
        {
            if (curTrade.Profit > 0)
            {
                cumulativeProfit = curTrade.CumProfit; // Новый максимум эквити

                curTrade.CurrentDaysNoEquityHigh = 0; // Количество дней в просадке

                NumberDaysNoEquityHigh += 1;
            }
            else if (curTrade.Profit < 0) // Если результат убыточный, мы не фиксируем cumProfit
            {
                curTrade.CurrentDrawDown = curTrade.Profit;
                // Количество дней в просадке
                curTrade.CurrentDaysNoEquityHigh = (curTrade.ExitTime - curTrade.EntryTime).TotalDays;
            }

            if (curTrade.CumProfit < TotalMinCumProfit)
            {
                TotalMinCumProfit = curTrade.CumProfit;
            }

            // On the first trade, the equity includes the starting capital. With a positive
            // capital this is below 0 only after a loss larger than the capital.
            if (curTrade.CumProfit < cumulativeProfit)
            {
                // Список, который учитывает все просадки
                DrawDown drown = new()
                {
                    StartDate   = curTrade.ExitTime,
                    StartEquity = cumulativeProfit,
                    Values       = new List<double>
                    {
                        curTrade.CurrentDrawDown
                    }
                };

                DrawDowns.Add(drown);
            }

            if (curTrade.CurrentDrawDown < maxCumulativeDrawdown)
            {
                maxCumulativeDrawdown = curTrade.CurrentDrawDown;
                peakDate              = curTrade.ExitTime;
                peakValueCurve        = curTrade.CumProfit - curTrade.CurrentDrawDown;
            }
        }

        if (index > 0)
        {
            if (lastTrade != null)
            {
                // Equity equal to the peak goes into neither branch. CurrentDrawDown is left as
                // set by the caller, and the days without a new high are not updated.
                if (curTrade.CumProfit > cumulativeProfit)
                {
                    // Новый максимум эквити
                    NumberDaysNoEquityHigh += 1;

                    curTrade.CurrentDaysNoEquityHigh = 0;

                    // A drawdown closes only when the previous trade was below the peak. In that
                    // case the last entry in DrawDowns is the drawdown that is still open.
                    if (lastTrade.CumProfit < cumulativeProfit)
                    {
                        // Завершение текущей просадки
                        DrawDowns[DrawDowns.Count - 1].EndDate = curTrade.ExitTime;

                        DrawDowns[DrawDowns.Count - 1].PeriodMaxDrawDown = DrawDowns[DrawDowns.Count - 1].Values.Min();

                        TimeSpan dwonDays = DrawDowns[DrawDowns.Count - 1].EndDate - DrawDowns[DrawDowns.Count - 1].StartDate;

                        // The length in days is computed from hours, so part-days are kept as
                        // fractions.
                        DrawDowns[DrawDowns.Count - 1].DrawDownPeriodDays = dwonDays.TotalHours / 24;
                    }

                    // Запоминаем новый максимум эквити, просадки нет
                    cumulativeProfit         = curTrade.CumProfit;
                    curTrade.CurrentDrawDown = 0;
                }
                else if (curTrade.CumProfit < cumulativeProfit)
                {
                    // Просадка от максимума эквити
                    curTrade.CurrentDrawDown = curTrade.CumProfit - cumulativeProfit;

                    // A new drawdown starts only when the previous trade sat exactly on the peak.
                    // Otherwise this trade continues the last open drawdown.
                    if (lastTrade.CumProfit == cumulativeProfit)
                    {
                        // Начало новой просадки
                        DrawDown drown = new()
                        {
                            StartDate   = curTrade.ExitTime,
                            StartEquity = lastTrade.CumProfit,
                            Values       = new List<double>
                            {
                                curTrade.CurrentDrawDown
                            }
                        };

                        DrawDowns.Add(drown);
                    }
                    else
                    {
                        DrawDowns[DrawDowns.Count - 1].Values.Add(curTrade.CurrentDrawDown);
                    }

                    curTrade.CurrentDaysNoEquityHigh = (curTrade.ExitTime - DrawDowns[DrawDowns.Count - 1].StartDate)
                        .TotalDays;

                    // Максимальная просадка
                    if (curTrade.CurrentDrawDown < maxCumulativeDrawdown)
                    {
                        maxCumulativeDrawdown = curTrade.CurrentDrawDown;
                        peakDate              = curTrade.ExitTime;
                        peakValueCurve        = DrawDowns[DrawDowns.Count - 1].StartEquity;
                    }
                }
            }

            if (curTrade.CumProfit < TotalMinCumProfit)
            {
                TotalMinCumProfit = curTrade.CumProfit;
            }
        }
    }
}
