/*
 * Hosts a single Iocomp plot with one x axis, a left y axis, a hidden legend and title, and a
 * toolbar docked at the bottom that starts hidden. Callers add channels one at a time and get back
 * a running number. That number is also the channel's name and is the key for feeding XY points
 * into it. A click on a point in any channel is passed on as EvtDataPointClick with the channel
 * name and point index. SizePanel places the plot inside rectDisplay by hand and reruns whenever
 * the panel resizes or the toolbar is shown or hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Iocomp.Instrumentation;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Classes;
using Iocomp.Types;
using Iocomp.Delegates;

namespace Robo2DataDisplay
{// Class definition

    public class PanelIOCXYOverlayTrace : PanelToolStrip
    {
        public class DataPointClickEventArgs : EventArgs
        {
            public string ChannelName { get; private set; }
            public int DataPointIndex { get; private set; }
            public long TimeStamp { get; private set; }
            public DataPointClickEventArgs(string channelName, int dataPointIndex)
            {
                this.ChannelName = channelName;
                this.DataPointIndex = dataPointIndex;
            }
        }
        public delegate void DataPointClickEventHandler(object sender, DataPointClickEventArgs e);
        /// <summary>
        /// Raised from OnDataPointClick, and only for clicks that hit a point.
        /// </summary>
        public event DataPointClickEventHandler EvtDataPointClick;

        // imagelist
        ImageList imageListIOToolbar;
        /// <summary>
        /// Setting this recomputes the layout, so the plot gives up or takes back the toolbar's
        /// height.
        /// </summary>
        public bool IocompToolStripVisible
        {
            get
            {
                return this.plotToolBar.Visible;
            }
            set
            {
                this.plotToolBar.Visible = value;
                this.SizePanel();
            }
        }

        #region Internal Variables
        /// <summary>
        /// Running counter that serves both as the ID returned by AddChannel and as the channel's
        /// Name; it only grows.
        /// </summary>
        private int ChannelCount;

        /// <summary>
        /// Protected so derived panels can reach the plot; it is created at field initialization,
        /// before Initialize binds the toolbar to it.
        /// </summary>
        protected Plot plot = new Plot();
        protected PlotToolBarStandard plotToolBar;

        private PlotToolBarButton ioToolBarDataCursor;
        private PlotToolBarButton ioToolBarSeparator1;
        private PlotToolBarButton ioToolBarEdit;
        private PlotToolBarButton ioToolBarSeparator2;
        private PlotToolBarButton ioToolBarSave;
        private PlotToolBarButton ioToolBarSeparator3;
        private PlotToolBarButton ioToolBarPrint;
        private PlotToolBarButton ioToolBarPreview;

        private PlotXAxis xAxis = new PlotXAxis();
        private PlotYAxis yAxisLeft = new PlotYAxis();
        private PlotDataView dataView = new PlotDataView();
        private PlotLabelBasic plotLabel = new PlotLabelBasic();
        private PlotLegendBase plotLegend = new PlotLegendBasic();

        #endregion

        #region Constructor

        public PanelIOCXYOverlayTrace()
        {

            Initialize();
            this.ChannelCount = 0;

        }
        #endregion

        private void Initialize()
        {
            // The toolbar starts hidden; IocompToolStripVisible shows it.
            this.plotToolBar = new Iocomp.Instrumentation.Plotting.PlotToolBarStandard();
            this.plotToolBar.Hide();

            this.ioToolBarDataCursor = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarSeparator1 = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarEdit = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarSeparator2 = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarSave = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarSeparator3 = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarPrint = new Iocomp.Classes.PlotToolBarButton();
            this.ioToolBarPreview = new Iocomp.Classes.PlotToolBarButton();
            this.imageListIOToolbar = new System.Windows.Forms.ImageList();
            // LoadingBegin and LoadingEnd bracket each batch of property changes, on the toolbar
            // here and on every button below.
            this.plotToolBar.LoadingBegin();
            this.plotToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            // Buttons are listed in display order, with separators between the cursor, edit, save
            // and print groups.
            this.plotToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.ioToolBarDataCursor,
            this.ioToolBarSeparator1,
            this.ioToolBarEdit,
            this.ioToolBarSeparator2,
            this.ioToolBarSave,
            this.ioToolBarSeparator3,
            this.ioToolBarPrint,
            this.ioToolBarPreview});
            this.plotToolBar.DropDownArrows = true;
            // Docking to the bottom stretches the toolbar across the panel width; its height is
            // what SizePanel takes off the plot.
            this.plotToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plotToolBar.ImageList = this.imageListIOToolbar;
            this.plotToolBar.Location = new System.Drawing.Point(0, 0);
            this.plotToolBar.Name = "plotToolBar";
            // Binding to this.plot makes the toolbar commands act on this panel's plot.
            this.plotToolBar.Plot = this.plot;
            this.plotToolBar.ShowToolTips = true;
            this.plotToolBar.Size = new System.Drawing.Size(707, 28);
            this.plotToolBar.TabIndex = 2;
            this.plotToolBar.LoadingEnd();
            // 
            // ioToolBarDataCursor
            // 
            this.ioToolBarDataCursor.LoadingBegin();
            this.ioToolBarDataCursor.Command = Iocomp.Types.PlotToolBarCommandStyle.DataCursor;
            // ImageIndex refers to the order of imageListIOToolbar.Images set up below; 8 is the
            // DataCursor bitmap.
            this.ioToolBarDataCursor.ImageIndex = 8;
            this.ioToolBarDataCursor.Name = "ioToolBarDataCursor";
            this.ioToolBarDataCursor.ToolTipText = "Data Cursor";
            this.ioToolBarDataCursor.LoadingEnd();
            // 
            // ioToolBarSeparator1
            // 
            this.ioToolBarSeparator1.LoadingBegin();
            // Separator buttons carry no command and are disabled, so they serve only as spacing.
            this.ioToolBarSeparator1.Command = Iocomp.Types.PlotToolBarCommandStyle.None;
            this.ioToolBarSeparator1.Enabled = false;
            this.ioToolBarSeparator1.Name = "ioToolBarSeparator1";
            this.ioToolBarSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ioToolBarSeparator1.LoadingEnd();
            // 
            // ioToolBarEdit
            // 
            this.ioToolBarEdit.LoadingBegin();
            this.ioToolBarEdit.Command = Iocomp.Types.PlotToolBarCommandStyle.EditOptions;
            // Position 9 in the image list is the PageSetup bitmap.
            this.ioToolBarEdit.ImageIndex = 9;
            this.ioToolBarEdit.Name = "ioToolBarEdit";
            this.ioToolBarEdit.ToolTipText = "Edit";
            this.ioToolBarEdit.LoadingEnd();
            // 
            // ioToolBarSeparator2
            // 
            this.ioToolBarSeparator2.LoadingBegin();
            this.ioToolBarSeparator2.Command = Iocomp.Types.PlotToolBarCommandStyle.None;
            this.ioToolBarSeparator2.Enabled = false;
            this.ioToolBarSeparator2.Name = "ioToolBarSeparator2";
            this.ioToolBarSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ioToolBarSeparator2.LoadingEnd();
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
            // ioToolBarSeparator3
            // 
            this.ioToolBarSeparator3.LoadingBegin();
            this.ioToolBarSeparator3.Command = Iocomp.Types.PlotToolBarCommandStyle.None;
            this.ioToolBarSeparator3.Enabled = false;
            this.ioToolBarSeparator3.Name = "ioToolBarSeparator3";
            this.ioToolBarSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ioToolBarSeparator3.LoadingEnd();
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
            // Bitmaps are added in a fixed order and every button's ImageIndex depends on it: 0
            // Play through 7 ZoomBox, then 8 DataCursor, 9 PageSetup, 10 CopyToClipboard, 11 Save,
            // 12 Print and 13 PrintPreview. Inserting or reordering an entry shifts every later
            // index.
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolbarPlay));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolbarPause));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolbarAxesScroll));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarAxesZoom));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarZoomOut));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarZoomIn));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarSelect));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarZoomBox));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarDataCursor));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarPageSetup));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarCopyToClipboard));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarSave));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarPrint));
            this.imageListIOToolbar.Images.Add(new System.Drawing.Bitmap(Properties.Resources.IOToolBarPrintPreview));


            // The toolbar is added to Controls before the plot.
            this.Controls.Add(plotToolBar);


            #region plot
            // No docking here: SizePanel sets the plot's bounds by hand inside rectDisplay.
            this.plot.Dock = System.Windows.Forms.DockStyle.None;
            this.plot.Border.Style = Iocomp.Types.BorderStyleControl.None;

            // The x axis range cannot be moved below 0.
            xAxis.ScaleRange.LimitMinLowerEnabled = true;
            xAxis.ScaleRange.LimitMinLowerValue = 0;
            // The plot gets one data view, one x axis and one y axis docked on the left, and every
            // channel added later draws against these.
            plot.DataViews.Add(dataView);
            plot.XAxes.Add(xAxis);
            yAxisLeft.DockSide = Iocomp.Types.AlignmentQuadSide.Left;
            plot.YAxes.Add(yAxisLeft);
            plot.Legends.Add(plotLegend);
            plot.Labels.Add(plotLabel);
            plot.TabIndex = 0;
            plot.Border.Style = Iocomp.Types.BorderStyleControl.None;
            this.plot.UpdateFrameRate = 3;

            // legend
            this.plotLegend.ForeColor = Color.Black;
            // The legend and the title label are created but hidden.
            this.plotLegend.Visible = false;

            // Label
            plotLabel.DockOrder = 0;
            this.plotLabel.Text = "";
            this.plotLabel.Visible = false;
            this.plotLabel.MarginOuter = 0;
            plotLabel.DockMargin = 0;
            this.plotLabel.UserCanEdit = false;
            this.plotLabel.DockStyle = Iocomp.Types.PlotDockStyleAll.Top;
            this.plotLabel.Name = "LabelTitle";

            // data view
            this.dataView.Visible = true;
            this.dataView.Enabled = true;
            // Users can edit the data view and open its context menu, but dragging axes with the
            // mouse is turned off through AxesControlMouseStyle None.
            this.dataView.UserCanEdit = true;
            this.dataView.CanFocus = false;
            this.dataView.ContextMenuEnabled = true;
            this.dataView.CursorSelectMode = Cursors.Arrow;
            this.dataView.AxesControlMouseStyle = PlotDataViewAxesControlStyle.None;
            this.dataView.FillInside.Brush.Visible = true;

            this.Controls.Add(plot);

            #endregion plot
        }

        /// <summary>
        /// IDs start at 1: the first call returns 1 and names its channel "1". Every channel gets a
        /// visible trace with no markers and points that users cannot move, and it forwards point
        /// clicks to OnDataPointClick.
        /// </summary>
        public int AddChannel()
        {
            ChannelCount++;
            PlotChannelTrace chan = new PlotChannelTrace();
            chan.Trace.Visible = true;
            chan.Markers.Visible = false;
            chan.DrawCustomDataPointAttributes = false;
            chan.UserCanMoveDataPoints = false;

            chan.Name = this.ChannelCount.ToString();
            chan.DataPointClick += OnDataPointClick;
            this.plot.Channels.Add(chan);
            
            return ChannelCount;
        }

        /// <summary>
        /// channelID is turned into the channel name, so it must be a value returned by AddChannel
        /// for a channel still on the plot. Points are appended in list order using their integer X
        /// and Y.
        /// </summary>
        public void AddXYDataToChannel(int channelID, List<Point> data)
        {
            foreach (Point dp in data)
            {
                // The channel is looked up by name again for every point.
                this.plot.Channels[channelID.ToString()].AddXY(dp.X, dp.Y);
            }
        }

        /// <summary>
        /// An e.Index of -1 means the click hit no point. Such clicks are dropped, as are clicks
        /// when nothing subscribes to EvtDataPointClick.
        /// </summary>
        private void OnDataPointClick(object sender, PlotChannelDataPointClickEventArgs e)
        {
            int idx = e.Index;
            if (idx != -1 && this.EvtDataPointClick != null)
            {
                this.EvtDataPointClick(this, new DataPointClickEventArgs(e.Channel.Name, e.Index));
            }
        }

        /// <summary>
        /// ChannelCount is not reset, so after two channels and a clear, the next AddChannel
        /// returns 3 and names that channel "3".
        /// </summary>
        public void RemoveChannels()
        {
            this.plot.Channels.Clear();
        }

        /// <summary>
        /// The plot layout is recomputed after the base class has handled the resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SizePanel();
        }

        /// <summary>
        /// Gap in pixels kept free to the right of the plot.
        /// </summary>
        private const int MARGIN_RIGHT = 10;
        /// <summary>
        /// Fits the plot inside rectDisplay, less MARGIN_RIGHT on the right and, when the toolbar
        /// is shown, less its height at the bottom. Example: a 500 by 300 rectDisplay with the 28
        /// pixel toolbar visible gives a plot of 490 by 272.
        /// </summary>
        private void SizePanel()
        {
            // Layout is suspended so the four bound changes take effect together.
            this.SuspendLayout();
            this.plot.Left = rectDisplay.Left;
            this.plot.Top = rectDisplay.Top;
            this.plot.Width = rectDisplay.Width - MARGIN_RIGHT;
            this.plot.Height = rectDisplay.Height;

            if (this.plotToolBar.Visible)
            {
                plot.Height -= this.plotToolBar.Height;
            }

            this.ResumeLayout();
        }

    }// End class definition
}// End namespace
