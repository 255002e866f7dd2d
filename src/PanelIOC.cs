#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using IocompPlot = Iocomp.Instrumentation.Plotting.Plot;
using IocompAxis = Iocomp.Classes.PlotAxis;
using IocompView = Iocomp.Classes.PlotDataView;
using IocompTrace = Iocomp.Classes.PlotChannelTrace;
using IocompTraceXY = Iocomp.Classes.PlotChannelTraceXY;
using Iocomp;
using Iocomp.Classes;
using Iocomp.Instrumentation.Plotting;
using Robo2DataDisplay.Properties;
#endregion
namespace Robo2DataDisplay
{
    /// <summary>Base class for IOComp plot controls.
    /// This class has support for x-axis ROI cursors and line cursors. </summary>
    public abstract class PanelIOC : PanelToolStrip
    {
        #region class ROICursor
        /// <summary>Class for rectangular region of interest cursor.</summary>
        public class ROICursor
        {
            public class ROIChangedEventArgs : EventArgs
            {
                public int ID { get; private set; }
                public double Left { get; private set; }
                public double Right { get; private set; }
                //--------------
                public ROIChangedEventArgs(int id, double left, double right)
                {
                    ID = id;
                    Left = left;
                    Right = right;
                }
            }

            public delegate void ROIChangedEventHandler(object sender, ROIChangedEventArgs e);
            public event ROIChangedEventHandler EvtROIFinished;
            //--- Class members and properties -------------------------------------------
            private bool roiChanged;
            private PanelIOC plotPanel;
            /// <summary> The actual IOComp annotation. </summary>
            public PlotAnnotationRectangle ROIAnnotation { get; private set; }
            /// <summary>Cursor ID.</summary>
            public int ID
            { get; private set; }
            /// <summary>Enabled is required to update replot an annotation after changes.</summary>
            public bool Enabled
            {
                get { return ROIAnnotation.Enabled; }
                set { ROIAnnotation.Enabled = value; }
            }
            /// <summary>left border of the cursor.</summary>
            public double Left
            {
                get { return ROIAnnotation.Left; }
                set
                {
                    // Keeps the right edge fixed and moves the centre, because the annotation is
                    // positioned by its centre X and a Width. Example: with Right = 10, setting
                    // Left to 4 gives width 6 and X = 7.
                    double width = ROIAnnotation.Right - value;
                    ROIAnnotation.X = value + width / 2;
                    ROIAnnotation.Width = width;
                }
            }
            /// <summary>right border of the cursor.</summary>
            public double Right
            {
                get { return ROIAnnotation.Right; }
                set
                {
                    // Keeps the left edge fixed and moves the centre. Example: with Left = 2,
                    // setting Right to 8 gives width 6 and X = 5.
                    double width = value - ROIAnnotation.Left;
                    ROIAnnotation.X = value - width / 2;
                    ROIAnnotation.Width = width;
                }
            }
            /// <summary>Is ROI visible or vaild.</summary>
            public bool Visible
            {
                get { return ROIAnnotation.Visible; }
                set { ROIAnnotation.Visible = value; }
            }
            /// <summary>Can the ROI cursor be moved by the user.</summary>
            public bool UserCanMove
            {
                get { return ROIAnnotation.UserCanMove; }
                set { ROIAnnotation.UserCanMove = value; }
            }
            public bool LeftBoundedToZero { get; set; }
            public bool RightBoundedToMax { get; set; }

            /// <summary>Constructor.
            /// This creates the IOCOmp annotation and initializes.</summary>
            /// <param name="id">Cursor ID.</param>
            /// <param name="color">Color of the cursor's border and fill color.</param>
            /// <param name="left">Left Border of the ROI having as unit the user unit.</param>
            /// <param name="right">Right Border of the ROI having as unit the user unit.</param>
            public ROICursor(int id, Color color, double left, double right, bool userCanMove, PanelIOC panelIoc)
            {
                ROIAnnotation = new PlotAnnotationRectangle();
                ID = id;
                plotPanel = panelIoc;
                //
                // roiAnnotation
                //
                ROIAnnotation.ClippingStyle = PlotClippingStyle.DataView;
                ROIAnnotation.Visible = true;
                ROIAnnotation.Enabled = true;
                ROIAnnotation.UserCanMove = userCanMove;
                ROIAnnotation.UserCanSize = userCanMove;
                ROIAnnotation.CanFocus = true;
                ROIAnnotation.ContextMenuEnabled = true;
                ROIAnnotation.UserCanEdit = true;
                ROIAnnotation.Fill.Brush.SolidColor = Color.FromArgb(40, color);
                ROIAnnotation.Fill.Brush.Style = PlotBrushStyle.SolidColor;
                ROIAnnotation.Fill.Pen.Color = color;
                ROIAnnotation.Fill.Pen.Thickness = 2;
                ROIAnnotation.Name = "ROI-" + ID.ToString();
                ROIAnnotation.TitleText = "ROI-" + ID.ToString();
                // Default settings, control over is done with properties IocompRoiCursorLeft, IocompRoiCursorRight
                ROIAnnotation.UnitTypeY = PlotUnitType.Scale;     // Y: scale = 0.5 is in the middle
                ROIAnnotation.UnitTypeHeight = PlotUnitType.Scale; // valid as well: Column / Row
                // In scale units Y = 0.5 is the middle of the data view. With Height = 2 the
                // rectangle runs from -0.5 to 1.5, so after DataView clipping it always fills the
                // full view height.
                ROIAnnotation.Y = 0.5;
                ROIAnnotation.Height = 2;
                ROIAnnotation.UnitTypeX = PlotUnitType.Axis;    // unit: user
                ROIAnnotation.UnitTypeWidth = PlotUnitType.Axis; // valid as well: Coor / Row
                // X is the centre of the rectangle in axis units. Example: left 2 and right 8 give
                // X = 5 and Width = 6.
                ROIAnnotation.X = left + (right - left) / 2;    // unit: user
                ROIAnnotation.Width = right - left;

                ROIAnnotation.BoundsChanged += this.OnROIBoundsChanged;
                ROIAnnotation.MouseUp += this.OnROIMouseUp;
                LeftBoundedToZero = false;
                RightBoundedToMax = false;
            }

            private void OnROIBoundsChanged(object sender, BoundsEventArgs e)
            {
                // Bounds changes are tracked only while the annotation is enabled.
                if(Enabled)
                {
                    // Records that the bounds really changed, so the following MouseUp reports a
                    // finished move only after an actual change.
                    roiChanged = true;
                    ResetRoiCursor();
                }
            }

            private void ResetRoiCursor()
            {
                // Y is forced back to the middle after every bounds change, so a drag can only
                // move the rectangle horizontally.
                ROIAnnotation.Y = 0.5;
                // Each bound holds on its own; without data there is no last sample to stop at.
                if(LeftBoundedToZero && ROIAnnotation.Left < 0)
                    ROIAnnotation.X = ROIAnnotation.Width / 2;
                else if(RightBoundedToMax)
                {
                    bool empty;
                    var maxMinRightLimits = plotPanel.GetMinMaxXDataValue(out empty);
                    if(!empty && ROIAnnotation.Right > maxMinRightLimits.Item2)
                    {
                        Double rightNew = maxMinRightLimits.Item2 - ROIAnnotation.Width / 2;
                        if(rightNew > 0)
                            ROIAnnotation.X = rightNew;
                        else
                            ROIAnnotation.X = ROIAnnotation.Width / 2;
                    }
                }
            }

            private void OnROIMouseUp(object sender, MouseEventArgs e)
            {
                if(roiChanged)
                {
                    // Cleared before the event is raised, so one drag produces at most one
                    // finished report.
                    roiChanged = false;
                    if(EvtROIFinished != null)
                    {
                        if(LeftBoundedToZero)
                        {
                            if(ROIAnnotation.Left < 0)
                            {
                                ROIAnnotation.X = ROIAnnotation.Width / 2;
                            }
                        }
                        else if(RightBoundedToMax)
                        {
                            bool empty;
                            var maxMinRightLimits = plotPanel.GetMinMaxXDataValue(out empty);
                            if(!empty && ROIAnnotation.Right > maxMinRightLimits.Item2)
                            {
                                // X is the centre, so the right edge lands on the last sample.
                                ROIAnnotation.X = maxMinRightLimits.Item2 - ROIAnnotation.Width / 2;
                            }
                        }
                        // Left and Right are in axis units here; the panel divides by
                        // xAxisUnitFactor before passing them on.
                        EvtROIFinished(this, new ROIChangedEventArgs(ID, this.Left, this.Right));
                    }
                }
            }
        } // end of Classs ROICursor
        #endregion
        private Dictionary<int, ROICursor> roiCursors = new Dictionary<int, ROICursor>();
        private Dictionary<int, LineCursor> lineCursors = new Dictionary<int, LineCursor>();

        #region class LineCursor
        /// <summary>Class for line cursor. Here the cursor position is related to the x axis.</summary>
        protected class LineCursor
        {
            public class PosChangedEventArgs : EventArgs
            {
                public int ID { get; private set; }
                public double X { get; private set; }
                public PosChangedEventArgs(int id, double x)
                {
                    ID = id;
                    X = x;
                }
            }

            public delegate void PosChangedEventHandler(object sender, PosChangedEventArgs e);
            public event PosChangedEventHandler EvtPosFinished;
            //--- Class members and properties -------------------------------------------
            private bool posChanged;  // event of MouseUp fires also if no change of annotation bounds occured
            /// <summary> The actual IOComp annotation. </summary>
            public PlotAnnotationLine LineAnnotation { get; private set; }
            /// <summary>Cursor ID.</summary>
            public int ID { get; private set; }
            /// <summary>Enabled is required to update replot an annotation after changes.</summary>
            public bool Enabled
            {
                get { return LineAnnotation.Enabled; }
                set { LineAnnotation.Enabled = value; }
            }
            /// <summary>Position in axis units.</summary>
            public double X
            {
                get { return LineAnnotation.X; }
                set { LineAnnotation.X = value; }
            }
            /// <summary>Is cursor visible or vaild.</summary>
            public bool Visible
            {
                get { return LineAnnotation.Visible; }
                set { LineAnnotation.Visible = value; }
            }
            /// <summary>Can the cursor be moved by the user.</summary>
            public bool UserCanMove
            {
                get { return LineAnnotation.UserCanMove; }
                set { LineAnnotation.UserCanMove = value; }
            }

            public bool LeftBoundedToZero { get; set; }

            public bool RightBoundedToMax { get; set; }

            PanelIOC plotPanel;
            /// <summary>Constructor
            /// This creates the IOCOmp annotation and initializes.</summary>
            /// <param name="id">Cursor ID.</param>
            /// <param name="color">Color of the cursor bar</param>
            /// <param name="x">Initial position of the cursor.</param>
            public LineCursor(int id, Color color, double x, bool userCanMove, PanelIOC panelIoc)
            { //
                // Create Cursors
                //
                ID = id;
                plotPanel = panelIoc;
                LineAnnotation = new PlotAnnotationLine();
                this.LineAnnotation.ClippingStyle = PlotClippingStyle.DataView;
                LineAnnotation.Enabled = true;
                LineAnnotation.Visible = true;
                LineAnnotation.UserCanEdit = false;
                LineAnnotation.UserCanMove = userCanMove;
                LineAnnotation.Pen.Color = color;
                LineAnnotation.Pen.Thickness = 2;
                LineAnnotation.Name = "Cursor-" + ID.ToString();
                LineAnnotation.TitleText = "Cursor-" + ID.ToString();
                LineAnnotation.UnitTypeX = PlotUnitType.Axis;  // unit: user
                LineAnnotation.X = x;
                LineAnnotation.Width = 0;
                LineAnnotation.UnitTypeY = PlotUnitType.Scale; // scale, comlumn, or row axis
                LineAnnotation.UnitTypeHeight = PlotUnitType.Scale;
                LineAnnotation.Y = 0.5;
                LineAnnotation.Height = 2;

                this.LineAnnotation.BoundsChanged += this.OnBoundsChanged;
                this.LineAnnotation.MouseUp += this.OnMouseUp;
                LeftBoundedToZero = false;
                RightBoundedToMax = false;
            }

            private void OnBoundsChanged(object sender, BoundsEventArgs e)
            {
                if(Enabled)
                {
                    // Marks a real move so that OnMouseUp reports only after the line was actually
                    // dragged.
                    posChanged = true;
                    ResetLineCursor();
                }
            }

            private void ResetLineCursor()
            {
                // Keeps the line vertically centred, so dragging can only move it along x.
                LineAnnotation.Y = 0.5;
                // Each bound holds on its own; without data there is no last sample to stop at.
                if(LeftBoundedToZero && LineAnnotation.Left < 0)
                    LineAnnotation.X = 0;
                else if(RightBoundedToMax)
                {
                    bool empty;
                    var maxMinRightLimits = plotPanel.GetMinMaxXDataValue(out empty);
                    if(!empty && LineAnnotation.Right > maxMinRightLimits.Item2)
                    {
                        LineAnnotation.X = maxMinRightLimits.Item2;
                    }
                }

            }

            private void OnMouseUp(object sender, MouseEventArgs e)
            {
                if(posChanged)
                {
                    posChanged = false;
                    if(EvtPosFinished != null)
                    {
                        if(LeftBoundedToZero && LineAnnotation.X < 0)
                        {
                            LineAnnotation.X = 0;
                        }
                        else if(RightBoundedToMax)
                        {
                            bool empty;
                            var maxMinRightLimits = plotPanel.GetMinMaxXDataValue(out empty);
                            if(!empty && LineAnnotation.Right > maxMinRightLimits.Item2)
                            {
                                LineAnnotation.X = maxMinRightLimits.Item2;
                            }
                        }
                        // X is reported in axis units; OnLineCursorEvtPosFinished converts it to
                        // source units.
                        EvtPosFinished(this, new PosChangedEventArgs(ID, this.X));
                    }
                }
            }
        } // end class LineCursor
        #endregion

        private const int MARGIN_RIGHT = 10;

        #region plotting components
        /// <summary>IOComp: plot</summary>
        protected PlotToolBarStandard plotToolBar;
        private PlotToolBarButton ioToolBarCopy;
        private PlotToolBarButton ioToolBarSave;
        private PlotToolBarButton ioToolBarSeparator;
        private PlotToolBarButton ioToolBarPrint;
        private PlotToolBarButton ioToolBarPreview;
        private ImageList imageListIOToolbar;
        #endregion
        private double lastXMin;
        private double lastXMax;
        protected double lastYMin;
        protected double lastYMax;
        private bool roiCursorsLeftBoundedToZero;
        private bool lineCursorsLeftBoundedToZero;
        private bool roiCursorsRightBoundedToMax;
        private bool lineCursorsRightBoundedToMax;
        private bool roiCursorsUserCanMove;
        private bool lineCursorsUserCanMove;
        // Flag to flush buffer after data taking. Required because of rescaling issues at program start
        private bool plotUpdateGlobal = false;

        #region event types and and events
        public event ROICursorEventHandler EvtROICursor; // return the changed ROI cursor
        /// <summary>Event with updated ROI cursor info.</summary>
        /// <param name="sender"></param>
        /// <param name="e">Containes the ROI ID and the time stamps of start and end</param>
        public delegate void ROICursorEventHandler(object sender, ROICursorEventArgs e);
        //---
        public event LineCursorEventHandler EvtLineCursor;  // return the changed line cursor
        /// <summary>Event with updated line cursor info.</summary>
        /// <param name="sender"></param>
        /// <param name="e">Contains cursor ID and time stamp</param>
        public delegate void LineCursorEventHandler(object sender, LineCursorEventArgs e);
        //--- Mouse Click
        public event DataPointClickEventHandler EvtDataPointClick;  // return the clicked data point
        public delegate void MouseClickEventHandler(object sender, MouseClickEventArgs e);
        public delegate void DataPointClickEventHandler(object sender, DataPointClickEventArgs e);
        //---
        public event Action<BoundsChangedEventArgs> EvtXAxisBoundsChanged;
        public event Action<BoundsChangedEventArgs> EvtYAxisBoundsChanged;
        #endregion

        #region event arg classes
        /// <summary>EventArgs</summary>
        public class ROICursorEventArgs : EventArgs
        {
            public int ID { get; private set; }
            public long Left { get; private set; }
            public long Right { get; private set; }
            //-----------
            public ROICursorEventArgs(int id, long left, long right)
            {
                ID = id;
                Left = left;
                Right = right;
            }
        }
        //---
        public class LineCursorEventArgs : EventArgs
        {
            public int ID { get; private set; }
            public long X { get; private set; }
            //----------
            public LineCursorEventArgs(int id, long x)
            {
                ID = id;
                X = x;
            }
        }
        //---
        public class MouseClickEventArgs : EventArgs
        {
            public double X { get; private set; }
            public double Y { get; private set; }
            //--------------
            public MouseClickEventArgs(double x, double y)
            {
                X = x;
                Y = y;
            }
        }
        //---
        public class DataPointClickEventArgs : EventArgs
        {
            public int TraceIndex { get; private set; }
            public int DataPointIndex { get; private set; }
            public long TimeStamp { get; private set; }
            //--------------
            public DataPointClickEventArgs(int traceIndex, int dataPointIndex, long timeStamp)
            {
                TraceIndex = traceIndex;
                DataPointIndex = dataPointIndex;
                TimeStamp = timeStamp;
            }
        }
        //---
        public class BoundsChangedEventArgs : EventArgs
        {
            public double Min { get; private set; }
            public double Max { get; private set; }
            //--------------
            public BoundsChangedEventArgs(double min, double max)
            {
                Min = min;
                Max = max;
            }
        }
        #endregion

        /// <summary>Control for ROI and line cursors.</summary>
        /// Constructor
        public PanelIOC()
        {
            Initialize();
        }

        private void Initialize()
        {
            #region create gui components (IOComp)
            //
            // plotToolBar
            //
            this.plotToolBar = new Iocomp.Instrumentation.Plotting.PlotToolBarStandard();
            // The toolbar is created hidden. IocompToolStripVisible shows it and calls SizePanel
            // to make room for it.
            this.plotToolBar.Hide();
            //
            // ioToolBarCopy
            //
            this.ioToolBarCopy = new Iocomp.Classes.PlotToolBarButton();
            //
            // ioToolBarSave
            //
            this.ioToolBarSave = new Iocomp.Classes.PlotToolBarButton();
            //
            // ioToolBarSeparator
            //
            this.ioToolBarSeparator = new Iocomp.Classes.PlotToolBarButton();
            //
            // ioToolBarPrint
            //
            this.ioToolBarPrint = new Iocomp.Classes.PlotToolBarButton();
            //
            // ioToolBarPreview
            //
            this.ioToolBarPreview = new Iocomp.Classes.PlotToolBarButton();
            //
            // imageListIOToolbar
            //
            this.imageListIOToolbar = new System.Windows.Forms.ImageList();
            // 
            // plotToolBar
            // 
            this.plotToolBar.LoadingBegin();
            this.plotToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.plotToolBar.Buttons.AddRange(new
                                 System.Windows.Forms.ToolBarButton[] {
                                                                    this.ioToolBarCopy,
                                                                    this.ioToolBarSave,
                                                                    this.ioToolBarSeparator,
                                                                    this.ioToolBarPrint,
                                                                    this.ioToolBarPreview});
            this.plotToolBar.DropDownArrows = true;
            this.plotToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plotToolBar.ImageList = this.imageListIOToolbar;
            this.plotToolBar.Location = new System.Drawing.Point(0, 0);
            this.plotToolBar.Name = "plotToolBar";
            this.plotToolBar.Plot = plot;
            this.plotToolBar.ShowToolTips = true;
            this.plotToolBar.Size = new System.Drawing.Size(707, 28);
            this.plotToolBar.TabIndex = 2;
            this.plotToolBar.LoadingEnd();
            // 
            // ioToolBarCopy
            // 
            this.ioToolBarCopy.LoadingBegin();
            this.ioToolBarCopy.Command = Iocomp.Types.PlotToolBarCommandStyle.CopyToClipBoard;
            // Image indexes refer to the order of the Images.Add calls below: 10 is copy, 11 is
            // save, 12 is print and 13 is preview.
            this.ioToolBarCopy.ImageIndex = 10;
            this.ioToolBarCopy.Name = "ioToolBarCopy";
            this.ioToolBarCopy.ToolTipText = "Copy to Clipboard";
            this.ioToolBarCopy.LoadingEnd();
            // 
            // ioToolBarSave
            // 
            this.ioToolBarSave.LoadingBegin();
            this.ioToolBarSave.Command = Iocomp.Types.PlotToolBarCommandStyle.Save;
            this.ioToolBarSave.ImageIndex = 11;
            this.ioToolBarSave.Name = "ioToolBarSave";
            this.ioToolBarSave.ToolTipText = "Save";
            this.ioToolBarSave.LoadingEnd();
            // 
            // ioToolBarSeparator
            // 
            this.ioToolBarSeparator.LoadingBegin();
            this.ioToolBarSeparator.Command = Iocomp.Types.PlotToolBarCommandStyle.None;
            this.ioToolBarSeparator.Enabled = false;
            this.ioToolBarSeparator.Name = "ioToolBarSeparator";
            this.ioToolBarSeparator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ioToolBarSeparator.LoadingEnd();
            // 
            // ioToolBarPrint
            // 
            this.ioToolBarPrint.LoadingBegin();
            this.ioToolBarPrint.Command = Iocomp.Types.PlotToolBarCommandStyle.Print;
            this.ioToolBarPrint.ImageIndex = 12;
            this.ioToolBarPrint.Name = "ioToolBarPrint";
            this.ioToolBarPrint.ToolTipText = "Print";
            this.ioToolBarPrint.LoadingEnd();
            // 
            // ioToolBarPreview
            // 
            this.ioToolBarPreview.LoadingBegin();
            this.ioToolBarPreview.Command = Iocomp.Types.PlotToolBarCommandStyle.Preview;
            this.ioToolBarPreview.ImageIndex = 13;
            this.ioToolBarPreview.Name = "ioToolBarPreview";
            this.ioToolBarPreview.ToolTipText = "Preview";
            this.ioToolBarPreview.LoadingEnd();
            // 
            // imageListIOToolbar
            // 
            this.imageListIOToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListIOToolbar.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListIOToolbar.TransparentColor = System.Drawing.Color.Transparent;
            // The order of these Add calls fixes the ImageIndex values used by the buttons, so
            // inserting or reordering images shifts them.
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolbarPlay));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolbarPause));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolbarAxesScroll));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarAxesZoom));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarZoomOut));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarZoomIn));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarSelect));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarZoomBox));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarDataCursor));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarPageSetup));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarCopyToClipboard));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarSave));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarPrint));
            this.imageListIOToolbar.Images.Add(new Bitmap(Resources.IOToolBarPrintPreview));
            //---------------
            this.Controls.Add(plotToolBar);
            #endregion

            #region create IOC plot par
            this.plot.Dock = System.Windows.Forms.DockStyle.None;
            this.plot.Border.Style = Iocomp.Types.BorderStyleControl.None;
            //
            // xAxis
            //
            this.xAxis.BoundsChanged += new Iocomp.Delegates.BoundsChangeEventHandler(this.xAxis_BoundsChanged);
            // By default the x axis cannot be scrolled or zoomed below 0. LimitMinLower and
            // LimitMinLowerValue can change this.
            this.xAxis.ScaleRange.LimitMinLowerEnabled = true;
            this.xAxis.ScaleRange.LimitMinLowerValue = 0.0;
            //
            // yAxisLeft
            //
            this.yAxisLeft.BoundsChanged += new Iocomp.Delegates.BoundsChangeEventHandler(this.yAxisLeft_BoundsChanged);
            //
            // DATAVIEW
            this.viewID = plot.DataViews.Add(dataView);
            // AXIS / LABELS / LEGEDS / TRACE: set up
            this.xAxisID = plot.XAxes.Add(xAxis);
            this.yAxisLeft.DockSide = Iocomp.Types.AlignmentQuadSide.Left;
            this.yAxisID = plot.YAxes.Add(yAxisLeft);
            this.legendID = plot.Legends.Add(plotLegend);
            this.labelID = plot.Labels.Add(plotLabel);
            //
            // PlotControl
            //
            this.plot.TabIndex = 0;
            this.plot.Border.Style = Iocomp.Types.BorderStyleControl.None;
            // Limits redraws of the plot to about 3 frames per second.
            this.plot.UpdateFrameRate = 3D;
            //
            // plotLegend
            // default: hidden.
            //
            this.plotLegend.ForeColor = Color.Black;
            this.plotLegend.Visible = false;
            // 
            // plotLabelTitle
            //
            this.plotLabel.DockOrder = 0;
            this.plotLabel.Text = String.Empty;
            this.plotLabel.Visible = false;
            this.plotLabel.MarginOuter = 0;
            this.plotLabel.DockMargin = 0;
            this.plotLabel.UserCanEdit = false;
            this.plotLabel.DockStyle = Iocomp.Types.PlotDockStyleAll.Top;
            this.plotLabel.Name = "LabelTitle";
            //
            // DataView
            this.dataView.Visible = true;
            this.dataView.Enabled = true;
            this.dataView.UserCanEdit = true;
            this.dataView.CanFocus = false;
            this.dataView.ContextMenuEnabled = true;
            this.dataView.CursorSelectMode = System.Windows.Forms.Cursors.Arrow;
            this.dataView.AxesControlMouseStyle = Iocomp.Types.PlotDataViewAxesControlStyle.Standard;
            this.dataView.FillInside.Brush.Visible = true;

            this.Controls.Add(plot);
            #endregion

            roiCursorsLeftBoundedToZero = false;
            roiCursorsRightBoundedToMax = false;
            this.lineCursorsLeftBoundedToZero = false;
            this.lineCursorsRightBoundedToMax = false;
            this.roiCursorsUserCanMove = true;
            this.lineCursorsUserCanMove = true;
            plotUpdateGlobal = false;
            // Starting values for change detection in the axis BoundsChanged handlers, so that
            // only real range changes raise events.
            lastYMin = yAxisLeft.Min;
            lastYMax = yAxisLeft.Max;
            lastXMin = xAxis.Min;
            lastXMax = xAxis.Max;
        }

        /// <summary>visibilty of iocomp tool strip</summary>
        public bool IocompToolStripVisible
        {
            get { return plotToolBar.Visible; }
            set
            {
                plotToolBar.Visible = value;
                // The plot height depends on whether the toolbar is visible, so the plot must be
                // resized on every change.
                SizePanel();
            }
        }

        /// <summary>title label of the plot</summary>
        internal PlotLabelBasic PlotLabel
        {
            get { return plotLabel; }
        }

        /// <summary>legend of the plot</summary>
        public PlotLegendBase PlotLegend
        {
            get { return plotLegend; }
        }

        /// <summary>Attribute to set x label</summary>
        public string PlotAxisXLabel
        {
            set { this.xAxis.Title.Text = value; }
        }

        /// <summary>Attribute to set y label</summary>
        public string PlotAxisYLabel
        {
            set { this.yAxisLeft.Title.Text = value; }
        }

        /// <summary>Minimum value of current x axis span.</summary>
        public double CurrentXAxisMin
        {
            get { return plot.XAxes[xAxisID].Min; }
        }

        /// <summary>Current x axis span in x axis units.</summary>
        public double CurrentXAxisSpan
        {
            get { return plot.XAxes[xAxisID].Span; }
        }

        /// <summary>enable/disable horizontal scroll</summary>
        public bool LimitMinLower
        {
            get { return xAxis.ScaleRange.LimitMinLowerEnabled; }
            set { xAxis.ScaleRange.LimitMinLowerEnabled = value; }
        }

        /// <summary>enable/disable horizontal scroll</summary>
        public bool LimitMaxUpper
        {
            get { return xAxis.ScaleRange.LimitMaxUpperEnabled; }
            set { xAxis.ScaleRange.LimitMaxUpperEnabled = value; }
        }

        /// <summary>left value of horizontal scroll bar</summary>
        public double LimitMinLowerValue
        {
            get { return xAxis.ScaleRange.LimitMinLowerValue; }
            set { xAxis.ScaleRange.LimitMinLowerValue = value; }
        }

        /// <summary>right value of horizontal scroll bar</summary>
        public double LimitMaxUpperValue
        {
            get { return xAxis.ScaleRange.LimitMaxUpperValue; }
            set { xAxis.ScaleRange.LimitMaxUpperValue = value; }
        }

        /// <summary>Set this property to enable boundary behaviour for ROI cursors.
        /// When the cursor reaches the left bound it will reside on the left axis frame.</summary>
        public bool RoiCursorsLeftBoundedToZero
        {
            get { return roiCursorsLeftBoundedToZero; }
            set
            {
                roiCursorsLeftBoundedToZero = value;
                // Also updates cursors that already exist. Cursors created later copy the stored
                // field in AddROICursor.
                foreach(var cursr in roiCursors)
                    cursr.Value.LeftBoundedToZero = value;
            }
        }

        /// <summary>
        /// Set this property to enable boundary behaviour for ROI cursors.
        /// When the cursor reaches the right bound of displayed data it will reside on the last data sample.
        /// </summary>
        public bool RoiCursorsRightBoundedToMax
        {
            get { return roiCursorsRightBoundedToMax; }
            set
            {
                roiCursorsRightBoundedToMax = value;
                foreach(var cursr in roiCursors)
                    cursr.Value.RightBoundedToMax = value;
            }
        }

        /// <summary>Set this property to enable boundary behaviour for line cursors.
        /// When the cursor reaches the left bound it will reside on the left axis frame.</summary>
        public bool LineCursorsLeftBoundedToZero
        {
            get { return lineCursorsLeftBoundedToZero; }
            set
            {
                lineCursorsLeftBoundedToZero = value;
                foreach(var cursr in lineCursors)
                    cursr.Value.LeftBoundedToZero = value;
            }
        }

        /// <summary>Set this property to enable boundary behaviour for line cursors.
        /// When the cursor reaches the right bound of displayed data it will reside on the last data sample.</summary>
        public bool LineCursorsRightBoundedToMax
        {
            get { return lineCursorsRightBoundedToMax; }
            set
            {
                lineCursorsRightBoundedToMax = value;
                foreach(var cursr in lineCursors)
                    cursr.Value.RightBoundedToMax = value;
            }
        }

        /// <summary>Set this property to enable cursor move by user.</summary>
        public bool RoiCursorsUserCanMove
        {
            get { return roiCursorsUserCanMove; }
            set
            {
                roiCursorsUserCanMove = value;
                foreach(var cursr in roiCursors)
                    cursr.Value.UserCanMove = value;
            }
        }

        /// <summary>Set this property to enable cursor move by user.</summary>
        public bool LineCursorsUserCanMove
        {
            get { return lineCursorsUserCanMove; }
            set
            {
                lineCursorsUserCanMove = value;
                foreach(var cursr in lineCursors)
                    cursr.Value.UserCanMove = value;
            }
        }

        /// <summary>list of IDs of created traces.</summary>
        public List<int> TraceIDs
        {
            get
            {
                // Returns a copy, so callers cannot add or remove entries in the traces
                // dictionary.
                return new List<int>(traces.Keys);
            }
        }

        /// <summary>plot</summary>
        protected IocompPlot plot = new IocompPlot();

        /// <summary>x axis template</summary>
        private PlotXAxis xAxis = new PlotXAxis();
        /// <summary>y axis template</summary>
        private PlotYAxis yAxisLeft = new PlotYAxis();
        /// <summary>dataview</summary>
        private PlotDataView dataView = new PlotDataView();

        /// <summary>title label</summary>
        private PlotLabelBasic plotLabel = new PlotLabelBasic();

        /// <summary>legend</summary>
        private PlotLegendBase plotLegend = new PlotLegendBasic();

        private List<PlotAnnotationBase> annotationChannel = new List<PlotAnnotationBase>();

        /// <summary>object used for locking</summary>
        protected object setting = new object();

        /// <summary>IOC plot parameters</summary>
        protected int viewID = -1;
        protected int xAxisID = -1;
        protected int yAxisID = -1;
        protected int labelID = -1;
        protected int legendID = -1;
        protected double yAxisUnitFactor = 1.0;
        protected double xAxisUnitFactor = 1.0;

        /// <summary>
        /// The keys are trace IDs. The same ID is used in traces, markers and chLabels for one
        /// trace.
        /// </summary>
        protected Dictionary<int, PlotChannelBase> traces = new Dictionary<int, PlotChannelBase>();
        protected Dictionary<int, PlotChannelTrace> markers = new Dictionary<int, PlotChannelTrace>();

        protected Dictionary<int, string> chLabels = new Dictionary<int, string>();

        #region ROI and Line Cursor Operations
        /// <summary>Add a ROI rectangle with ID id.</summary>
        /// <param name="id">Annotation ID.</param>
        /// <param name="color">Color of the cursor border and fill color.</param>
        /// <param name="left">Left border of the ROI rectangle having as unit the data source unit (s or other (user) unit).</param>
        /// <param name="right">Right border of the ROI rectangle having as unit the data source unit (s or other (user) unit).</param>
        public void AddROICursor(int id, Color color, long left, long right, bool userCanMove)
        {
            // A duplicate id is silently ignored, and the existing cursor keeps its position and
            // colour.
            if(roiCursors.ContainsKey(id))
                return;
            // Source units are multiplied by xAxisUnitFactor to get axis units. Example: left 100
            // with factor 0.001 gives 0.1.
            var cursor = new ROICursor(id, color, left * xAxisUnitFactor, right * xAxisUnitFactor, userCanMove, this);
            cursor.LeftBoundedToZero = roiCursorsLeftBoundedToZero;
            cursor.RightBoundedToMax = roiCursorsRightBoundedToMax;
            cursor.EvtROIFinished += this.OnROICursorEvtROIFinished;
            roiCursors.Add(id, cursor);
            plot.Annotations.Add(cursor.ROIAnnotation);
        }

        /// <summary>Make ROI cursor visible or invisible.</summary>
        /// <param name="id">Annotation ID.</param>
        /// <param name="visible">Visibilty (true/false).</param>
        public void ShowROICursor(int id, bool visible)
        {
            if(roiCursors.ContainsKey(id))
                roiCursors[id].Visible = visible;
        }

        /// <summary>Remove ROI cursor with ID id from plot.</summary>
        /// <param name="id">Annotation ID.</param>
        public void RemoveROICursor(int id)
        {
            if(roiCursors.ContainsKey(id))
            {
                roiCursors[id].EvtROIFinished -= this.OnROICursorEvtROIFinished;
                plot.Annotations.Remove(roiCursors[id].ROIAnnotation);
                roiCursors.Remove(id);
            }
        }

        public void RemoveROICursor()
        {
            // The keys are copied first because RemoveROICursor removes entries from roiCursors,
            // and changing a Dictionary while enumerating it throws.
            var keys = new int[roiCursors.Keys.Count];
            roiCursors.Keys.CopyTo(keys, 0);
            for(int i = 0; i < keys.Length; i++)
                RemoveROICursor(keys[i]);

        }

        /// <summary>Update x axis ROI cursor.</summary>
        /// <param name="id">Annotation ID. </param>
        /// <param name="left">Left border of annotation in user unit. Left border is always adjusted to left or right border.</param>
        /// <param name="right">Right border of annotation in user unit.</param>
        public void SetROICursor(int id, double left, double right)
        {
            if(roiCursors.ContainsKey(id))
            {
                roiCursors[id].Left = left * xAxisUnitFactor;
                roiCursors[id].Right = right * xAxisUnitFactor;
            }
        }

        private void OnROICursorEvtROIFinished(object sender, ROICursor.ROIChangedEventArgs e)
        {
            // Converts back to source units and truncates toward zero. Example: 0.1234 / 0.001
            // gives 123.4, which becomes 123.
            long left = (long)(e.Left / this.xAxisUnitFactor);
            long right = (long)(e.Right / this.xAxisUnitFactor);
            if(EvtROICursor != null)
            {
                EvtROICursor(this, new ROICursorEventArgs(e.ID, left, right));
            }
        }

        protected ROICursor GetROICursor(int id)
        {
            if(roiCursors.ContainsKey(id)) return roiCursors[id];
            else return null;
        }

        /// <summary>Add line cursor.</summary>
        /// <param name="color">Color of the cursor bar</param>
        /// <param name="x">Cursor position in x axis units.(user unit yype)</param> 
        /// <returns>ID of cursor.</returns>
        public int AddLineCursor(Color color, long x, bool userCanMove)
        {
            // Picks the smallest unused id starting at 0. Example: with ids {0, 2} in use, the new
            // cursor gets 1.
            int id = 0;
            while(lineCursors.ContainsKey(id))
                id++;
            var cursor = new LineCursor(id, color, x * xAxisUnitFactor, userCanMove, this);
            cursor.LeftBoundedToZero = lineCursorsLeftBoundedToZero;
            cursor.RightBoundedToMax = lineCursorsRightBoundedToMax;
            cursor.EvtPosFinished += this.OnLineCursorEvtPosFinished;
            lineCursors.Add(id, cursor);
            plot.Annotations.Add(cursor.LineAnnotation);
            return id;
        }

        private void OnLineCursorEvtPosFinished(object sender, LineCursor.PosChangedEventArgs e)
        {
            long x = (long)(e.X / this.xAxisUnitFactor);
            if(EvtLineCursor != null)
            {
                EvtLineCursor(this, new LineCursorEventArgs(e.ID, x));
            }
        }

        /// <summary>Make line cursor visible or invisible.</summary>
        /// <param name="id">Annotation ID.</param>
        /// <param name="visible">Visibilty (true/false).</param>
        public void ShowLineCursor(int id, bool visible)
        {
            if(lineCursors.ContainsKey(id))
                lineCursors[id].Visible = visible;
        }

        public void RemoveLineCursor()
        {
            // The keys are copied first because RemoveLineCursor(int) changes the dictionary being
            // iterated.
            var keys = new int[lineCursors.Keys.Count];
            lineCursors.Keys.CopyTo(keys, 0);
            for(int i = 0; i < keys.Length; i++)
                RemoveLineCursor(keys[i]);
        }

        /// <summary>Remove line cursor from plot.</summary>
        /// <param name="id">Cursor ID</param>
        public void RemoveLineCursor(int id)
        {
            if(lineCursors.ContainsKey(id))
            {
                lineCursors[id].EvtPosFinished -= this.OnLineCursorEvtPosFinished;
                plot.Annotations.Remove(lineCursors[id].LineAnnotation);
                lineCursors.Remove(id);
            }
        }

        protected LineCursor GetLineCursor(int id)
        {
            if(lineCursors.ContainsKey(id)) return lineCursors[id];
            else return null;
        }
        /// <summary>Returns position of line cursor.</summary>
        /// <param name="id">Cursor ID.</param>
        public double GetLineCursorPos(int id)
        {
            // Returns NaN for an unknown id instead of throwing.
            if(lineCursors.ContainsKey(id))
                return (lineCursors[id].X / xAxisUnitFactor);
            else
                return double.NaN;
        }

        /// <summary>Update line cursor to new position.</summary>
        /// <param name="id">Cursor ID</param>
        /// <param name="x">Cursor position in x axis units (user unit typically).</param>
        public void SetLineCursor(int id, double x)
        {
            if(lineCursors.ContainsKey(id))
            {
                // x is in source units and is stored in axis units. GetLineCursorPos divides by
                // the same factor.
                lineCursors[id].X = x * xAxisUnitFactor;
            }
        }
        #endregion

        /// <summary>Remove all defined traces from the plot.</summary>
        public virtual void RemoveAll()
        {
            // Annotations, traces and markers are removed independently. Markers of remaining
            // traces are also removed by RemoveTraces.
            RemoveChAnnotations();
            RemoveTraces();
            RemoveMarkers();
        }

        /// <summary>Returns true if a trace has been defined for this traceID.</summary>
        /// <param name="traceID">Trace ID</param>
        /// <returns></returns>
        protected bool HasTrace(int traceID)
        {
            return traces.ContainsKey(traceID);
        }

        /// <summary>Add new trace and create trace ID dynamically.</summary>
        /// <param name="label">Trace label.</param>
        /// <param name="color">Trace color</param>
        /// <returns>Returns the created trace id.</returns>
        protected int AddTrace(string label, Color color)
        {
            // Reuses the smallest free ID, so the ID of a removed trace can be given to a new one.
            int traceID = 0;
            while(HasTrace(traceID)) traceID++;
            AddTrace(traceID, label, color, false, true, false);
            return traceID;
        }

        /// <summary>Add a xy-trace. This requires the xy-trace class of IOComp.</summary>
        /// <param name="label"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        protected int AddTraceXY(string label, Color color)
        {
            int traceID = 0;
            while(HasTrace(traceID)) traceID++;
            AddTrace(traceID, label, color, false, true, false, true);
            return traceID;
        }

        /// <summary>Add trace with user defined ID.</summary>
        /// <remarks>This also initializes the marker attributes for the trace line.</remarks>
        /// <param name="traceID">user defined trace id.</param>
        /// <param name="label">trace label.</param>
        /// <param name="color">trace color.</param>
        /// <param name="withTraceMarker">show trace markers</param>
        /// <param name="lineVisible">trace visible or not</param>
        protected void AddTrace(int traceID, string label, Color color, bool withTraceMarker, bool lineVisible, bool createMarkerChannel, bool traceXY=false)
        {
            // An existing ID is ignored, which keeps traces, chLabels and markers free of
            // duplicate keys, where Dictionary.Add would throw.
            if(HasTrace(traceID)) return;
            //---
            PlotChannelBase newChannel;
            // PlotChannelTrace
            // Problem: wenn alle Trace Mouse inaktiv sind, kann auf die Sample-Datenpunkte und damit die Zeitstempel nicht zugegriffen werden!
            if(traceXY)
            {
                newChannel = new PlotChannelTraceXY();
                ((PlotChannelTraceXY)newChannel).Markers.Visible = false;
                ((PlotChannelTraceXY)newChannel).Trace.Visible = true;
            }
            else
            {
                newChannel = new PlotChannelTrace();
                ((PlotChannelTrace)newChannel).Trace.Visible = true;
                ((PlotChannelTrace)newChannel).Markers.Visible = false;
                ((PlotChannelTrace)newChannel).DrawCustomDataPointAttributes = false;
                ((PlotChannelTrace)newChannel).UserCanMoveDataPoints = false;
                if(withTraceMarker) ((PlotChannelTrace)newChannel).Markers.Visible = true;
                // DataPointClick
                ((PlotChannelTrace)newChannel).DataPointClick += this.OnDataPointClick;
            }

            newChannel.Name = label;
            // Every trace is bound to the left y axis registered in Initialize.
            newChannel.YAxisName = plot.YAxes[yAxisID].Name;
            newChannel.Color = color;
            newChannel.UserCanEdit = false;
            traces.Add(traceID, newChannel);
            plot.Channels.Add(newChannel);
            chLabels.Add(traceID, label);
            if(lineVisible) newChannel.Visible = true;
            else newChannel.Visible = false;
            // The marker channel is stored under the same trace ID. A later AddMarker with this ID
            // would throw in markers.Add.
            if(createMarkerChannel)
            {
                var markerChannel = new PlotChannelTrace();
                markerChannel.Name = "marker" + label;
                markerChannel.Color = newChannel.Color;
                markerChannel.Trace.Visible = false;
                markerChannel.Markers.Visible = true;
                //---
                markerChannel.Markers.Style = PlotMarkerStyle.Circle;
                //---
                markerChannel.DrawCustomDataPointAttributes = false;
                markerChannel.UserCanEdit = false;
                markerChannel.UserCanMoveDataPoints = false;
                markers.Add(traceID, markerChannel);
                plot.Channels.Add(markerChannel);
            }
        }

        /// <summary>Get trace object for defined trace id.</summary>
        /// <param name="traceID">Trace ID.</param>
        /// <returns>Plot trace channel.</returns>
        protected PlotChannelTrace GetTrace(int traceID)
        {
            PlotChannelTrace ch = null;
            if(HasTrace(traceID))
                ch = traces[traceID] as PlotChannelTrace;
            return ch;
        }

        protected PlotChannelTraceXY GetTraceXy(int traceID)
        {
            PlotChannelTraceXY ch = null;
            if(HasTrace(traceID))
                ch = traces[traceID] as PlotChannelTraceXY;
            return ch;
        }

        /// <summary>Remove trace with defined trace id.</summary>
        /// <remarks>If a marker channel is associated to the trace it will also be removed.</remarks>
        /// <param name="traceID">Trace ID.</param>
        protected virtual void RemoveTrace(int traceID)
        {
            if(!HasTrace(traceID))
            {
                // An unknown ID throws, unlike the cursor methods, which ignore unknown IDs.
                String txt = "PanelIOComp: no trace for " + traceID.ToString() + " defined.";
                throw new ArgumentException(txt);
            }
            //remove channels for trace itself and the marker
            plot.Channels.Remove(traces[traceID]);
            traces.Remove(traceID);
            chLabels.Remove(traceID);
            // A marker channel belonging to the trace is removed together with it.
            if(markers.ContainsKey(traceID)) RemoveMarker(traceID);
        }

        /// <summary>Remove all traces.</summary>
        protected virtual void RemoveTraces()
        {
            foreach(var ch in this.traces)
            {
                // Only markers is changed inside the loop. traces is cleared after the loop, so
                // the enumeration stays valid.
                int key = ch.Key;
                plot.Channels.Remove(traces[key]);
                if(markers.ContainsKey(key)) RemoveMarker(key);
            }
            traces.Clear();
            chLabels.Clear();
        }

        /// <summary>Add marker channel for the trace.</summary>
        /// <param name="traceID">Trace ID.</param>
        protected void AddMarker(int traceID)
        {
            //create a special  Trace Channel for the marker.
            PlotChannelTrace markerChannel = new PlotChannelTrace();
            markerChannel.Name = "markerCh" + traceID.ToString();
            markerChannel.Trace.Visible = false;
            markerChannel.Markers.Visible = true;
            //---
            markerChannel.Markers.Style = PlotMarkerStyle.Circle;
            //---
            markerChannel.DrawCustomDataPointAttributes = false;
            markerChannel.UserCanEdit = false;
            markerChannel.UserCanMoveDataPoints = false;
            markers.Add(traceID, markerChannel);
            plot.Channels.Add(markerChannel);
        }

        /// <summary>Remove marker channel from the plotting area.</summary>
        /// <param name="traceID"></param>
        protected void RemoveMarker(int traceID)
        {
            if(!markers.ContainsKey(traceID))
            {
                // An unknown ID throws. Callers check markers.ContainsKey first when a marker is
                // optional.
                String txt = "PanelIOComp: no marker for " + traceID.ToString() + " defined.";
                throw new ArgumentException(txt);
            }
            plot.Channels.Remove(markers[traceID]);
            markers.Remove(traceID);
        }

        /// <summary>Remove all marker channel from the plotting area.</summary>
        protected void RemoveMarkers()
        {
            foreach(var channel in markers)
                plot.Channels.Remove(channel.Value);
            markers.Clear();
        }

        /// <summary>Get marker object for defined trace id.</summary>
        /// <param name="traceID">Trace ID.</param>
        /// <returns>Plot marker channel.</returns>
        protected PlotChannelTrace GetMarker(int traceID)
        {
            PlotChannelTrace ch = null;
            if(markers.ContainsKey(traceID))
                ch = markers[traceID];
            return ch;
        }

        #region data point click events (PlotChannelTrace)
        private void OnDataPointClick(object sender, PlotChannelDataPointClickEventArgs e)
        {
            // Finds the trace ID by comparing channel references. It stays -1 if the clicked
            // channel is not in traces.
            int tref = -1;
            foreach(var trace in traces)
            {
                if(trace.Value == e.Channel)
                {
                    tref = trace.Key;
                    break;
                }
            }
            int dpref = e.Index;
            if(dpref != -1 && tref != -1)
            {
                // GetX is in axis units and is converted to source units, rounded to the nearest.
                // Example: 2.5 with factor 0.001 gives 2500.
                long ts = (long)Math.Round(traces[tref].GetX(dpref) / xAxisUnitFactor);
                if(EvtDataPointClick != null)
                {
                    EvtDataPointClick(this, new DataPointClickEventArgs(tref, dpref, ts));
                }
            }
        }
        #endregion

        public void RemoveChAnnotations()
        {
            foreach(var anno in annotationChannel)
                plot.Annotations.Remove(anno);
            annotationChannel.Clear();
        }

        protected void AddChAnnotation(double timeStamp, string label)
        {
            //annotation line
            PlotAnnotationLine annoLine = new PlotAnnotationLine();
            annoLine.XAxisName = plot.XAxes[this.xAxisID].Name;
            annoLine.Pen.Color = Color.Red;
            annoLine.Visible = true;
            annoLine.Enabled = false;
            annoLine.UnitTypeX = PlotUnitType.Axis;   // unit: user  (0 ... n-1)
            annoLine.UnitTypeY = PlotUnitType.Scale;  // Y: scale = 0.5 is in the middle
            // timeStamp is used as given in axis units, with no xAxisUnitFactor applied, unlike
            // the cursor methods.
            annoLine.Point1X = timeStamp;
            annoLine.Point2X = timeStamp;
            // Scale 0 to 1 draws the line over the full height of the data view.
            annoLine.Point1Y = 0.0;
            annoLine.Point2Y = 1.0;
            // Kept in annotationChannel so RemoveChAnnotations can remove exactly these
            // annotations.
            annotationChannel.Add(annoLine);
            plot.Annotations.Add(annoLine);
            //annotation text
            PlotAnnotationText annoTxt = new PlotAnnotationText();
            annoTxt.XAxisName = plot.XAxes[this.xAxisID].Name;
            annoTxt.Text = label;
            annoTxt.Font = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);
            annoTxt.FixedSize = true;
            annoTxt.ForeColor = Color.Red;
            annoTxt.Visible = true;
            annoTxt.Enabled = false;
            annoTxt.UnitTypeX = PlotUnitType.Axis;   // unit: user  (0 ... n-1)
            annoTxt.UnitTypeY = PlotUnitType.Scale;  // Y: scale = 0.5 is in the middle
            annoTxt.X = timeStamp;
            // Places the label near the top of the view, at 90 % of its height, next to the line.
            annoTxt.Y = 0.9;
            annotationChannel.Add(annoTxt);
            plot.Annotations.Add(annoTxt);
        }

        #region Packed Setter
        public void SetLabelVisible(bool visible)
        {
            plotLabel.Visible = visible;
        }

        public void SetLabelEnabled(bool enabled)
        {
            plotLabel.Enabled = enabled;
        }

        public void SetLabelTitle(string text)
        {
            plotLabel.Text = text;
        }
        #endregion

        #region y-axis context menue
        /// <summary>Make left y axis to show context menue on right mouse click on y axis.</summary>
        /// <param name="userCanEdit">menue is shown or not.</param>
        public void SetYAxisLeftUserCanEdit(bool userCanEdit)
        {
            yAxisLeft.UserCanEdit = userCanEdit;
        }
        #endregion

        #region panel and graph labels
        protected void SetLabel(Font font, Color color)
        {
            //colors
            plot.Labels[labelID].Visible = true;
            plot.Labels[labelID].Text = "";
            plot.Labels[labelID].ForeColor = color;
            //
            plot.Labels[labelID].Font = font;
            plot.Labels[labelID].MarginOuter = 0;
        }

        protected void SetLabelText(string txt)
        {
            plot.Labels[labelID].Text = txt;
        }
        #endregion


        #region sizing
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            //---
            SizePanel();
        }

        private void SizePanel()
        { // Resizing of the PlotControl to the display area
            this.SuspendLayout();
            //---
            plot.Left = rectDisplay.Left;
            plot.Top = rectDisplay.Top;
            // Leaves MARGIN_RIGHT pixels free on the right. Example: a display width of 700 gives
            // a plot width of 690.
            plot.Width = rectDisplay.Width - MARGIN_RIGHT;
            plot.Height = rectDisplay.Height;
            // The toolbar is docked at the bottom, so the plot gives up its height only while the
            // toolbar is shown.
            if(plotToolBar.Visible) plot.Height -= plotToolBar.Height;
            this.ResumeLayout();
        }
        #endregion

        #region extra scaling methods
        public Tuple<double, double> GetMinMaxXDataValue(out bool empty)
        {
            // Starts at the opposite extremes so the first channel with data replaces both values.
            // With no data it returns (MaxValue, MinValue) and empty stays true.
            double min = double.MaxValue;
            double max = double.MinValue;
            empty = true;
            foreach(var channel in traces)
            {
                if(channel.Value.Count == 0)
                    continue;
                empty = false;
                if(channel.Value.XMin < min)
                    min = channel.Value.XMin;
                if(channel.Value.XMax > max)
                    max = channel.Value.XMax;
            }
            return Tuple.Create(min, max);
        }

        public void ZoomToFitX()
        {
            bool empty;
            var minMax = GetMinMaxXDataValue(out empty);
            double xMin = minMax.Item1;
            double xMax = minMax.Item2;
            if(!empty)
            {
                // A single x value would give a zero span, so it is widened by 0.1 % of its
                // magnitude. Example: 1000 becomes 999..1001.
                if(xMin == xMax)
                {
                    xMin = xMin - 0.001 * Math.Abs(xMin);
                    xMax = xMax + 0.001 * Math.Abs(xMax);
                }
                // Pads both sides by 0.1 % of the span. Example: 0..100 gives xMin -0.1, then xMax
                // 100 + 0.001 * 100.1 = 100.1001, because the new xMin is already used.
                xMin = xMin - 0.001 * Math.Abs(xMax - xMin);
                xMax = xMax + 0.001 * Math.Abs(xMax - xMin);
                plot.XAxes[xAxisID].Min = xMin;
                plot.XAxes[xAxisID].Span = xMax - xMin;
            }
        }

        public void ZoomToFitY()
        {
            DoZoomToFitY(yAxisID);
        }

        protected void DoZoomToFitY(int yAxisIndex)
        {
            double yMin = double.MaxValue;
            double yMax = double.MinValue;
            bool empty = true;
            // Only the traces with data that are bound to this axis count.
            foreach(var channel in traces)
            {
                if(channel.Value.Count == 0 || channel.Value.YAxisName != plot.YAxes[yAxisIndex].Name)
                    continue;
                empty = false;
                if(channel.Value.YMin < yMin)
                    yMin = channel.Value.YMin;
                if(channel.Value.YMax > yMax)
                    yMax = channel.Value.YMax;
            }
            if(!empty)
            {
                // Same padding as ZoomToFitX but with 1 %. Example: a single value 50 becomes
                // 49.5..50.5.
                if(yMin == yMax)
                {
                    yMin = yMin - 0.01 * Math.Abs(yMin);
                    yMax = yMax + 0.01 * Math.Abs(yMax);
                }
                // Example: 0..100 gives yMin -1, then yMax 100 + 0.01 * 101 = 101.01.
                yMin = yMin - 0.01 * Math.Abs(yMax - yMin);
                yMax = yMax + 0.01 * Math.Abs(yMax - yMin);
                plot.YAxes[yAxisIndex].Min = yMin;
                plot.YAxes[yAxisIndex].Span = yMax - yMin;
            }
        }
        #endregion

        /// <summary>Force plot update. This avoids problems when the first data sample is updated
        /// in BegiUpdate-EndUpdate procedure.</summary>
        public void BeginUpdateGlobal()
        {
            // While set, PlotBeginUpdate and PlotEndUpdate do nothing, so per-call updates cannot
            // end the global batch early.
            plotUpdateGlobal = true;
            plot.BeginUpdate();
        }

        /// <summary>Enable plot update</summary>
        public void EndUpdateGlobal()
        {
            // Cleared before EndUpdate, so later PlotBeginUpdate calls work again.
            plotUpdateGlobal = false;
            plot.EndUpdate();
        }

        #region handle plot update in different threads

        protected void PlotBeginUpdate()
        {
            // Skipped while a global update is open, because the global BeginUpdate/EndUpdate pair
            // already covers this update.
            if(!plotUpdateGlobal)
                plot.BeginUpdate();
        }

        protected void PlotEndUpdate()
        {
            if(!plotUpdateGlobal)
                plot.EndUpdate();
        }
        #endregion
        #region IOC Plot
        private void yAxisLeft_BoundsChanged(object sender, BoundsEventArgs e)
        {
            if(sender is PlotYAxis)
            {
                if((lastYMin != yAxisLeft.Min) || (lastYMax != yAxisLeft.Max))
                {
                    lastYMin = yAxisLeft.Min;
                    lastYMax = yAxisLeft.Max;
                    if(EvtYAxisBoundsChanged != null)
                    {
                        EvtYAxisBoundsChanged(new BoundsChangedEventArgs(yAxisLeft.Min, yAxisLeft.Max));
                    }
                }
            }
        }

        private void xAxis_BoundsChanged(object sender, BoundsEventArgs e)
        {
            if(sender is PlotXAxis)
            {
                // test if X axis changed
                if((lastXMin != xAxis.Min) || (lastXMax != xAxis.Max))
                {
                    // Stored before raising the event, so a handler that changes the axis
                    // again is compared against the new range.
                    lastXMin = xAxis.Min;
                    lastXMax = xAxis.Max;
                    if(EvtXAxisBoundsChanged != null)
                    {
                        EvtXAxisBoundsChanged(new BoundsChangedEventArgs(xAxis.Min, xAxis.Max));
                    }
                }
            }
        }
        #endregion
    }
}
