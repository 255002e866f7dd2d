// Stand-in for Iocomp's plotting components, which are commercial and served by no registry here.
// It is a plain stand-in for a renderer and draws nothing: Plot is a plain Control and
// PlotToolBarStandard a plain ToolBar. Its data model does the real work that the panels compute
// from: channels keep their points, axes their range, annotations their geometry, each raising
// its events on a real change. What a user does with the mouse on a real plot, a caller does here
// with one call: PlotChannelTrace.ClickDataPoint and PlotAnnotationBase.ReleaseMouse.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Delegates;
using Iocomp.Instrumentation.Plotting.Types;
using Iocomp.Types;

namespace Iocomp.Delegates
{
    public delegate void BoundsChangeEventHandler(object sender, BoundsEventArgs e);

    public delegate void PlotChannelDataPointClickEventHandler(object sender, PlotChannelDataPointClickEventArgs e);
}

namespace Iocomp.Types
{
    public enum PlotToolBarCommandStyle { None, CopyToClipBoard, Save, Print, Preview, DataCursor, EditOptions, ZoomBox, Select }

    public enum BorderStyleControl { None }

    public enum AlignmentQuadSide { Left, Right }

    public enum PlotDockStyleAll { Top }

    public enum PlotDataViewAxesControlStyle { None, Standard }

    public enum PrecisionStyle { Fixed4, PrecisionPlusDigits, Scientific }

    public enum PlotTrackingStyle { None, Page, ValuesAndTimeCompact }

    public enum PlotPenStyle { Solid, Dash }
}

namespace Iocomp.Instrumentation.Plotting.Types
{
    public enum ScaleType { Linear, Log10 }
}

namespace Iocomp.Classes
{
    public enum PlotUnitType { Axis, Scale, Relative }

    public enum PlotClippingStyle { None, DataView }

    public enum PlotBrushStyle { None, SolidColor }

    public enum PlotMarkerStyle { Circle, Diamond }

    public class BoundsEventArgs : EventArgs
    {
    }

    public class PlotChannelDataPointClickEventArgs : EventArgs
    {
        public PlotChannelDataPointClickEventArgs(PlotChannelBase channel, int index)
        {
            Channel = channel;
            Index = index;
        }

        public PlotChannelBase Channel { get; private set; }
        public int Index { get; private set; }
    }

    /// <summary>Settings common to the objects of a plot.</summary>
    public class PlotObject
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool UserCanEdit { get; set; }
        public bool CanFocus { get; set; }
        public bool ContextMenuEnabled { get; set; }
        public Color ForeColor { get; set; }
    }

    /// <summary>Objects of a plot in the order they were added.</summary>
    public class PlotCollection<T> where T : PlotObject
    {
        private readonly List<T> items = new List<T>();
        private readonly string namePrefix;
        private int namedCount;

        public PlotCollection()
        {
        }

        /// <summary>An item added without a name is named namePrefix and a running number.</summary>
        public PlotCollection(string namePrefix)
        {
            this.namePrefix = namePrefix;
        }

        public int Count { get { return items.Count; } }

        public T this[int index] { get { return items[index]; } }

        protected IEnumerable<T> Items { get { return items; } }

        /// <summary>Adds the item and returns its index.</summary>
        public int Add(T item)
        {
            if (namePrefix != null && string.IsNullOrEmpty(item.Name))
            {
                item.Name = namePrefix + (++namedCount);
            }
            items.Add(item);
            return items.Count - 1;
        }

        public void Remove(T item)
        {
            items.Remove(item);
        }

        public void Clear()
        {
            items.Clear();
        }
    }

    public class PlotChannelCollection : PlotCollection<PlotChannelBase>
    {
        public PlotChannelCollection()
        {
            Trace = new PlotChannelTraceList(this);
        }

        /// <summary>The first channel with this name.</summary>
        public PlotChannelBase this[string name]
        {
            get { return Items.First(channel => channel.Name == name); }
        }

        /// <summary>The channels as trace channels, by index.</summary>
        public PlotChannelTraceList Trace { get; private set; }
    }

    public class PlotChannelTraceList
    {
        private readonly PlotChannelCollection channels;

        public PlotChannelTraceList(PlotChannelCollection channels)
        {
            this.channels = channels;
        }

        public PlotChannelTrace this[int index]
        {
            get { return (PlotChannelTrace)channels[index]; }
        }
    }

    public class PlotPen
    {
        public Color Color { get; set; }
        public double Thickness { get; set; } = 1;
        public PlotPenStyle Style { get; set; }
    }

    public class PlotBrush
    {
        public Color SolidColor { get; set; }
        public PlotBrushStyle Style { get; set; }
        public bool Visible { get; set; }
    }

    public class PlotFill
    {
        public PlotBrush Brush { get; } = new PlotBrush();
        public PlotPen Pen { get; } = new PlotPen();
    }

    public class PlotBorder
    {
        public BorderStyleControl Style { get; set; }
    }

    public class PlotAxisTitle
    {
        public string Text { get; set; }
        public bool Visible { get; set; }
        public double MarginOuter { get; set; }
        public double MarginSpacing { get; set; }
    }

    public class PlotScaleRange
    {
        public bool LimitMinLowerEnabled { get; set; }
        public double LimitMinLowerValue { get; set; }
        public bool LimitMaxUpperEnabled { get; set; }
        public double LimitMaxUpperValue { get; set; }
    }

    public class TextFormatDouble
    {
        public PrecisionStyle PrecisionStyle { get; set; }
    }

    public class PlotScaleDisplay
    {
        public TextFormatDouble TextFormatting { get; } = new TextFormatDouble();
    }

    public class PlotTracking
    {
        public bool Enabled { get; set; }
        public PlotTrackingStyle Style { get; set; }
        public bool RestoreValuesOnResume { get; set; }
    }

    /// <summary>An axis: its range is Min to Max = Min + Span.</summary>
    public class PlotAxis : PlotObject
    {
        private double min = 0;
        private double span = 100;

        /// <summary>Raised, with the axis as sender, each time Min or Span really changes.</summary>
        public event BoundsChangeEventHandler BoundsChanged;

        public double Min
        {
            get { return min; }
            set
            {
                if (value != min)
                {
                    min = value;
                    OnBoundsChanged();
                }
            }
        }

        public double Span
        {
            get { return span; }
            set
            {
                if (value != span)
                {
                    span = value;
                    OnBoundsChanged();
                }
            }
        }

        public double Max { get { return min + span; } }

        public PlotAxisTitle Title { get; } = new PlotAxisTitle();

        public string TitleText
        {
            get { return Title.Text; }
            set { Title.Text = value; }
        }

        public Color Color { get; set; }
        public AlignmentQuadSide DockSide { get; set; }
        public ScaleType ScaleType { get; set; }
        public PlotScaleRange ScaleRange { get; } = new PlotScaleRange();
        public PlotScaleDisplay ScaleDisplay { get; } = new PlotScaleDisplay();
        public PlotTracking Tracking { get; } = new PlotTracking();

        private void OnBoundsChanged()
        {
            if (BoundsChanged != null)
            {
                BoundsChanged(this, new BoundsEventArgs());
            }
        }
    }

    public class PlotXAxis : PlotAxis
    {
    }

    public class PlotYAxis : PlotAxis
    {
    }

    public class PlotDataView : PlotObject
    {
        public Cursor CursorSelectMode { get; set; }
        public PlotDataViewAxesControlStyle AxesControlMouseStyle { get; set; }
        public PlotFill FillInside { get; } = new PlotFill();
    }

    public class PlotLabelBasic : PlotObject
    {
        public string Text { get; set; }
        public Font Font { get; set; }
        public double MarginOuter { get; set; }
        public double DockMargin { get; set; }
        public int DockOrder { get; set; }
        public PlotDockStyleAll DockStyle { get; set; }
    }

    public class PlotLegendBase : PlotObject
    {
    }

    public class PlotLegendBasic : PlotLegendBase
    {
    }

    /// <summary>A channel keeps the points given to it.</summary>
    public class PlotChannelBase : PlotObject
    {
        private readonly List<double> xs = new List<double>();
        private readonly List<double> ys = new List<double>();

        public string YAxisName { get; set; }
        public Color Color { get; set; }

        public int Count { get { return xs.Count; } }
        public double XMin { get { return Count == 0 ? 0 : xs.Min(); } }
        public double XMax { get { return Count == 0 ? 0 : xs.Max(); } }
        public double YMin { get { return Count == 0 ? 0 : ys.Min(); } }
        public double YMax { get { return Count == 0 ? 0 : ys.Max(); } }

        public void AddXY(double x, double y)
        {
            xs.Add(x);
            ys.Add(y);
        }

        public double GetX(int index)
        {
            return xs[index];
        }

        public void Clear()
        {
            xs.Clear();
            ys.Clear();
        }
    }

    public class PlotTraceLine
    {
        public bool Visible { get; set; } = true;
    }

    public class PlotMarker
    {
        public bool Visible { get; set; }
        public PlotMarkerStyle Style { get; set; }
    }

    public class PlotChannelTrace : PlotChannelBase
    {
        public event PlotChannelDataPointClickEventHandler DataPointClick;

        public PlotTraceLine Trace { get; } = new PlotTraceLine();
        public PlotMarker Markers { get; } = new PlotMarker();
        public bool DrawCustomDataPointAttributes { get; set; }
        public bool UserCanMoveDataPoints { get; set; }

        /// <summary>What a user's click on data point index does: raises DataPointClick.</summary>
        public void ClickDataPoint(int index)
        {
            if (DataPointClick != null)
            {
                DataPointClick(this, new PlotChannelDataPointClickEventArgs(this, index));
            }
        }
    }

    public class PlotChannelTraceXY : PlotChannelTrace
    {
    }

    /// <summary>An annotation: X is its centre, Left and Right are X -/+ Width / 2.</summary>
    public class PlotAnnotationBase : PlotObject
    {
        private readonly Dictionary<string, double> geometry = new Dictionary<string, double>();

        /// <summary>Raised each time a value of the geometry really changes.</summary>
        public event BoundsChangeEventHandler BoundsChanged;

        public event MouseEventHandler MouseUp;

        public string TitleText { get; set; }
        public string XAxisName { get; set; }
        public bool UserCanMove { get; set; }
        public bool UserCanSize { get; set; }
        public PlotClippingStyle ClippingStyle { get; set; }
        public PlotUnitType UnitTypeX { get; set; }
        public PlotUnitType UnitTypeY { get; set; }
        public PlotUnitType UnitTypeWidth { get; set; }
        public PlotUnitType UnitTypeHeight { get; set; }

        public double X { get { return Get("X"); } set { Set("X", value); } }
        public double Y { get { return Get("Y"); } set { Set("Y", value); } }
        public double Width { get { return Get("Width"); } set { Set("Width", value); } }
        public double Height { get { return Get("Height"); } set { Set("Height", value); } }
        public double Left { get { return X - Width / 2; } }
        public double Right { get { return X + Width / 2; } }

        /// <summary>What a user's release of the mouse on the annotation does: raises MouseUp.</summary>
        public void ReleaseMouse()
        {
            if (MouseUp != null)
            {
                MouseUp(this, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }
        }

        protected double Get(string name)
        {
            double value;
            return geometry.TryGetValue(name, out value) ? value : 0;
        }

        protected void Set(string name, double value)
        {
            if (Get(name) != value)
            {
                geometry[name] = value;
                if (BoundsChanged != null)
                {
                    BoundsChanged(this, new BoundsEventArgs());
                }
            }
        }
    }

    public class PlotAnnotationRectangle : PlotAnnotationBase
    {
        public PlotFill Fill { get; } = new PlotFill();
    }

    public class PlotAnnotationLine : PlotAnnotationBase
    {
        public PlotPen Pen { get; } = new PlotPen();
        public double Point1X { get { return Get("Point1X"); } set { Set("Point1X", value); } }
        public double Point1Y { get { return Get("Point1Y"); } set { Set("Point1Y", value); } }
        public double Point2X { get { return Get("Point2X"); } set { Set("Point2X", value); } }
        public double Point2Y { get { return Get("Point2Y"); } set { Set("Point2Y", value); } }
    }

    public class PlotAnnotationText : PlotAnnotationBase
    {
        public string Text { get; set; }
        public Font Font { get; set; }
        public bool FixedSize { get; set; }
    }

    public class PlotToolBarButton : ToolBarButton
    {
        public PlotToolBarCommandStyle Command { get; set; }

        public void LoadingBegin()
        {
        }

        public void LoadingEnd()
        {
        }
    }

    /// <summary>Carries out the plot's toolbar commands; here it records the mode chosen. The zoom
    /// box command switches zoom-box mode on, and off again when it is on.</summary>
    public class PlotToolBarAdapter
    {
        public PlotToolBarCommandStyle Mode { get; private set; }

        public void DoButtonClickZoomBox()
        {
            Mode = Mode == PlotToolBarCommandStyle.ZoomBox ? PlotToolBarCommandStyle.Select : PlotToolBarCommandStyle.ZoomBox;
        }

        public void DoButtonClickSelect()
        {
            Mode = PlotToolBarCommandStyle.Select;
        }
    }
}

namespace Iocomp.Instrumentation.Plotting
{
    /// <summary>The plot: a plain Control that holds the data model and draws nothing.</summary>
    public class Plot : Control
    {
        public PlotChannelCollection Channels { get; } = new PlotChannelCollection();
        public PlotCollection<PlotXAxis> XAxes { get; } = new PlotCollection<PlotXAxis>("X-Axis ");
        public PlotCollection<PlotYAxis> YAxes { get; } = new PlotCollection<PlotYAxis>("Y-Axis ");
        public PlotCollection<PlotAnnotationBase> Annotations { get; } = new PlotCollection<PlotAnnotationBase>();
        public PlotCollection<PlotLabelBasic> Labels { get; } = new PlotCollection<PlotLabelBasic>();
        public PlotCollection<PlotLegendBase> Legends { get; } = new PlotCollection<PlotLegendBase>();
        public PlotCollection<PlotDataView> DataViews { get; } = new PlotCollection<PlotDataView>();
        public PlotBorder Border { get; } = new PlotBorder();
        public PlotToolBarAdapter ToolBarAdapter { get; } = new PlotToolBarAdapter();
        public double UpdateFrameRate { get; set; }
        public Color DefaultGridLineColor { get; set; }

        /// <summary>True from BeginUpdate to the next EndUpdate.</summary>
        public bool Updating { get; private set; }

        public void BeginUpdate()
        {
            Updating = true;
        }

        public void EndUpdate()
        {
            Updating = false;
        }
    }

    /// <summary>The plot's own toolbar: a plain ToolBar that holds its buttons.</summary>
    public class PlotToolBarStandard : ToolBar
    {
        public Plot Plot { get; set; }

        public void LoadingBegin()
        {
        }

        public void LoadingEnd()
        {
        }
    }
}
