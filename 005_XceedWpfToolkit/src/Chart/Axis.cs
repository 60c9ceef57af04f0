/*
 * Holds one chart axis's settings and the visual parts built from them: perpendicular grid lines,
 * ticks, tick labels, a title, an end arrow and an optional pointer line with its label, all added
 * to the owning AxesGrid's Children. Data points, or the TicksCount and Range settings, become a
 * list of tick values in m_lstSortedTickPoints; that list is kept in step by index with
 * m_gridLines, m_tickList and m_tickLabels. PrepareLayout builds the element lists,
 * PerformGraduation fills the tick values, and LayoutAxis maps the data range onto a pixel
 * rectangle. It stores a start point and a pixels-per-unit coefficient that GetRealPoint,
 * ConvertScreenToData and the later layout passes read. PerformLabelsLayout stacks labels into
 * rows and reserves space for them, and PerformLayout places grid lines, the axis, ticks and
 * labels where the two axes cross.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Globalization;
using System.Collections;

namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// Represents the base axis class.
    /// </summary>
    public class Axis : GridLine
    {
        /// <summary>
        /// Fallback title texts. PrepareLabels uses them when Title is the empty string, picking
        /// one by orientation.
        /// </summary>
        private const string c_XAxisLabelText = "X Axis";
        private const string c_YAxisLabelText = "Y Axis";

        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="Axis"/> class.
        /// </summary>
        public Axis()
        {
            // GridPoint holds data coordinates. It starts at the origin and PerformLayout later
            // replaces it with the point where this axis crosses the other one.
            GridPoint = new Point(0, 0);

            // Every visual helper is created here, so the Show* flags and the layout methods can
            // use them without null checks. The Arrow setter also runs OnArrowChanged, which
            // copies the current Orientation onto the arrow.
            Arrow = new Arrow();
            m_axisTitle = new TitleLabel();
            m_gridLines = new GridPrimitivesList<GridLine>();
            // The pointer line and label start collapsed. UpdateAxisPointerLabel later makes the
            // label visible.
            m_axisPointerGridLine = new GridLine() { Visibility = Visibility.Collapsed };
            m_axisPointerLabel = new LevelLabel() { Visibility = Visibility.Collapsed };
            m_tickList = new TicksList<Tick>();
            m_tickLabels = new ArrayList();
        }

        /// <summary>
        /// Builds an axis for one direction. The arrow's orientation is set explicitly as well, so
        /// it points along the axis.
        /// </summary>
        public Axis(Orientation orientation)
            : this()
        {
            Orientation = orientation;
            Arrow.Orientation = orientation;

            // The pointer grid line runs across the axis so it can mark one value over the whole
            // plot. For example, a vertical (Y) axis gets a horizontal pointer line.
            if (orientation == Orientation.Vertical)
                m_axisPointerGridLine.Orientation = Chart.Orientation.Horizontal;
            else
                m_axisPointerGridLine.Orientation = Chart.Orientation.Vertical;
        }
        #endregion

        #region DEPENDENCY_PROPERTIES
        #region LabelsType

        /// <summary>
        /// Specifies the <see cref="LabelsType"/> property.
        /// </summary>
        public static readonly DependencyProperty LabelsTypeProperty = DependencyProperty.Register
        ("LabelsType", typeof(LabelsType), typeof(Axis), new UIPropertyMetadata(LabelsType.Numeric));

        /// <summary>
        /// Gets or sets the <see cref="LabelsType"/> property value.
        /// </summary>
        public LabelsType LabelsType
        {
            // LabelsType picks the branch of GetTitleText. Numeric formats the number, DateTime
            // reads the value as an OLE Automation date, and Labels uses the Label of the data
            // point stored for that exact value. The default is Numeric.
            get
            {
                return (LabelsType)GetValue(LabelsTypeProperty);
            }

            set
            {
                SetValue(LabelsTypeProperty, value);
            }
        }
        #endregion //LabelsType

        #region DateTimeFormatInfo
        /// <summary>
        /// Gets or sets the <paramref name="DateTimeFormatInfo"/> property value.
        /// </summary>
        public DateTimeFormatInfo DateTimeFormatInfo
        {
            // A plain field property. It raises PropertyChanged on every set, even when the value
            // is the same. The default is a new DateTimeFormatInfo, which is culture-independent,
            // and GetTitleText passes it as the format provider for DateTime labels.
            get
            {
                return m_dateTimeFormatInfo;
            }
            set
            {
                m_dateTimeFormatInfo = value;

                RaisePropertyChanged("DateTimeFormatInfo");
            }
        }
        #endregion //DateTimeFormatInfo

        #region DateTimeFormat
        /// <summary>
        /// Gets or sets the <paramref name="DateTimeFormat"/> property value.
        /// </summary>
        public string DateTimeFormat
        {
            // Defaults to the full date/time pattern of the culture that is current when the axis
            // is constructed. GetTitleText uses it as the format string for DateTime labels.
            get
            {
                return m_dateTimeFormat;
            }
            set
            {
                m_dateTimeFormat = value;

                RaisePropertyChanged("DateTimeFormat");
            }
        }
        #endregion //DateTimeFormat

        #region Location

        /// <summary>
        /// The pixel start point of the axis line. LayoutAxis writes the field directly, Reset sets
        /// it to (0,0), and no change notification is raised.
        /// </summary>
        public Point Location
        {
            get
            {
                return m_location;
            }
            internal set
            {
                if (m_location != value)
                {
                    m_location = value;
                }
            }
        }
        #endregion //Location
        
        #region ScaleMode
        /// <summary>
        /// Gets or sets the <see cref="ScaleMode"/> property value.
        /// </summary>
        public AxisScaleMode ScaleMode
        {
            get
            {
                return m_scaleMode;
            }
            // Choosing Manual while LabelsType is DateTime throws NotSupportedException. The check
            // reads LabelsType as it stands at this call. In Manual mode,
            // PerformCustomRangeGraduation can replace the range with
            // CustomRangeStart..CustomRangeEnd, and CreateTickLabelsList drops tick values outside
            // the range.
            set
            {
                if ((this.LabelsType == Chart.LabelsType.DateTime) && (value == AxisScaleMode.Manual))
                    throw new NotSupportedException("DateTime values too large for Manual Scaling Mode.");

                if (m_scaleMode != value)
                {
                    m_scaleMode = value;

                    RaisePropertyChanged("ScaleMode");
                }
            }
        }
        #endregion //ScaleMode

        #region DefGraduation

        /// <summary>
        /// Gets or sets the <see cref="AxisGraduationMode"/> property value.
        /// </summary>
        public AxisGraduationMode GraduationMode
        {
            get
            {
                return m_graduationMode;
            }
            // Automatic places TicksCount evenly spaced ticks across the range. Manual places one
            // tick at each distinct data coordinate collected by PerformManualGraduation, and
            // CreateGridLines sizes the grid line list from that count.
            set
            {
                if (m_graduationMode != value)
                {
                    m_graduationMode = value;

                    RaisePropertyChanged("GraduationMode");
                }
            }
        }
        #endregion //DefGraduation

        #region CustomRangeStart
        /// <summary>
        /// Specifies the <see cref="CustomRangeStart"/> property.
        /// </summary>
        public static readonly DependencyProperty CustomRangeStartProperty = DependencyProperty.Register
        ("CustomRangeStart", typeof(double), typeof(Axis), new UIPropertyMetadata((double)0, CustomRangeStartPropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="CustomRangeStart"/> property value.
        /// </summary>
        public double CustomRangeStart
        {
            // Read only by PerformCustomRangeGraduation, which uses the pair only when start < end
            // and ScaleMode is Manual. For example, 0 and 100 give the range [0,100], while 5 and
            // 5 leave the current range unchanged.
            get
            {
                return (double)GetValue(CustomRangeStartProperty);
            }
            set
            {
                SetValue(CustomRangeStartProperty, value);
            }
        }
        #endregion //CustomRangeStart

        #region CustomRangeEnd
        /// <summary>
        /// Specifies the <see cref="CustomRangeEnd"/> property.
        /// </summary>
        public static readonly DependencyProperty CustomRangeEndProperty = DependencyProperty.Register
        ("CustomRangeEnd", typeof(double), typeof(Axis), new UIPropertyMetadata((double)0, CustomRangeEndPropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="CustomRangeEnd"/> property value.
        /// </summary>
        public double CustomRangeEnd
        {
            // The upper end of the custom range. It must be strictly greater than
            // CustomRangeStart, or PerformCustomRangeGraduation ignores the pair.
            get
            {
                return (double)GetValue(CustomRangeEndProperty);
            }
            set
            {
                SetValue(CustomRangeEndProperty, value);
            }
        }
        #endregion //CustomRangeEnd

        #region DecimalsCount
        /// <summary>
        /// Specifies the <see cref="LabelDecimalCount"/> property.
        /// </summary>
        public static readonly DependencyProperty LabelDecimalCountProperty = DependencyProperty.Register
        (
          "LabelDecimalCount",
         typeof(int?),
         typeof(Axis),
         new PropertyMetadata(null, LabelDecimalCountPropertyChanged, CoerceLabelDecimalCountPropertyChanged)
        );

        /// <summary>
        /// Gets or sets the <see cref="LabelDecimalCount"/> property value.
        /// </summary>
        public int? LabelDecimalCount
        {
            // Null means labels use default number formatting and the tick step is not rounded. A
            // negative value makes the coerce callback throw, so the set fails. Changing the value
            // back to null restores the default TicksCount through SetTickCountInternal.
            get
            {
                return (int?)GetValue(LabelDecimalCountProperty);
            }
            set
            {
                SetValue(LabelDecimalCountProperty, value);
            }
        }
        #endregion //DecimalsCount

        #region TickLabels

        /// <summary>
        /// Returns the live list rather than a copy. It holds LevelLabel objects, one for each tick
        /// value once CreateTickLabelsList has run.
        /// </summary>
        public ArrayList TickLabels
        {
            get
            {
                return m_tickLabels;
            }
        }
        #endregion //TickLabels

        #region TicksCount

        /// <summary>
        /// Specifies the <see cref="TicksCount"/> property.
        /// </summary>
        public static readonly DependencyProperty TicksCountProperty = DependencyProperty.Register
        ("TicksCount", typeof(int), typeof(Axis), new UIPropertyMetadata(11, TicksCountPropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="TicksCount"/> property value.
        /// </summary>
        public int TicksCount
        {
            // Defaults to 11. A set from outside marks the count as user-chosen, and after that
            // PerformGraduation and Reset can no longer lower or restore it. For example, range
            // 0..10 with 11 ticks gives a step of 1.
            get
            {
                return (int)GetValue(TicksCountProperty);
            }
            set
            {
                SetValue(TicksCountProperty, value);
            }
        }
        #endregion //TicksCount

        #region TitleMargin
        /// <summary>
        /// Specifies the <see cref="TitleMargin"/> property.
        /// </summary>
        public static readonly DependencyProperty TitleMarginProperty = DependencyProperty.Register
        ("TitleMargin", typeof(double), typeof(Axis), new UIPropertyMetadata((double)10, TitleMarginPropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="TitleMargin"/> property value.
        /// </summary>
        public double TitleMargin
        {
            // Default 10 pixels. It is the gap added to the title band and the tick-label band
            // when space is reserved beside the axis.
            get
            {
                return (double)GetValue(TitleMarginProperty);
            }
            set
            {
                SetValue(TitleMarginProperty, value);
            }
        }
        #endregion //TitleMargin


        #region TickList

        /// <summary>
        /// Gets or sets the <see cref="TickList"/> property. 
        /// </summary>
        /// <value>The TickList.</value>
        public TicksList<Tick> TickList
        {
            // Holds one Tick per grid line when ShowTicks is set. PrepareTicks rebuilds it, and
            // CorrectGridLinesPosition copies the grid line positions onto it.
            get
            {
                return m_tickList;
            }
        }
        #endregion


        #region GridLines
        /// <summary>
        /// Gets or sets the <see cref="GridLines"/> property.
        /// </summary>
        /// <value>The GridLines.</value>
        public GridPrimitivesList<GridLine> GridLines
        {
            // Holds one grid line per tick, running across the axis. CreateGridLines rebuilds it,
            // and the other lists are indexed against it.
            get
            {
                return m_gridLines;
            }
        } 
        #endregion

        #region ShowArrow

        /// <summary>
        /// Gets or sets the <see cref="ShowArrow"/> property value.
        /// </summary>
        public bool ShowArrow
        {
            // Besides adding the arrow to the children, this flag shortens the drawn data length
            // in LayoutAxis by the arrow length, so the arrow fits inside the layout rectangle.
            get
            {
                return m_showArrow;
            }
            set
            {
                if (m_showArrow != value)
                {
                    m_showArrow = value;

                    RaisePropertyChanged("ShowArrow");
                }
            }
        }
        #endregion //ShowArrow

        #region ShowAxis

        /// <summary>
        /// Gets or sets the <see cref="ShowAxis"/> property value.
        /// </summary>
        public bool ShowAxis
        {
            // Controls only whether the axis line itself (this element) is added to
            // AxesGrid.Children. The other parts have their own flags.
            get
            {
                return m_showAxis;
            }
            set
            {
                if (m_showAxis != value)
                {
                    m_showAxis = value;

                    RaisePropertyChanged("ShowAxis");
                }
            }
        }
        #endregion //ShowAxis


        #region ShowGridLines

        /// <summary>
        /// Gets or sets the <see cref="ShowGridLines"/> property value.
        /// </summary>
        public bool ShowGridLines
        {
            // When false, CreateVisualChildren adds no grid lines, but they are still created and
            // laid out.
            get
            {
                return m_showGridLines;
            }
            set
            {
                if (m_showGridLines != value)
                {
                    m_showGridLines = value;

                    RaisePropertyChanged("ShowGridLines");
                }
            }
        }
        #endregion //ShowGridLines

        #region ShowTicks

        /// <summary>
        /// Gets or sets the <see cref="ShowTicks"/> property value.
        /// </summary>
        public bool ShowTicks
        {
            // When false, PrepareTicks leaves m_tickList empty, so CorrectGridLinesPosition and
            // PerformTicksLayout have no ticks to move.
            get
            {
                return m_showTicks;
            }
            set
            {
                if (m_showTicks != value)
                {
                    m_showTicks = value;

                    RaisePropertyChanged("ShowTicks");
                }
            }
        }
        #endregion

        #region ShowLabels

        /// <summary>
        /// Gets or sets the <see cref="ShowTickLabels"/> property value.
        /// </summary>
        public bool ShowTickLabels
        {
            // When false, PrepareLabels creates no labels and PerformLabelsLayout reserves no
            // space for tick labels.
            get
            {
                return m_bShowTickLabels;
            }
            set
            {
                if (m_bShowTickLabels != value)
                {
                    m_bShowTickLabels = value;

                    RaisePropertyChanged("ShowTickLabels");
                }
            }
        }
        #endregion

        #region ShowAxisLabel

        /// <summary>
        /// Gets or sets the <see cref="ShowAxisLabel"/> property value.
        /// </summary>
        public bool ShowAxisLabel
        {
            // Controls the axis title. PerformLabelsLayout also reserves the title band when both
            // title and tick labels are hidden but the pointer is shown, so the pointer label has
            // somewhere to sit.
            get
            {
                return m_showAxisLabel;
            }
            set
            {
                if (m_showAxisLabel != value)
                {
                    m_showAxisLabel = value;

                    RaisePropertyChanged("ShowAxisLabel");
                }
            }
        }
        #endregion

        #region Reversed

        /// <summary>
        /// Gets or sets the <see cref="Reversed"/> property value.
        /// </summary>
        public bool Reversed
        {
            // Reversing flips the start corner and the sign of the length vector in LayoutAxis. It
            // also turns the arrow in PerformArrowLayout and changes which edge of a label
            // SortLabelsByLevels treats as its far edge.
            get
            {
                return m_reversed;
            }
            set
            {
                if (m_reversed != value)
                {
                    m_reversed = value;

                    RaisePropertyChanged("Reversed");
                }
            }
        }
        #endregion

        #region IntersectMinValue

        /// <summary>
        /// Gets or sets the <see cref="IntersectMinValue"/> property value.
        /// </summary>
        public bool IntersectMinValue
        {
            // Picks where this axis crosses the other one. When true, it crosses at 0 if the other
            // axis's range contains 0, otherwise at that range's start. When false, it crosses at
            // the range's end. The default is true.
            get
            {
                return m_intersectMinValue;
            }
            set
            {
                if (m_intersectMinValue != value)
                {
                    m_intersectMinValue = value;

                    RaisePropertyChanged("IntersectMinValue");
                }
            }
        }
        #endregion

        #region Range
        /// <summary>
        /// Gets or sets the <see cref="Range"/> property value.
        /// </summary>
        public DataRange Range
        {
            // The data interval mapped onto the axis. PerformCustomRangeGraduation replaces it,
            // and PerformGraduation may move its End out to the last rounded tick.
            get
            {
                return m_range;
            }

            internal set
            {
                if (m_range != value)
                {
                    m_range = value;
                }
            }
        }
        #endregion //Range

        #region GridTemplate

        /// <summary>
        /// Specifies the <see cref="GridTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty GridTemplateProperty = DependencyProperty.Register
        ("GridTemplate", typeof(DataTemplate), typeof(Axis), new PropertyMetadata(null, GridTemplatePropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="GridTemplate"/> property value.
        /// </summary>
        public DataTemplate GridTemplate
        {
            // Applied to every grid line in CreateVisualChildren. The template's data is the grid
            // line's Info object.
            get
            {
                return (DataTemplate)GetValue(GridTemplateProperty);
            }
            set
            {
                SetValue(GridTemplateProperty, value);
            }
        }
        #endregion //GridTemplate

        #region TickTemplate

        /// <summary>
        /// Specifies the <see cref="TickTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty TickTemplateProperty = DependencyProperty.Register
        ("TickTemplate", typeof(DataTemplate), typeof(Axis), new PropertyMetadata(null, TickTemplatePropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="TickTemplate"/> property value.
        /// </summary>
        public DataTemplate TickTemplate
        {
            // Applied to each tick in CreateVisualChildren and again in PerformTicksLayout, after
            // the tick's Info size has been filled in.
            get
            {
                return (DataTemplate)GetValue(TickTemplateProperty);
            }
            set
            {
                SetValue(TickTemplateProperty, value);
            }
        }
        #endregion //TickTemplate

        #region ArrowTemplate

        /// <summary>
        /// Specifies the <see cref="ArrowTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty ArrowTemplateProperty = DependencyProperty.Register
        ("ArrowTemplate", typeof(DataTemplate), typeof(Axis), new PropertyMetadata(null, ArrowTemplatePropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="ArrowTemplate"/> property value.
        /// </summary>
        public DataTemplate ArrowTemplate
        {
            // Applied to the arrow when it is added in CreateVisualChildren.
            get
            {
                return (DataTemplate)GetValue(ArrowTemplateProperty);
            }
            set
            {
                SetValue(ArrowTemplateProperty, value);
            }
        }
        #endregion //ArrowTemplate

        #region TickLabelTemplate

        /// <summary>
        /// Specifies the <see cref="LabelTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register
        ("LabelTemplate", typeof(DataTemplate), typeof(Axis), new PropertyMetadata(null, LabelTemplatePropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="LabelTemplate"/> property value.
        /// </summary>
        public DataTemplate LabelTemplate
        {
            // Applied to each tick label in both PrepareLabels and CreateVisualChildren.
            get
            {
                return (DataTemplate)GetValue(LabelTemplateProperty);
            }
            set
            {
                SetValue(LabelTemplateProperty, value);
            }
        }
        #endregion //TickLabelTemplate


        #region Arrow

        /// <summary>
        /// Gets or sets the <see cref="Arrow"/> property value.
        /// </summary>
        public Arrow Arrow
        {
            // Replacing the arrow runs OnArrowChanged before notifying listeners, so the new arrow
            // already has this axis's orientation.
            get
            {
                return m_arrow;
            }
            set
            {
                if (m_arrow != value)
                {
                    m_arrow = value;
                    OnArrowChanged();

                    RaisePropertyChanged("Arrow");
                }
            }
        }
        #endregion //Arrow


        #region Title

        /// <summary>
        /// Specifies the <see cref="Title"/> property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register
        ("Title", typeof(string), typeof(Axis), new UIPropertyMetadata(string.Empty, TitlePropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="Title"/> property value.
        /// </summary>
        public string Title
        {
            // The default empty string makes PrepareLabels fall back to the X/Y texts. A null
            // title leaves the title text null, and PerformLabelsLayout then reserves no title
            // band unless the pointer-only case applies.
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }
        #endregion //Title

        #region AxisTitleTemplate

        /// <summary>
        /// Specifies the <see cref="AxisTitleTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty AxisTitleTemplateProperty = DependencyProperty.Register
        ("AxisTitleTemplate", typeof(DataTemplate), typeof(Axis), new PropertyMetadata(null, AxisTitleTemplatePropertyChanged));

        /// <summary>
        /// Gets or sets the <see cref="AxisTitleTemplate"/> property value.
        /// </summary>
        public DataTemplate AxisTitleTemplate
        {
            // Applied to the title label in PrepareLabels, with the title's Info object as
            // content.
            get
            {
                return (DataTemplate)GetValue(AxisTitleTemplateProperty);
            }
            set
            {
                SetValue(AxisTitleTemplateProperty, value);
            }
        }
        #endregion //AxisTitleTemplate

        #region AxisLabelsLayout
        /// <summary>
        /// Specifies the <see cref="AxisLabelsLayout"/> property.
        /// </summary>
        public static readonly DependencyProperty AxisLabelsLayoutProperty = DependencyProperty.Register
        (
          "AxisLabelsLayout",
          typeof(AxisLabelLayout),
          typeof(Axis),
          new PropertyMetadata(AxisLabelLayout.ShowAll, AxisLabelsLayoutPropertyChanged)
        );

        /// <summary>
        /// Gets or sets the <see cref="AxisLabelsLayout"/> property value.
        /// </summary>
        public AxisLabelLayout AxisLabelsLayout
        {
            // ShowAll lays out every label row that SortLabelsByLevels produced. Any other value
            // keeps only row 0, and LayoutTitlesByLevels hides labels placed on other rows.
            get
            {
                return (AxisLabelLayout)GetValue(AxisLabelsLayoutProperty);
            }
            set
            {
                SetValue(AxisLabelsLayoutProperty, value);
            }
        }

        #endregion

        #region ShowAxisPointer
        /// <summary>
        /// Specifies the <see cref="ShowAxisPointer"/> property.
        /// </summary>
        public static readonly DependencyProperty ShowAxisPointerProperty = DependencyProperty.Register
        (
          "ShowAxisPointer",
          typeof(bool),
          typeof(Axis),
          new PropertyMetadata(false, UseAxisPointerPropertyChanged)
        );

        /// <summary>
        /// Gets or sets the <paramref name="ShowAxisPointer"/> property value.
        /// </summary>
        public bool ShowAxisPointer
        {
            // When true, CreateGridLines builds a fresh pointer line and CreateVisualChildren adds
            // the line and label above everything else. When false, UpdateAxisPointerLabel returns
            // at once.
            get
            {
                return (bool)GetValue(ShowAxisPointerProperty);
            }
            set
            {
                SetValue(ShowAxisPointerProperty, value);
            }
        }
        #endregion

        #region AxisPointerGridLineTemplate
        /// <summary>
        /// Specifies the <see cref="AxisPointerGridLineTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty AxisPointerGridLineTemplateProperty = DependencyProperty.Register
        (
          "AxisPointerGridLineTemplate",
          typeof(DataTemplate),
          typeof(Axis),
          new PropertyMetadata(null, AxisPointerGridLineTemplatePropertyChanged)
        );

        /// <summary>
        /// Gets or sets the <paramref name="AxisPointerGridLineTemplate"/> property value.
        /// </summary>
        public DataTemplate AxisPointerGridLineTemplate
        {
            // Applied to the pointer grid line when CreateVisualChildren adds it.
            get
            {
                return (DataTemplate)GetValue(AxisPointerGridLineTemplateProperty);
            }
            set
            {
                SetValue(AxisPointerGridLineTemplateProperty, value);
            }
        }
        #endregion

        #region AxisPointerLabelTemplate
        /// <summary>
        /// Specifies the <see cref="AxisPointerLabelTemplate"/> property.
        /// </summary>
        public static readonly DependencyProperty AxisPointerLabelTemplateProperty = DependencyProperty.Register
        (
          "AxisPointerLabelTemplate",
          typeof(DataTemplate),
          typeof(Axis),
          new PropertyMetadata(null, AxisPointerLabelTemplatePropertyChanged)
        );

        /// <summary>
        /// Gets or sets the <paramref name="AxisPointerLabelTemplate"/> property value.
        /// </summary>
        public DataTemplate AxisPointerLabelTemplate
        {
            // Applied to the pointer label each time UpdateAxisPointerLabel repositions it.
            get
            {
                return (DataTemplate)GetValue(AxisPointerLabelTemplateProperty);
            }
            set
            {
                SetValue(AxisPointerLabelTemplateProperty, value);
            }
        }
        #endregion
        #endregion //DEPENDENCY_PROPERTIES

        #region AXIS_POINTER_ELEMENTS
        internal LevelLabel AxisPointerLabel
        {
            get
            {
                // Internal access to the pointer label. CreateVisualChildren adds it to the grid
                // and UpdateAxisPointerLabel sets its text and position.
                return m_axisPointerLabel;
            }
            set
            {
                m_axisPointerLabel = value;
            }
        }

        internal GridLine AxisPointerGridLine
        {
            get
            {
                // Internal access to the pointer line. CreateGridLines replaces this object
                // whenever ShowAxisPointer is set, so references held elsewhere can become stale
                // after a new layout.
                return m_axisPointerGridLine;
            }
            set
            {
                if (m_axisPointerGridLine != value)
                {
                    m_axisPointerGridLine = value;
                }
            }
        }
        #endregion

        #region EVENT_HANDLERS
        static Axis()
        {
            // Registers Axis as its own default style key, so a theme style keyed by this type is
            // applied.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Axis), new FrameworkPropertyMetadata(typeof(Axis)));
        }

        /// <summary>
        /// This and the static callbacks below follow one pattern. Each casts the owner to Axis,
        /// skips any other owner, and forwards the old and new values to a protected virtual method
        /// that subclasses can override.
        /// </summary>
        private static void TicksCountPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnTicksCountChanged( (int)e.OldValue, (int)e.NewValue );
            }
        }

        /// <summary>
        /// Validation happens here, in coercion, by throwing rather than clamping, so a negative
        /// count never becomes the property's value. Null passes through unchanged.
        /// </summary>
        private static object CoerceLabelDecimalCountPropertyChanged( DependencyObject d, object basevalue )
        {
          Axis axis = d as Axis;
          if( axis == null )
            return basevalue;

          int? labelDecimalCount = basevalue as int?;

          if( labelDecimalCount.HasValue && labelDecimalCount.Value < 0 )
            throw new InvalidOperationException( "LabelDecimalCount property must be greater than or equal to 0." );

          return basevalue;
        }

        private static void LabelDecimalCountPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
          Axis axis = d as Axis;
          if( axis != null )
          {
            axis.OnLabelDecimalCountChanged( ( int? )e.OldValue, ( int? )e.NewValue );
          }
        }
        private static void CustomRangeStartPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnCustomRangeStartChanged( (double)e.OldValue, (double)e.NewValue );
            }
        }

        private static void CustomRangeEndPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnCustomRangeEndChanged( (double)e.OldValue, (double)e.NewValue );
            }
        }

        private static void GridTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnGridTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }

        private static void TickTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnTickTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }

        private static void ArrowTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnArrowTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }

        private static void LabelTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnLabelTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }

        private static void TitlePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnTitleChanged( (string)e.OldValue, (string)e.NewValue );
            }
        }

        private static void AxisTitleTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnAxisTitleTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }

        private static void TitleMarginPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnTitleMarginChanged( (double)e.OldValue, (double)e.NewValue );
            }
        }

        private static void AxisLabelsLayoutPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnAxisLabelsLayoutChanged( (AxisLabelLayout)e.OldValue, (AxisLabelLayout)e.NewValue );
            }
        }

        private static void UseAxisPointerPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.UseAxisPointerPropertyChanged( (bool)e.OldValue, (bool)e.NewValue );
            }
        }

        private static void AxisPointerGridLineTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.OnAxisPointerGridLineTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }

        private static void AxisPointerLabelTemplatePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            Axis axis = d as Axis;
            if( axis != null )
            {
                axis.AxisPointerLabelTemplateChanged( (DataTemplate)e.OldValue, (DataTemplate)e.NewValue );
            }
        }
        #endregion

        #region OTHER_EVENT_HANDLERS
        /// <summary>
        /// Keeps the arrow pointing the same way as the axis. A null arrow is skipped.
        /// </summary>
        protected virtual void OnArrowChanged()
        {
            if( m_arrow != null )
            {
                m_arrow.Orientation = this.Orientation;
            }
        }

        /// <summary>
        /// The arrow is updated before the base class reacts to the orientation change.
        /// </summary>
        protected override void OnOrientationChanged()
        {
            m_arrow.Orientation = this.Orientation;
            base.OnOrientationChanged();
        }

        /// <summary>
        /// m_internalChange is true only while SetTickCountInternal runs. Counts set from outside
        /// therefore mark the count as user-chosen and raise a notification, while internal
        /// adjustments raise nothing. Nothing in this class clears the user flag once it is set.
        /// </summary>
        protected virtual void OnTicksCountChanged( int oldValue, int newValue )
        {
            if( !m_internalChange )
            {
                m_isTickCountChangedByUser = true;
                RaisePropertyChanged( "TicksCount" );
            }
        }

        /// <summary>
        /// Clearing the decimal count restores the registered default tick count, 11. Rounding for
        /// a previous decimal count may have lowered it.
        /// </summary>
        protected virtual void OnLabelDecimalCountChanged( int? oldValue, int? newValue )
        {
          if( newValue == null )
          {
            SetTickCountInternal( (int)TicksCountProperty.DefaultMetadata.DefaultValue );
          }

          RaisePropertyChanged("LabelDecimalCount");
        }

        /// <summary>
        /// This handler and the ones after it only raise PropertyChanged with the property's name.
        /// Overrides that add behaviour should still raise the notification.
        /// </summary>
        protected virtual void OnCustomRangeStartChanged( double oldValue, double newValue )
        {
            RaisePropertyChanged("CustomRangeStart");
        }

        protected virtual void OnCustomRangeEndChanged( double oldValue, double newValue )
        {
            RaisePropertyChanged("CustomRangeEnd");
        }

        protected virtual void OnGridTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("GridTemplate");
        }

        protected virtual void OnTickTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("TickTemplate");
        }

        protected virtual void OnArrowTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("ArrowTemplate");
        }

        protected virtual void OnLabelTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("LabelTemplate");
        }

        protected virtual void OnTitleChanged( string oldValue, string newValue )
        {
            RaisePropertyChanged("Title");
        }

        protected virtual void OnAxisTitleTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("AxisTitleTemplate");
        }

        protected virtual void OnTitleMarginChanged( double oldValue, double newValue )
        {
            RaisePropertyChanged("TitleMargin");
        }

        protected virtual void OnAxisLabelsLayoutChanged( AxisLabelLayout oldValue, AxisLabelLayout newValue )
        {
            RaisePropertyChanged("AxisLabelsLayout");
        }


        protected virtual void OnAxisPointerGridLineTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("AxisPointerGridLineTemplate");
        }

        protected virtual void AxisPointerLabelTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
        {
            RaisePropertyChanged("AxisPointerLabelTemplate");
        }

        protected virtual void UseAxisPointerPropertyChanged( bool oldValue, bool newValue )
        {
            RaisePropertyChanged("ShowAxisPointer");
        }
        #endregion //OTHER_EVENT_HANDLERS

        #region FUNCTIONAL_METHODS
        /// <summary>
        /// A pixel amount that LayoutAxis takes off the drawn length of the axis. Reset sets it
        /// back to 0.
        /// </summary>
        protected internal double Offset
        {
            get { return m_offset; }
            set
            {
                if( value != m_offset )
                    m_offset = value;
            }
        }

        /// <summary>
        /// Clears everything tied to the previous data before a new layout: offset, range,
        /// collected data points, grid lines, ticks, labels and start point. It also restores the
        /// default tick count unless the user chose one.
        /// </summary>
        public void Reset()
        {
            m_offset = 0;
            m_range.Reset();
            m_tickList.Clear();
            m_htTickPoints.Clear();
            m_gridLines.Clear();
            m_location = new Point();
            m_tickLabels.Clear();
            SetTickCountInternal( (int)TicksCountProperty.DefaultMetadata.DefaultValue );
        }

        /// <summary>
        /// Decides which side of the axis the labels and title go on. True puts them above a
        /// horizontal axis or left of a vertical one, as LayoutTitlesRect shows. For example, a
        /// horizontal axis with a layout range of 0..10 and no reversal gives false, so labels go
        /// below. A vertical axis with the same inputs gets flipped to true, so labels go left.
        /// </summary>
        public void SetTitlesDirection( DataRange layoutRange, bool layoutReversed )
        {
            m_bTitlesDirection = layoutRange.Start > layoutRange.End;

            if( layoutReversed )
                m_bTitlesDirection = !m_bTitlesDirection;

            if( this.Orientation == Orientation.Vertical )
                m_bTitlesDirection = !m_bTitlesDirection;
        }

        /// <summary>
        /// Fills m_lstSortedTickPoints with tick values and then sizes the label list to match. An
        /// empty range leaves everything as it was.
        /// </summary>
        public void PerformGraduation()
        {
            if( m_range.IsEmpty )
                return;

            // Manual graduation uses the collected data coordinates themselves as tick values,
            // sorted ascending.
            if( GraduationMode == AxisGraduationMode.Manual )
            {
                m_lstSortedTickPoints.Clear();
                m_lstSortedTickPoints.AddRange( m_htTickPoints.Keys );
                m_lstSortedTickPoints.Sort();
                CreateTickLabelsList();
                m_bTitlesChanged = true;
                return;
            }

            // The loop repeats only when a duplicate label lowered TicksCount, so each pass runs
            // with a smaller count until every label text is distinct.
            bool recalculate = true;
            while( recalculate )
            {
                recalculate = false;
                int ticksCount = TicksCount;

                // Tick values are rebuilt only while titles are marked changed. Otherwise the pass
                // ends at once.
                if( m_bTitlesChanged )
                {
                    bool ticksCountAdjusted = false;
                    // The step spreads TicksCount ticks across the range, both ends included, and
                    // Max avoids division by zero for 0 or 1 ticks. For example, range 0..10 with
                    // 11 ticks gives a step of 1. The double-to-decimal cast throws
                    // OverflowException for values outside decimal's range.
                    decimal step = (decimal)( m_range.Length / Math.Max( 1, TicksCount - 1 ) );

                    if( LabelDecimalCount.HasValue && step != 0 )
                    {
                        if( this.LabelsType == LabelsType.Numeric || this.LabelsType == LabelsType.DateTime )
                        {
                            // Rounds the step up to the shown decimals, then recounts the ticks
                            // needed to cover the range. For example, range 0..1.3, 11 ticks and 0
                            // decimals gives step 0.13, which rounds to 1, so ticksCount =
                            // min(ceil(1.3/1)+1, 11) = 3. The local count is used for this pass
                            // even when SetTickCountInternal ignores the change.
                            decimal factor = (decimal)Math.Pow( 10, LabelDecimalCount.Value );
                            step = Math.Ceiling( step * factor ) / factor;
                            ticksCount = Math.Min( Convert.ToInt32( Math.Ceiling( (decimal)m_range.Length / step ) ) + 1, TicksCount );
                            if( ticksCount != TicksCount )
                            {
                                SetTickCountInternal( ticksCount );
                                ticksCountAdjusted = true;
                            }
                        }
                    }

                    // Decimal arithmetic keeps start + step × i from building up binary rounding
                    // error across the ticks.
                    decimal rangeStart = (decimal)m_range.Start;
                    m_lstSortedTickPoints.Clear();
                    List<string> titles = new List<string>();

                    for( int i = 0; i < ticksCount; i++ )
                    {
                        decimal tickValue = rangeStart + step * i;
                        string title = GetTitleText( Convert.ToDouble( tickValue ) );

                        // Two ticks with the same label text mean the labels are too coarse for
                        // the step, so TicksCount drops by one and the whole pass repeats.
                        // SetTickCountInternal does nothing once the user has set TicksCount; the
                        // duplicate tick is then skipped and no new pass is started.
                        if( titles.Contains( title ) && TicksCount > 0 )
                        {
                            int previousTicksCount = TicksCount;
                            SetTickCountInternal( TicksCount - 1 );
                            if( TicksCount != previousTicksCount )
                                recalculate = true;
                        }
                        else
                        {
                            m_lstSortedTickPoints.Add( (double)tickValue );
                            titles.Add( title );
                        }
                    }

                    // After rounding, the last tick can lie past the old end, so the range grows
                    // to end on it. In the 0..1.3 example the ticks are 0, 1 and 2, and End
                    // becomes 2.
                    if( LabelDecimalCount.HasValue && m_lstSortedTickPoints.Count > 0 && ticksCountAdjusted )
                        m_range.End = (double)m_lstSortedTickPoints[ m_lstSortedTickPoints.Count - 1 ];

                    // Trims the tick values to the range in Manual scale mode and makes the label
                    // list the same length as the tick list.
                    CreateTickLabelsList();
                }
            }
        }

        /// <summary>
        /// Replaces the range only for a valid custom interval in Manual scale mode. Otherwise the
        /// range computed elsewhere stays.
        /// </summary>
        public void PerformCustomRangeGraduation()
        {
            if( CustomRangeStart < CustomRangeEnd && m_scaleMode == AxisScaleMode.Manual )
                m_range = new DataRange( CustomRangeStart, CustomRangeEnd );
        }

        /// <summary>
        /// The order matters. Manual graduation must collect data coordinates first, because
        /// CreateGridLines counts them. PrepareTicks and PrepareLabels index the grid lines and
        /// read m_defTickCount, which CreateGridLines sets. Only then are the visuals added.
        /// </summary>
        public virtual void PrepareLayout( DataPointsList<DataPoint> dataPoints )
        {
            if( GraduationMode == AxisGraduationMode.Manual )
                PerformManualGraduation( dataPoints );

            CreateGridLines();
            PrepareTicks();
            PrepareLabels();
            CreateVisualChildren();
        }

        /// <summary>
        /// Sets the start point and the signed pixel length. Screen Y grows downward, so a normal
        /// vertical axis starts at BottomLeft with a negative length. For example, a horizontal
        /// axis with width 400, offset 20 and arrow length 10 gets length 400 − 20 − 10 = 370 and
        /// an arrow vector of +10. An empty rectangle leaves the previous layout untouched.
        /// </summary>
        public virtual void LayoutAxis( Rect layoutRect )
        {
            if( layoutRect.IsEmpty )
                return;

            if( this.Orientation == Orientation.Vertical )
            {
                m_lengthVector = Reversed ? layoutRect.Height : -layoutRect.Height;
                m_location = Reversed ? layoutRect.TopLeft : layoutRect.BottomLeft;
                m_lengthVector -= Reversed ? m_offset : -m_offset;
            }
            else if( this.Orientation == Orientation.Horizontal )
            {
                m_lengthVector = Reversed ? -layoutRect.Width : layoutRect.Width;
                m_location = Reversed ? layoutRect.TopRight : layoutRect.BottomLeft;
                m_lengthVector -= Reversed ? -m_offset : m_offset;
            }

            // The arrow vector takes the sign of the axis direction, so subtracting it shortens
            // the axis toward its start on either side.
            if( ShowArrow )
            {
                m_arrowLengthVector = m_lengthVector > 0 ? this.Arrow.Length : -this.Arrow.Length;
                m_lengthVector -= m_arrowLengthVector;
            }
            else
            {
                m_arrowLengthVector = 0;
            }

            RecalculateAxis();
        }

        /// <summary>
        /// Uses both axes' ranges to find the crossing point, so both must be final. For example,
        /// with IntersectMinValue set, an X range of −5..5 gives x = 0 and an X range of 2..8 gives
        /// x = 2. Grid positions are corrected before grid layout, and labels are arranged last.
        /// </summary>
        public virtual void PerformLayout()
        {
            double x = IntersectMinValue ? this.AxesGrid.XAxis.Range.Contains( 0 ) ? 0 : this.AxesGrid.XAxis.Range.Start : this.AxesGrid.XAxis.Range.End;
            double y = IntersectMinValue ? this.AxesGrid.YAxis.Range.Contains( 0 ) ? 0 : this.AxesGrid.YAxis.Range.Start : this.AxesGrid.YAxis.Range.End;
            GridPoint = new Point( x, y );

            CorrectGridLinesPosition();
            PerformGridLayout();
            PerformAxisLayout();
            PerformTicksLayout();
            ArrangeLabels();
        }

        /// <summary>
        /// Adds the prepared parts to AxesGrid.Children. The label and tick loops use the grid line
        /// count as their bound, so they rely on PrepareLabels and PrepareTicks having built one
        /// entry per grid line. Grid lines get z-index −1 to sit behind, and the pointer parts get
        /// 1000 to sit on top.
        /// </summary>
        protected virtual void CreateVisualChildren()
        {
            int gridLinesCount = m_gridLines.Count;

            if( ShowGridLines )
            {
                for( int i = 0; i < gridLinesCount; i++ )
                {
                    GridLine gridLine = GridLines[ i ];
                    gridLine.ContentTemplate = GridTemplate;
                    gridLine.Content = gridLine.Info;
                    this.AxesGrid.Children.Add( gridLine );
                    Panel.SetZIndex( gridLine, -1 );
                }
            }

            if( ShowTickLabels )
            {
                for( int i = 0; i < gridLinesCount; i++ )
                {
                    LevelLabel label = m_tickLabels[ i ] as LevelLabel;
                    if( label != null )
                    {
                        label.ContentTemplate = LabelTemplate;
                        label.Content = label.Info;
                        this.AxesGrid.Children.Add( label );
                    }
                }
            }

            if( ShowAxisLabel )
                this.AxesGrid.Children.Add( m_axisTitle );

            if( ShowArrow )
            {
                m_arrow.ContentTemplate = ArrowTemplate;
                m_arrow.Content = m_arrow.Info;
                this.AxesGrid.Children.Add( m_arrow );
            }

            if( ShowAxis )
                this.AxesGrid.Children.Add( this );

            if( ShowTicks )
            {
                for( int i = 0; i < gridLinesCount; i++ )
                {
                    Tick tick = m_tickList[ i ];
                    tick.ContentTemplate = TickTemplate;
                    tick.Content = tick.Info;
                    this.AxesGrid.Children.Add( tick );
                }
            }

            if( ShowAxisPointer )
            {
                m_axisPointerGridLine.ContentTemplate = AxisPointerGridLineTemplate;
                m_axisPointerGridLine.Content = AxisPointerGridLine.Info;
                this.AxesGrid.Children.Add( m_axisPointerGridLine );
                Panel.SetZIndex( m_axisPointerGridLine, 1000 );
                this.AxesGrid.Children.Add( m_axisPointerLabel );
                Panel.SetZIndex( m_axisPointerLabel, 1000 );
            }
        }

        /// <summary>
        /// The coefficient is pixels per data unit. For example, a length of 370 over range 0..10
        /// gives 37. A zero-length range gives 0, so every value maps to the start point. The range
        /// end point excludes the arrow and the axis end point includes it.
        /// </summary>
        protected void RecalculateAxis()
        {
            double dataLength = m_range.Length;
            if( dataLength != 0 )
                m_lengthVectorCoef = m_lengthVector / dataLength;
            else
                m_lengthVectorCoef = 0;

            m_rangeEndPoint = m_location;
            m_axisEndPoint = m_location;

            if( this.Orientation == Orientation.Horizontal )
            {
                m_rangeEndPoint.X += m_lengthVector;
                m_axisEndPoint.X += m_lengthVector + m_arrowLengthVector;
            }
            else
            {
                m_rangeEndPoint.Y += m_lengthVector;
                m_axisEndPoint.Y += m_lengthVector + m_arrowLengthVector;
            }
        }

        /// <summary>
        /// Each tick runs across the axis and copies the position of its grid line.
        /// CorrectGridLinesPosition later overwrites the position with the tick value.
        /// </summary>
        protected void PrepareTicks()
        {
            m_tickList.Clear();
            int tickCount = m_defTickCount;
            if( tickCount > 0 && ShowTicks )
            {
                if( Orientation == Orientation.Horizontal )
                    for( int i = 0; i < tickCount; i++ )
                    {
                        GridLine gridLine = m_gridLines[ i ];
                        Tick tick = new Tick( Orientation.Vertical );
                        tick.GridPoint = gridLine.GridPoint;
                        m_tickList.Add( tick );
                    }
                else
                    for( int i = 0; i < tickCount; i++ )
                    {
                        GridLine gridLine = m_gridLines[ i ];
                        Tick tick = new Tick( Orientation.Horizontal );
                        tick.GridPoint = gridLine.GridPoint;
                        m_tickList.Add( tick );
                    }
            }
        }

        /// <summary>
        /// Creates one label per non-null grid line, and the title gets its template and text. The
        /// user-facing Title wins unless it is the empty string.
        /// </summary>
        protected void PrepareLabels()
        {
            m_tickLabels.Clear();
            if( m_defTickCount > 0 && ShowTickLabels )
            {
                foreach( GridLine gridLine in m_gridLines )
                {
                    if( gridLine != null )
                    {
                        LevelLabel lbl = new LevelLabel();
                        m_tickLabels.Add(lbl);

                        lbl.ContentTemplate = LabelTemplate;
                        lbl.Content = lbl.Info;
                    }
                }
            }

            m_axisTitle.ContentTemplate = AxisTitleTemplate;
            m_axisTitle.Content = m_axisTitle.Info;

            if( Title == string.Empty )
                m_axisTitle.Text = Orientation == Orientation.Horizontal ? c_XAxisLabelText : c_YAxisLabelText;        
            else
                m_axisTitle.Text = Title;
            m_axisTitle.Orientation = Orientation == Orientation.Horizontal ? TitleOrientation.Horizontal : TitleOrientation.Vertical;
        }

        /// <summary>
        /// The title band is the title height plus the margin, and its center sits halfway into the
        /// band past one margin. For example, height 20 and margin 10 give a band of 30 and an
        /// offset of 20. On a horizontal axis with labels below and a bottom edge of 500, the
        /// center is at 490 and the remaining rectangle ends at 470.
        /// </summary>
        protected void PerformAxisTitleLayout(Rect baseRect, out Rect layoutedRect)
        {
            m_axisTitle.PerformLayout();

            double titleLayoutSize = m_axisTitle.RealHeight + TitleMargin;
            double titleLayoutOffset = (titleLayoutSize + TitleMargin) / 2;
            double titleLayoutLocation = LayoutTitlesRect(baseRect, out layoutedRect, titleLayoutSize, titleLayoutOffset);

            if (Orientation == Orientation.Horizontal)
                m_axisTitle.CenterLocation = new Point(layoutedRect.Left + layoutedRect.Width / 2, titleLayoutLocation);
            else
                m_axisTitle.CenterLocation = new Point(titleLayoutLocation, layoutedRect.Top + layoutedRect.Height / 2);
        }

        /// <summary>
        /// Collects the coordinate of each non-null data point. AddDataPoint keeps the first point
        /// seen at each coordinate.
        /// </summary>
        protected void PerformManualGraduation( DataPointsList<DataPoint> dataPoints )
        {
            if( dataPoints.Count > 0 )
            {
                foreach( DataPoint dataPoint in dataPoints )
                {
                    if( dataPoint != null )
                        AddDataPoint(dataPoint);
                }
            }
        }

        /// <summary>
        /// Places the arrow just beyond the pixel position of the range end, centered across the
        /// axis on the crossing point. Rotation makes it point along the axis: 0° rightward, 180°
        /// leftward when reversed, −90° upward, 90° downward. Rect normalizes the two corner
        /// points, so the upward case spans from end − height to end.
        /// </summary>
        protected void PerformArrowLayout(Point zero)
        {
            if( ( this.Arrow != null ) && ( ShowArrow ) )
            {
                this.Arrow.RecalculateSize();
                double width = this.Arrow.Size.Width;
                double height = this.Arrow.Size.Height;
                double axisMaxDataPointInPixels = GetRealPoint(m_range.End);
                double arrowMinX = 0;
                double arrowMaxX = 0;
                double arrowMinY = 0;
                double arrowMaxY = 0;

                if( this.Orientation == Orientation.Horizontal )
                {
                    arrowMinY = zero.Y - height / 2;
                    arrowMaxY = zero.Y + height / 2;
                    if( Reversed == true )
                    {
                        this.Arrow.LayoutTransform = new RotateTransform( 180 );
                        arrowMinX = axisMaxDataPointInPixels - width;
                        arrowMaxX = axisMaxDataPointInPixels;
                    }
                    else
                    {
                        this.Arrow.LayoutTransform = new RotateTransform( 0 );
                        arrowMinX = axisMaxDataPointInPixels;
                        arrowMaxX = axisMaxDataPointInPixels + width;
                    }
                }
                else
                {
                    arrowMinX = zero.X - width / 2;
                    arrowMaxX = zero.X + width / 2;
                    if( Reversed == true )
                    {
                        this.Arrow.LayoutTransform = new RotateTransform( 90 );
                        arrowMinY = axisMaxDataPointInPixels;
                        arrowMaxY = axisMaxDataPointInPixels + height;
                    }
                    else
                    {
                        this.Arrow.LayoutTransform = new RotateTransform( -90 );
                        arrowMinY = axisMaxDataPointInPixels;
                        arrowMaxY = axisMaxDataPointInPixels - height;
                    }
                }

                Rect arrowRect = new Rect(new Point(arrowMinX, arrowMinY), new Point(arrowMaxX, arrowMaxY));
               
                this.Arrow.Arrange(arrowRect);

                this.Arrow.CalculatePoints();
            }
        }

        /// <summary>
        /// Puts each grid line at its tick value along the axis and at the crossing point across
        /// it, then copies that onto the matching tick if one exists. It indexes m_gridLines by
        /// tick value count, so it needs at least as many grid lines as tick values.
        /// </summary>
        protected void CorrectGridLinesPosition()
        {
            if( m_lstSortedTickPoints.Count > 0 )
            {
                for( int i = 0; i < m_lstSortedTickPoints.Count; i++ )
                {
                    GridLine gridLine = m_gridLines[ i ];
                    if( this.Orientation == Orientation.Horizontal )
                    {
                        gridLine.GridPoint = new Point( (double)m_lstSortedTickPoints[ i ], GridPoint.Y );
                    }
                    else
                    {
                        gridLine.GridPoint = new Point( GridPoint.X, (double)m_lstSortedTickPoints[ i ] );
                    }

                    if( i < m_tickList.Count )
                    {
                        m_tickList[ i ].GridPoint = gridLine.GridPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Lets each tick label and the title compute their final placement from the X, Y and text
        /// set earlier.
        /// </summary>
        protected void ArrangeLabels()
        {
            if( m_tickLabels != null && m_tickLabels.Count > 0 )
            {
                foreach( LevelLabel lbl in TickLabels )
                {
                    if( lbl != null )
                        lbl.PerformLayout();
                }
            }

            m_axisTitle.PerformLayout();
        }

        /// <summary>
        /// Each tick is arranged over the whole layout bounds, and its Info gets the size the
        /// template reads. Its points are computed from the full bounds, not the series area.
        /// </summary>
        protected void PerformTicksLayout()
        {
            Rect rect = this.AxesGrid.LayoutBounds;
            int tickCount = m_tickList.Count;
            if( tickCount > 0 )
                for( int i = 0; i < tickCount; i++ )
                {
                    Tick tick = m_tickList[ i ];
                    if (tick != null)
                    {
                        tick.AxesGrid = this.AxesGrid;
                        tick.Arrange(rect);
                        tick.Info.W = rect.Width;
                        tick.Info.H = rect.Height;
                        tick.CalculatePoints(rect);
                        tick.ContentTemplate = TickTemplate;
                        tick.Content = tick.Info;
                    }
                }
        }

        /// <summary>
        /// Grid lines are arranged over the full bounds, but their points come from the series
        /// layout bounds, so they only span the plotting area.
        /// </summary>
        protected void PerformGridLayout()
        {
            Rect rect = this.AxesGrid.LayoutBounds;
            Rect calculationRect = this.AxesGrid.GetSeriesLayoutBounds();
            int gridLinesCount = m_gridLines.Count;
            for( int i = 0; i < gridLinesCount; i++ )
            {
                GridLine grid = m_gridLines[ i ];
                grid.AxesGrid = this.AxesGrid;
                grid.Arrange( rect );
                grid.Info.W = rect.Width;
                grid.Info.H = rect.Height;
                grid.CalculatePoints( calculationRect );
            }
        }

        /// <summary>
        /// Uses the same crossing rule as PerformLayout, converted to screen pixels, so the arrow
        /// is centered on the line the axis is drawn along.
        /// </summary>
        protected void PerformAxisLayout()
        {
            double x = IntersectMinValue ? this.AxesGrid.XAxis.Range.Contains( 0 ) ? 0 : this.AxesGrid.XAxis.Range.Start : this.AxesGrid.XAxis.Range.End;
            double y = IntersectMinValue ? this.AxesGrid.YAxis.Range.Contains( 0 ) ? 0 : this.AxesGrid.YAxis.Range.Start : this.AxesGrid.YAxis.Range.End;
            Point zero = this.AxesGrid.GetActualPoint(new Point(x, y));

            Rect axisRect = this.AxesGrid.LayoutBounds;
            Rect calculationRect = this.AxesGrid.GetSeriesLayoutBounds();

            this.Arrange(axisRect);
            this.Info.W = axisRect.Width;
            this.Info.H = axisRect.Height;
            this.CalculatePoints(calculationRect);

            this.PerformArrowLayout(zero);
        }

        /// <summary>
        /// Reserves space beside the axis, first for the title and then for the label rows, and
        /// returns the shrunk rectangle. It returns the number of rows laid out, which is 0 when
        /// labels are hidden, the axis has zero length or the range is empty.
        /// </summary>
        protected internal int PerformLabelsLayout( Rect axisBounds, out Rect layoutedRect )
        {
            int levelsCount = 0;
            layoutedRect = axisBounds;

            if( ( ( m_axisTitle.Text != null ) && ( m_showAxisLabel == true ) ) || ( ( m_showAxisLabel == false ) && ( m_bShowTickLabels == false ) && ( ShowAxisPointer == true ) ) )
                PerformAxisTitleLayout( axisBounds, out layoutedRect );

            if( m_bShowTickLabels && ( m_lengthVector != 0 ) && ( !m_range.IsEmpty ) )
            {

                ArrayList sortedLevels = SortLabelsByLevels();

                if( AxisLabelsLayout == AxisLabelLayout.ShowAll && sortedLevels.Count > 0 )
                {
                    // Each row's offset from the axis is the sum of the sizes of the rows before
                    // it. For example, row sizes 15, 12 and 14 give offsets 0, 15 and 27.
                    for( int i = sortedLevels.Count - 1; i >= 0; i-- )
                    {
                        TitleLevel titleLevel = ( TitleLevel )sortedLevels[ i ];
                        titleLevel.Location = 0;
                        for( int j = i - 1; j >= 0; j-- )
                        {
                            titleLevel.Location += ( ( TitleLevel )sortedLevels[ j ] ).Size;
                        }
                    }

                    LayoutTitlesByLevels( sortedLevels, axisBounds, layoutedRect, out layoutedRect, TitleMargin );
                    levelsCount = sortedLevels.Count;
                }
                else if( sortedLevels.Count > 0 )
                {
                    // Only the first row is kept. Labels that SortLabelsByLevels placed on other
                    // rows end up hidden.
                    ArrayList truncatedLevels = new ArrayList();

                    truncatedLevels.Add( sortedLevels[ 0 ] );
                    ( ( TitleLevel )sortedLevels[ 0 ] ).Location = 0;
                    LayoutTitlesByLevels( truncatedLevels, axisBounds, layoutedRect, out layoutedRect, TitleMargin );
                    levelsCount = 1;
                }
            }

            return levelsCount;
        }

        /// <summary>
        /// In Automatic mode the grid line count is TicksCount. In Manual mode it is the number of
        /// distinct data coordinates. The count is kept in m_defTickCount for PrepareTicks and
        /// PrepareLabels.
        /// </summary>
        private void CreateGridLines()
        {
            m_gridLines.Clear();

            if( GraduationMode == AxisGraduationMode.Automatic )
                m_defTickCount = TicksCount;
            else
                m_defTickCount = m_htTickPoints.Count;

            GridLine tickLine = null;
            if( m_defTickCount > 0 )
            {
                for( int i = 0, N = m_defTickCount; i < N; i++ )
                {
                    if( this.Orientation == Orientation.Horizontal )
                    {
                        tickLine = new GridLine( Orientation.Vertical );
                        m_gridLines.Add( tickLine );
                    }
                    else
                    {
                        tickLine = new GridLine( Orientation.Horizontal );
                        m_gridLines.Add( tickLine );
                    }
                }
            }

            // A new, collapsed pointer line is built across the axis on each call, replacing the
            // one from the constructor.
            if (ShowAxisPointer)
            {
                if (this.Orientation == Orientation.Horizontal)
                    m_axisPointerGridLine = new GridLine(Chart.Orientation.Vertical) { Visibility = Visibility.Collapsed };
                else
                    m_axisPointerGridLine = new GridLine(Chart.Orientation.Horizontal) { Visibility = Visibility.Collapsed };
            }
        }

        /// <summary>
        /// Changes the count on the program's behalf, unless the user has chosen it.
        /// SetCurrentValue changes the value without replacing a binding or local value source. The
        /// flag around it stops OnTicksCountChanged from treating the change as user input.
        /// </summary>
        void SetTickCountInternal( int newValue )
        {
            if( m_isTickCountChangedByUser )
                return;

            m_internalChange = true;

            this.SetCurrentValue( TicksCountProperty, newValue );


            m_internalChange = false;
        }
        #endregion

        #region LABELS_AND_TITLES_METHODS

        /// <summary>
        /// Maps a data value to a pixel coordinate along the axis. For example, start x 50,
        /// coefficient 37, range 0..10 and value 2 give 124. Values below the range start map to
        /// the start point, and values above the end are not clamped. Vertical axes use a negative
        /// coefficient, so larger values go up.
        /// </summary>
        public double GetRealPoint(double pt)
        {
            double value = 0;
            if( Orientation.Horizontal == this.Orientation )
                value = m_location.X + this.m_lengthVectorCoef * Math.Max(0, pt - m_range.Start);
            else
                value = this.Location.Y + this.m_lengthVectorCoef * Math.Max(0, pt - m_range.Start);
            return value;
        }

        /// <summary>
        /// Turns a tick value into text. For example, Numeric with 1 decimal makes 1234.5 into
        /// "1,234.5" in an English culture. DateTime.FromOADate throws for values outside the OLE
        /// Automation date range. Labels needs an exact key match in m_htTickPoints, since a
        /// Hashtable indexer gives null for a missing key. When there is no match, it formats the
        /// number instead.
        /// </summary>
        protected virtual string GetTitleText(double value)
        {
            string returnedValue = string.Empty;
            switch( this.LabelsType )
            {
                case LabelsType.Numeric:
                    returnedValue = LabelDecimalCount.HasValue ? value.ToString( "N" + LabelDecimalCount.ToString() ) : value.ToString();
                    break;

                case LabelsType.DateTime:
                    returnedValue = DateTime.FromOADate( value ).ToString(this.m_dateTimeFormat, this.m_dateTimeFormatInfo);
                    break;

                case Chart.LabelsType.Labels:
                    string labelValue;
                    if( m_htTickPoints[ value ] != null )
                        labelValue = ( ( DataPoint )m_htTickPoints[ value ] ).Label;
                    else
                    {
                        if (LabelDecimalCount == null)
                            labelValue = value.ToString();
                        else
                            labelValue = value.ToString("N" + LabelDecimalCount.ToString());
                        returnedValue = labelValue;
                    }
                    returnedValue = labelValue;
                    break;
            }
            return returnedValue;
        }

        /// <summary>
        /// One row of tick labels. While SortLabelsByLevels runs, Location holds the pixel far edge
        /// of the last label placed in the row. PerformLabelsLayout then reuses it as the row's
        /// offset from the axis. Size keeps only the largest value it is given.
        /// </summary>
        private class TitleLevel
        {
            double m_location;
            double m_levelMaxSize;

            public double Location
            {
                get
                {
                    return m_location;
                }
                set
                {
                    m_location = value;
                }
            }

            public double Size
            {
                get
                {
                    return m_levelMaxSize;
                }
                set
                {
                    if( this.m_levelMaxSize < value )
                        this.m_levelMaxSize = value;
                }
            }
        }

        /// <summary>
        /// Gives each label its text and pixel position, then puts it on the first row whose last
        /// label is far enough away, or on a new row. For example, with 40-pixel-wide labels at
        /// 100, 120 and 180, the label at 100 starts row 0 with edge 120. The label at 120 is 0
        /// away, so it starts row 1. The label at 180 is 60 away from row 0, so it joins row 0.
        /// </summary>
        ArrayList SortLabelsByLevels()
        {
            ArrayList titleLevels = new ArrayList();
            for( int i = 0; i < m_lstSortedTickPoints.Count; i++ )
            {
                // Needs at least as many labels as tick values. CreateTickLabelsList provides
                // this.
                LevelLabel label = (LevelLabel)m_tickLabels[ i ];

                double elementPosition = (double)m_lstSortedTickPoints[ i ];
                double elementPositionInPixels = GetRealPoint(elementPosition);
                if( m_bTitlesChanged == true )
                    label.Text = GetTitleText(elementPosition);

                if( Orientation.Horizontal == this.Orientation )
                    label.X = elementPositionInPixels;
                else
                    label.Y = elementPositionInPixels;

                double elementSize = Orientation.Horizontal == this.Orientation ? label.RealWidth : label.RealHeight;

                // Search among existing levels;
                TitleLevel curLevel = null;
                int levelIndex;
                for( levelIndex = 0; levelIndex < titleLevels.Count; levelIndex++ )
                {
                    if( Math.Abs( ( ( TitleLevel )titleLevels[ levelIndex ] ).Location - elementPositionInPixels ) >= elementSize / 2 )
                    {
                        curLevel = (TitleLevel)titleLevels[ levelIndex ];
                        break;
                    }
                }

                if( curLevel == null )
                {
                    curLevel = new TitleLevel();
                    titleLevels.Add( curLevel );
                }

                label.Level = levelIndex;

                // The row edge moves to this label's far side, using the axis direction: right on
                // a normal horizontal axis, up on a normal vertical one.
                if( Orientation.Horizontal == this.Orientation )
                    curLevel.Location = elementPositionInPixels + (Reversed ? -elementSize / 2 : elementSize / 2);
                else
                    curLevel.Location = elementPositionInPixels - (Reversed ? -elementSize / 2 : elementSize / 2);
                // The row's size is the label's extent across the axis. This is the dimension that
                // stacking rows uses up.
                curLevel.Size = Orientation == Orientation.Horizontal ? label.RealHeight : label.RealWidth;
            }
            return titleLevels;
        }

        /// <summary>
        /// The band's depth is the last row's offset plus its size plus the margin. If that is more
        /// than 40% of the rectangle across the axis, every row offset and the band shrink by the
        /// same factor. For example, a height of 200 gives a cap of 80, so a band of 100 scales by
        /// 0.8. Labels on rows beyond the list are hidden.
        /// </summary>
        void LayoutTitlesByLevels( ArrayList lstLevels, Rect axisBounds, Rect baseRect, out Rect layoutedRect, double TitlesMargin )
        {
            TitleLevel curLevel = (TitleLevel)lstLevels[ lstLevels.Count - 1 ];
            double titleLayoutSize = curLevel.Location + curLevel.Size + TitlesMargin;
            double titleLayoutOffset = curLevel.Size / 2 + TitlesMargin;

            double m = ( Orientation == Orientation.Horizontal ? baseRect.Height : baseRect.Width ) * 0.4;
            if( titleLayoutSize > m )
            {
                double k = ( m / titleLayoutSize ) ;
                titleLayoutSize *= k;
                foreach( TitleLevel level in lstLevels )
                {
                    level.Location *= k;
                }
            }

            double titleLayoutLocation = LayoutTitlesRect(baseRect, out layoutedRect, titleLayoutSize, titleLayoutOffset);

            foreach( LevelLabel label in m_tickLabels )
            {
                if( lstLevels.Count > label.Level )
                {
                    label.Visibility = Visibility.Visible;
                    double labelLayoutLocation = ( (TitleLevel)lstLevels[ label.Level ] ).Location;
                    // Rows are stacked away from the axis, toward whichever side
                    // m_bTitlesDirection picks.
                    labelLayoutLocation = titleLayoutLocation + ( m_bTitlesDirection ? -labelLayoutLocation : labelLayoutLocation );

                    if( Orientation == Orientation.Horizontal )
                    {
                        // Clamps the label so it stays fully inside the axis bounds, allowing half
                        // its actual size at each edge.
                        label.Y = Math.Max(Math.Min(labelLayoutLocation, axisBounds.Bottom - label.ActualHeight / 2), axisBounds.Top + label.ActualHeight / 2);
                    }
                    else
                    {
                        label.X = Math.Max(Math.Min(labelLayoutLocation, axisBounds.Right - label.ActualWidth / 2), axisBounds.Left + label.ActualWidth / 2);
                    }
                }
                else
                {
                    label.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Cuts a band of the given depth from the side chosen by m_bTitlesDirection and returns
        /// the band's anchor coordinate. For example, a vertical axis with labels on the left, left
        /// edge 0, depth 50 and offset 20 gets anchor 30 and a remaining rectangle starting at x =
        /// 50.
        /// </summary>
        double LayoutTitlesRect( Rect baseRect, out Rect layoutedRect, double LayoutSize, double layoutOffset)
        {
            double titleLayoutLocation = 0;
            if( Orientation == Orientation.Horizontal )
            {
                if( m_bTitlesDirection == true )
                {
                    titleLayoutLocation = baseRect.Top + LayoutSize - layoutOffset;
                    layoutedRect = new Rect( new Point( baseRect.Left, baseRect.Top + LayoutSize ), baseRect.BottomRight );
                }
                else
                {
                    titleLayoutLocation = baseRect.Bottom - LayoutSize + layoutOffset;
                    layoutedRect = new Rect( baseRect.TopLeft, new Point( baseRect.Right, baseRect.Bottom - LayoutSize ) );
                }
            }
            else
            {
                if( m_bTitlesDirection == true )
                {
                    titleLayoutLocation = baseRect.Left + LayoutSize - layoutOffset;
                    layoutedRect = new Rect( new Point( baseRect.Left + LayoutSize, baseRect.Top ), baseRect.BottomRight );
                }
                else
                {
                    titleLayoutLocation = baseRect.Right - LayoutSize + layoutOffset;
                    layoutedRect = new Rect( baseRect.TopLeft, new Point( baseRect.Right - LayoutSize, baseRect.Bottom ) );
                }
            }
            return titleLayoutLocation;
        }

        /// <summary>
        /// Keys a data point by its X for a horizontal axis or its Y for a vertical one. The first
        /// point at a coordinate is kept and later ones are ignored.
        /// </summary>
        void AddDataPoint(DataPoint value)
        {
            double tickKey = this.Orientation == Orientation.Horizontal ? (double)value.X : (double)value.Y;
            if( m_htTickPoints[ tickKey ] == null )
                m_htTickPoints[ tickKey ] = value;
        }

        /// <summary>
        /// In Manual scale mode, drops tick values outside the range. For example, values 0, 5, 10
        /// and 15 with range 3..12 leave 5 and 10. Then it grows or cuts the label list to the tick
        /// count, removing from the end, and marks titles changed whenever the count moved.
        /// </summary>
        void CreateTickLabelsList()
        {
            int ticksCount = m_lstSortedTickPoints.Count;

            if( (ScaleMode == AxisScaleMode.Manual) && (!m_range.IsEmpty) )
            {
                int num = 0;
                while( num < ticksCount )
                {
                    decimal rangeStart = (decimal)m_range.Start;
                    if( (double)m_lstSortedTickPoints[ num ] >= (double)rangeStart )
                        break;
                    num++;
                }
                if( num > 0 )
                {
                    m_lstSortedTickPoints.RemoveRange( 0, num );
                    ticksCount = m_lstSortedTickPoints.Count;
                }
                num = ticksCount - 1;
                while( num >= 0 )
                {
                    decimal rangeEnd = (decimal)m_range.End;
                    if( (double)m_lstSortedTickPoints[ num ] <= (double)rangeEnd )
                        break;
                    num--;
                }
                if( num < m_lstSortedTickPoints.Count - 1 )
                {
                    m_lstSortedTickPoints.RemoveRange( num + 1, ticksCount - num - 1 );
                    ticksCount = m_lstSortedTickPoints.Count;
                }
            }

            if( ticksCount != m_tickLabels.Count )
            {
                m_bTitlesChanged = true;

                if( ticksCount < m_tickLabels.Count )
                {
                    m_tickLabels.RemoveRange( ticksCount, m_tickLabels.Count - ticksCount );
                }
                else while( m_tickLabels.Count < ticksCount )
                    {
                        LevelLabel label = new LevelLabel();
                        label.Orientation = TitleOrientation.Horizontal;
                        m_tickLabels.Add( label );
                    }
            }
        }

        /// <summary>
        /// Inverts GetRealPoint without clamping. For example, x = 124 with start 50, coefficient
        /// 37 and range start 0 gives 2. An axis with no coefficient yet returns 0.
        /// </summary>
        internal double ConvertScreenToData(double screenCoord)
        {
            if (m_lengthVectorCoef == 0)
                return 0;

            if (this.Orientation == Orientation.Horizontal)
                return (screenCoord - m_location.X) / m_lengthVectorCoef + m_range.Start;
            else
                return (screenCoord - m_location.Y) / m_lengthVectorCoef + m_range.Start;
        }

        /// <summary>
        /// Moves the pointer line to the given point along the axis, keeping the crossing point
        /// across it. The point is combined with GridPoint, so it is taken in the same data
        /// coordinates. The line is then arranged the same way PerformGridLayout arranges grid
        /// lines.
        /// </summary>
        internal void CorrectAxisPointerGridPosition(Point p)
        {
            if (this.Orientation == Orientation.Horizontal)
                AxisPointerGridLine.GridPoint = new Point(p.X, GridPoint.Y);
            else
                AxisPointerGridLine.GridPoint = new Point(GridPoint.X, p.Y);

            Rect rect = this.AxesGrid.LayoutBounds;
            Rect calculationRect = this.AxesGrid.GetSeriesLayoutBounds();
            m_axisPointerGridLine.AxesGrid = this.AxesGrid;
            m_axisPointerGridLine.Arrange(rect);
            m_axisPointerGridLine.Info.W = rect.Width;
            m_axisPointerGridLine.Info.H = rect.Height;
            m_axisPointerGridLine.CalculatePoints(calculationRect);
        }

        /// <summary>
        /// Shows the value as fixed-point text, with LabelDecimalCount decimals or 2 by default.
        /// For example, 3.14159 shows as "3.14". Non-numeric axes hide the label. Along the axis it
        /// sits at the value's pixel position. Across the axis it takes the row of the first tick
        /// label, or the title band position when there is no tick label.
        /// </summary>
        internal void UpdateAxisPointerLabel(double value)
        {
            if (!ShowAxisPointer)
                return;

            if (this.LabelsType != LabelsType.Numeric)
            {
                m_axisPointerLabel.Visibility = Visibility.Collapsed;
                return;
            }

            string format = LabelDecimalCount != null ? string.Format("F{0}", LabelDecimalCount.Value) : "F2";
            m_axisPointerLabel.Text = value.ToString(format);

            m_axisPointerLabel.Visibility = Visibility.Visible;

            // Calc Position
            Rect rect = this.AxesGrid.LayoutBounds;

            double screenCoord = GetRealPoint(value);

            double titleLayoutLocation;
            LevelLabel label = null;
            if (ShowTickLabels && m_tickLabels.Count > 0)
                label = m_tickLabels[0] as LevelLabel;

            if (label != null)
            {
                titleLayoutLocation = Orientation == Orientation.Horizontal ? label.Y : label.X;
            }
            else
            {
                double titleLayoutSize = m_axisTitle.RealHeight + TitleMargin;
                double titleLayoutOffset = (titleLayoutSize + TitleMargin) / 2;
                Rect baseRect;
                titleLayoutLocation = LayoutTitlesRect(rect, out baseRect, titleLayoutSize, titleLayoutOffset);
            }

            if (Orientation == Orientation.Horizontal)
            {
                m_axisPointerLabel.X = screenCoord;
                m_axisPointerLabel.Y = titleLayoutLocation;
            }
            else
            {
                m_axisPointerLabel.X = titleLayoutLocation;
                m_axisPointerLabel.Y = screenCoord;
            }

            m_axisPointerLabel.ContentTemplate = AxisPointerLabelTemplate;
            m_axisPointerLabel.Content = m_axisPointerLabel.Info;
        }

        #endregion //LABELS_AND_TITLES_METHODS

        #region PROPERTIES AND VARIABLES DECLARATIONS
        /// <summary>
        /// Pixels removed from the drawn length. LayoutAxis reads it.
        /// </summary>
        double                  m_offset;
        Point                   m_location;                     // axis start point
        double                  m_lengthVector;                 // length of an axis line (from start to end point) in zero-offset coordinate 
        double                  m_lengthVectorCoef;             // used for relative to axes length position calculation
        bool                    m_reversed;                     // flag - is the axis reversed


        Point                   m_rangeEndPoint;                // Point of range end in axis coordinates
        Point                   m_axisEndPoint;                 // Point of axis end in axis coordinates
        double                  m_arrowLengthVector;            // length of an arrow line (from axis end to arrow end) in zero-offset coordinates


        GridPrimitivesList<GridLine> m_gridLines;
        /// <summary>
        /// Format provider and pattern for DateTime labels. Both are used only by GetTitleText.
        /// </summary>
        System.Globalization.DateTimeFormatInfo m_dateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();
        string m_dateTimeFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
        TicksList<Tick>         m_tickList;
        ArrayList               m_tickLabels;
        /// <summary>
        /// Which side labels and title go on. Set by SetTitlesDirection and read by
        /// LayoutTitlesRect and LayoutTitlesByLevels.
        /// </summary>
        bool m_bTitlesDirection = false;

        /// <summary>
        /// The data interval of the axis. It starts empty, so PerformGraduation does nothing until
        /// a range is set.
        /// </summary>
        DataRange m_range = new DataRange();
        bool m_intersectMinValue = true;


        // visualisation flags
        bool m_showArrow = true;
        bool m_showAxis = true;
        bool m_showGridLines = true;
        bool m_showTicks = true;
        bool m_bShowTickLabels = true;
        bool m_showAxisLabel = true;

        /// <summary>
        /// Marks that tick values may need new label text. PerformGraduation and SortLabelsByLevels
        /// regenerate labels only while it is set.
        /// </summary>
        bool m_bTitlesChanged = true;

        /// <summary>
        /// Tick values as boxed doubles, matched by index to grid lines, ticks and labels. Manual
        /// mode sorts them ascending, and automatic mode appends start + step × i.
        /// </summary>
        ArrayList m_lstSortedTickPoints = new ArrayList();
        /// <summary>
        /// Maps each collected data coordinate, as a boxed double, to the first DataPoint seen
        /// there. Manual graduation and Labels text read it.
        /// </summary>
        Hashtable m_htTickPoints = new Hashtable();
        AxisGraduationMode m_graduationMode = AxisGraduationMode.Automatic;
        AxisScaleMode m_scaleMode = AxisScaleMode.Automatic;
        TitleLabel          m_axisTitle;
        Arrow               m_arrow;

        /// <summary>
        /// The two tick-count flags. The first is set only during SetTickCountInternal. The second
        /// records that the user chose the count.
        /// </summary>
        private bool m_internalChange;
        private bool m_isTickCountChangedByUser;
        /// <summary>
        /// The grid line count that CreateGridLines chose. PrepareTicks and PrepareLabels size
        /// their lists from it.
        /// </summary>
        int m_defTickCount;

        /// <summary>
        /// The pointer line and label. Both are created collapsed, and the line is rebuilt by
        /// CreateGridLines.
        /// </summary>
        GridLine m_axisPointerGridLine;
        LevelLabel m_axisPointerLabel;
        #endregion
    }
}
