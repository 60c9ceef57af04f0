using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;

namespace Quasania.Extension.Indicators
{
    /// <summary>
    /// Three-bar fair-value gaps as boxes. Up gap: Low[0] > High[2], the box from High[2] to
    /// Low[0], its size (Low[0] - High[2]) / High[2] * 100 %; down gap: High[0] &lt; Low[2], the box
    /// from High[0] to Low[2], its size (Low[2] - High[0]) / Low[2] * 100 %. A gap is kept when
    /// MinGapPct &lt;= size &lt;= MaxGapPct; Signal is +1 on the bar an up gap forms, -1 for a down
    /// gap, else 0. A box lives BarsLife bars after the bar it formed on (LifeMode Bars) or until a
    /// later bar reaches its far edge, the Low at or below an up gap's bottom, the High at or above
    /// a down gap's top (UntilFilled). Boxes are drawn in BoxColorUp / BoxColorDown at OpacityPct %
    /// opacity when the options show plots.
    /// </summary>
    public class FvgBoxes : IndicatorExtension
    {
        public enum FvgLifeMode
        {
            Bars,
            UntilFilled
        }

        /// <summary>
        /// One gap: its bars (EndBar is the current bar while it lives) and price edges.
        /// </summary>
        public class FvgBox
        {
            public int StartBar { get; set; }

            public int EndBar { get; set; }

            public double Top { get; set; }

            public double Bottom { get; set; }

            public bool IsUp { get; set; }

            public bool IsActive { get; set; }
        }

        private const string IndicatorName = "FVG Boxes";
        private const string IndicatorGuid = "41C7E3A9-5F2B-4D08-96E1-B3A0D7C85F12";
        private const string Parameters = "Parameters";
        private const string Visuals = "Visuals";

        [QuasaniaProperty]
        [Display(Name = "Min Gap %", GroupName = Parameters, Order = 1)]
        public double MinGapPct { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Max Gap %", GroupName = Parameters, Order = 2)]
        public double MaxGapPct { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Life Mode", GroupName = Parameters, Order = 3)]
        public FvgLifeMode LifeMode { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Bars Life", GroupName = Parameters, Order = 4)]
        public int BarsLife { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Box Color Up", GroupName = Visuals, Order = 5)]
        public Color BoxColorUp { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Box Color Down", GroupName = Visuals, Order = 6)]
        public Color BoxColorDown { get; set; }

        [QuasaniaProperty]
        [Display(Name = "Opacity %", GroupName = Visuals, Order = 7)]
        public int OpacityPct { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Series<double> Signal { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public List<FvgBox> Boxes { get; } = new List<FvgBox>();

        public override void OnStateChanged()
        {
            if (State == State.SetDefaults)
            {
                Name = IndicatorName;
                Guid = new Guid(IndicatorGuid);
                MinGapPct = 0.1;
                MaxGapPct = 100;
                LifeMode = FvgLifeMode.UntilFilled;
                BarsLife = 50;
                BoxColorUp = Colors.ForestGreen;
                BoxColorDown = Colors.IndianRed;
                OpacityPct = 20;
            }
            else if (State == State.DataLoaded)
            {
                Signal = new Series<double> { Name = "Signal" };
                AddSeries(Signal);
                Boxes.Clear();
            }
        }

        public override void OnBarUpdate()
        {
            Signal[0] = 0;
            foreach (FvgBox box in Boxes)
            {
                if (!box.IsActive)
                {
                    continue;
                }

                box.EndBar = CurrentBar;
                box.IsActive = LifeMode == FvgLifeMode.Bars
                    ? CurrentBar - box.StartBar < BarsLife
                    : box.IsUp ? Low[0] > box.Bottom : High[0] < box.Top;
            }

            if (CurrentBar < 2)
            {
                return;
            }

            if (Low[0] > High[2])
            {
                AddBox(true, Low[0], High[2], (Low[0] - High[2]) / High[2] * 100);
            }
            else if (High[0] < Low[2])
            {
                AddBox(false, Low[2], High[0], (Low[2] - High[0]) / Low[2] * 100);
            }
        }

        private void AddBox(bool isUp, double top, double bottom, double sizePct)
        {
            if (sizePct < MinGapPct || sizePct > MaxGapPct)
            {
                return;
            }

            Boxes.Add(new FvgBox { StartBar = CurrentBar, EndBar = CurrentBar, Top = top, Bottom = bottom, IsUp = isUp, IsActive = LifeMode == FvgLifeMode.UntilFilled || BarsLife > 0 });
            Signal[0] = isUp ? 1 : -1;
        }

        public override void OnRender(DrawingContext drawingContext)
        {
            if (!Options.ShowPlots || Chart == null)
            {
                return;
            }

            byte alpha = (byte)Math.Round(Math.Clamp(OpacityPct, 0, 100) * 2.55);
            Brush up = new SolidColorBrush(Color.FromArgb(alpha, BoxColorUp.R, BoxColorUp.G, BoxColorUp.B));
            Brush down = new SolidColorBrush(Color.FromArgb(alpha, BoxColorDown.R, BoxColorDown.G, BoxColorDown.B));
            foreach (FvgBox box in Boxes)
            {
                if (box.EndBar < Chart.VisibleCandlesRange.StartIndex || box.StartBar > Chart.VisibleCandlesRange.EndIndex)
                {
                    continue;
                }

                double left = Chart.GetXByBarIndex(box.StartBar) - Chart.BarWidth / 2;
                double right = Chart.GetXByBarIndex(box.EndBar) + Chart.BarWidth / 2;
                Rect rect = new Rect(new Point(left, Chart.GetYByPrice(box.Top)), new Point(right, Chart.GetYByPrice(box.Bottom)));
                drawingContext.DrawRectangle(box.IsUp ? up : down, null, rect);
            }
        }
    }
}
