/*
 * Hosts a recording-mode plot panel: it adds a bottom toolbar for X-axis tracking, zoom box and
 * undo, Y min/max tracking and Y bound entry, and it streams sample segments into per-channel
 * traces. Ranges stored on propGUI are in display units and are multiplied by the X or Y unit
 * factor before they reach the plot axes. AddRawDataSegment keeps running Y extremes; when Y
 * tracking is on, it moves the toolbar numeric controls, whose ValueChanged handlers then rewrite
 * the Y axis. Axis and trace updates run under the shared setting lock and are bracketed by
 * PlotBeginUpdate/PlotEndUpdate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;
using Robo2DataDisplay.Properties;
using System.ComponentModel;

namespace Robo2DataDisplay
{
    /// <summary>
    /// Recording-mode panel that turns configured ranges and incoming integer samples into plot
    /// axes and traces, with toolbar controls to zoom, undo and auto-fit the Y bounds.
    /// </summary>
    public class PanelIOCModeRecording : PanelIOCMode
    {
        #region public properties
        /// <summary>
        /// Stored in display units; the setter also writes the scaled value to the X axis, e.g. 5
        /// with an X unit factor of 1000 puts 5000 on the axis.
        /// </summary>
        public long XMin
        {
            get { return propGUI.PlotAxisXMin; }
            set
            {
                propGUI.PlotAxisXMin = value;
                plot.XAxes[xAxisID].Min = propGUI.PlotAxisXMin * propGUI.PlotAxisXUnitFactor;
            }
        }
        public long XSpan
        {
            get { return propGUI.PlotAxisXSpan; }
            set
            {
                propGUI.PlotAxisXSpan = value;
                plot.XAxes[xAxisID].Span = propGUI.PlotAxisXSpan * propGUI.PlotAxisXUnitFactor;
            }
        }
        /// <summary>
        /// The assigned string is never read: any assignment reapplies the stored X min and span to
        /// the axis under the lock and refreshes the cached X unit factor.
        /// </summary>
        public string XRange
        {
            set
            {
                lock (setting)
                {
                    plot.XAxes[xAxisID].Min = propGUI.PlotAxisXMin * propGUI.PlotAxisXUnitFactor;
                    plot.XAxes[xAxisID].Span = propGUI.PlotAxisXSpan * propGUI.PlotAxisXUnitFactor;
                    xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
                }
            }
        }
        /// <summary>
        /// Y bound in display units, mirrored onto the Y axis after scaling; the nud ValueChanged
        /// handlers set it.
        /// </summary>
        public double YMin
        {
            get { return propGUI.PlotAxisYMin; }
            set
            {
                propGUI.PlotAxisYMin = value;
                plot.YAxes[yAxisID].Min = propGUI.PlotAxisYMin * propGUI.PlotAxisYUnitFactor;
            }
        }
        public double YSpan
        {
            get { return propGUI.PlotAxisYSpan; }
            set
            {
                propGUI.PlotAxisYSpan = value;
                plot.YAxes[yAxisID].Span = propGUI.PlotAxisYSpan * propGUI.PlotAxisYUnitFactor;
            }
        }
        /// <summary>
        /// Shows or hides channel 0 only; other channels keep their own visibility.
        /// </summary>
        public bool TraceVisible
        {
            get { return plot.Channels[0].Visible; }
            set { plot.Channels[0].Visible = value; }
        }
        public int ToolBarNudYMaxMinimum
        {
            get
            {
                return (int)nudYMax.NumericUpDownWithEnter.Minimum;
            }
            set
            {
                nudYMax.NumericUpDownWithEnter.Minimum = value;
            }
        }
        public int ToolBarNudYMaxMaximum
        {
            get
            {
                return (int)nudYMax.NumericUpDownWithEnter.Maximum;
            }
            set
            {
                nudYMax.NumericUpDownWithEnter.Maximum = value;
            }
        }

        /// <summary>
        /// The setter takes a value in plot units and divides it by the Y unit factor, because
        /// SetMin multiplies it back and snaps it down to the increment. The ValueChanged handler
        /// is detached meanwhile, so moving the control does not write the axis again.
        /// </summary>
        private int ToolBarNudYMinValue
        {
            get
            {
                return (int)nudYMin.NumericUpDownWithEnter.Value;
            }
            set
            {
                nudYMin.NumericUpDownWithEnter.ValueChanged -= OnNudYMinValueChanged;
                SetMin(value / yAxisUnitFactor, false);
                nudYMin.NumericUpDownWithEnter.ValueChanged += OnNudYMinValueChanged;
            }
        }
        /// <summary>
        /// Keeps min below max by at least one increment: with max 40 and an entered min of 50, min
        /// becomes 30. It then lifts the result to the control's Minimum.
        /// </summary>
        private void OnNudYMinValidating(object sender, CancelEventArgs e)
        {
            if (nudYMin.NumericUpDownWithEnter.Value >= nudYMax.NumericUpDownWithEnter.Value)
            {
                nudYMin.NumericUpDownWithEnter.Value = nudYMax.NumericUpDownWithEnter.Value - nudYMinMaxIncrement;
            }
            if (nudYMin.NumericUpDownWithEnter.Value < nudYMin.NumericUpDownWithEnter.Minimum)
            {
                nudYMin.NumericUpDownWithEnter.Value = nudYMin.NumericUpDownWithEnter.Minimum;
            }
        }
        /// <summary>
        /// Mirror of the min check: with min 100 and an entered max of 90, max becomes 110. It then
        /// caps the result at the control's Maximum.
        /// </summary>
        private void OnNudYMaxValidating(object sender, CancelEventArgs e)
        {
            if (nudYMax.NumericUpDownWithEnter.Value <= nudYMin.NumericUpDownWithEnter.Value)
            {
                nudYMax.NumericUpDownWithEnter.Value = nudYMin.NumericUpDownWithEnter.Value + nudYMinMaxIncrement;
            }
            if (nudYMax.NumericUpDownWithEnter.Value > nudYMax.NumericUpDownWithEnter.Maximum)
            {
                nudYMax.NumericUpDownWithEnter.Value = nudYMax.NumericUpDownWithEnter.Maximum;
            }
        }

        /// <summary>
        /// Same as the min setter: plot units in, handler detached so the axis is not rewritten by
        /// the control change.
        /// </summary>
        private int ToolBarNudYMaxValue
        {
            get
            {
                return (int)nudYMax.NumericUpDownWithEnter.Value;
            }
            set
            {
                nudYMax.NumericUpDownWithEnter.ValueChanged -= OnNudYMaxValueChanged;
                SetMax(value / yAxisUnitFactor, false);
                nudYMax.NumericUpDownWithEnter.ValueChanged += OnNudYMaxValueChanged;
            }
        }
        #endregion
        #region private members
        /// <summary>
        /// Timestamp of the next sample to plot; it advances by one tick per sample within a
        /// segment.
        /// </summary>
        private long currTime;
        /// <summary>
        /// Lowest sample seen since the last RemoveChannels. MaxValue means no sample yet, so the
        /// first sample always replaces it.
        /// </summary>
        private double yMin = double.MaxValue;
        /// <summary>
        /// double.MinValue is the most negative double, so any sample exceeds it; it marks that no
        /// sample has been seen.
        /// </summary>
        private double yMax = double.MinValue;
        /// <summary>
        /// Mirror the Y track buttons; AddRawDataSegment reads them to decide whether to move the
        /// bounds.
        /// </summary>
        private bool enableMin = false;
        private bool enableMax = false;
        /// <summary>
        /// Set per segment when a sample extends the extreme, so the bounds move only when they
        /// need to.
        /// </summary>
        private bool minChanged = false;
        private bool maxChanged = false;
        /// <summary>
        /// Step of both Y controls and the smallest gap the Validating handlers keep between min
        /// and max.
        /// </summary>
        private decimal nudYMinMaxIncrement = 10;
        #endregion
        #region toolbar
        private ToolStripButton buttonTrackingStartStop;
        private ToolStripButton buttonZoomBox;
        private ToolStripButton buttonZoomUndo;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton buttonTrackYMin;
        private ToolStripButton buttonTrackYMax;
        private ToolStripNumericUpDown nudYMin;
        private ToolStripNumericUpDown nudYMax;
        private ToolStripLabel unitLabel;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton buttonEditPlot;
        private ToolStripButton buttonZoomToFitXAxis;
        /// <summary>
        /// Axis view saved each time the zoom box is switched on; undo restores it.
        /// </summary>
        private double zoomBoxUndoXMin;
        private double zoomBoxUndoXSpan;
        private double zoomBoxUndoYMin;
        private double zoomBoxUndoYSpan;
        /// <summary>
        /// Stays false until the zoom box has been switched on once.
        /// </summary>
        private bool zoomBoxUndoSaved;
        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        private decimal nudYMaxUndo;
        #endregion
        #region constructor
        /// <summary>
        /// Builds the toolbar, then syncs the Y controls to the configured range without surplus.
        /// The ValueChanged handlers are already attached, so these calls also write the Y axis.
        /// The bounds event is subscribed last.
        /// </summary>
        public PanelIOCModeRecording(PropertyGUIMode propGUI)
            : base(propGUI)
        {
            Initialize();
            SetMin(propGUI.PlotAxisYMin, false);
            SetMax(propGUI.PlotAxisYMin + propGUI.PlotAxisYSpan, false);
            EvtYAxisBoundsChanged += PanelIOCModeRecording_EvtYAxisBoundsChanged;
        }

        /// <summary>
        /// Min and max are truncated to int before the setters divide them by the Y unit factor.
        /// </summary>
        void PanelIOCModeRecording_EvtYAxisBoundsChanged(BoundsChangedEventArgs obj)
        {
            ToolBarNudYMinValue = (int)obj.Min;
            ToolBarNudYMaxValue = (int)obj.Max;
        }

        /// <summary>
        /// Items are added to a single bottom strip in display order. After that the plot axes are
        /// set up and UpdateUI applies colours, titles and ranges from propGUI.
        /// </summary>
        private void Initialize()
        {
            // The returned index selects this strip in every AddToolStripItem call below.
            int mainToolStripIndex = AddToolStrip(DockStyle.Bottom, false);

            //Track Start Stop button
            buttonTrackingStartStop = new ToolStripButton();
            buttonTrackingStartStop.ToolTipText = "Start/Stop X Axis tracking";
            buttonTrackingStartStop.Image = Resources.IOToolbarPlay;
            buttonTrackingStartStop.Click += this.OnButtonTrackingStartStopClick;
            AddToolStripItem(mainToolStripIndex, buttonTrackingStartStop);

            //Zoom in button
            buttonZoomBox = new ToolStripButton();
            buttonZoomBox.ToolTipText = "Zoom Box";
            buttonZoomBox.Image = Resources.IOToolBarZoomBox;
            buttonZoomBox.Click += this.OnButtonZoomBoxClick;
            AddToolStripItem(mainToolStripIndex, buttonZoomBox);

            //Zoom out button
            buttonZoomUndo = new ToolStripButton();
            buttonZoomUndo.ToolTipText = "Undo Zoom";
            buttonZoomUndo.Image = Resources.ToolbarResetAxis;
            buttonZoomUndo.Click += this.OnButtonZoomUndoClick;
            AddToolStripItem(mainToolStripIndex, buttonZoomUndo);

            toolStripSeparator1 =new ToolStripSeparator();
            AddToolStripItem(mainToolStripIndex, toolStripSeparator1);

            //Track Y Min
            buttonTrackYMin = new ToolStripButton();
            buttonTrackYMin.ToolTipText = "Track Minimum";
            buttonTrackYMin.Image = Resources.ToolbarTrackMin;
            buttonTrackYMin.Click += this.OnButtonTrackYMinClick;
            AddToolStripItem(mainToolStripIndex, buttonTrackYMin);

            //Track Y Max
            buttonTrackYMax = new ToolStripButton();
            buttonTrackYMax.ToolTipText = "Track Maximum";
            buttonTrackYMax.Image = Resources.ToolbarTrackMax;
            buttonTrackYMax.Click += this.OnButtonTrackYMaxClick;
            AddToolStripItem(mainToolStripIndex, buttonTrackYMax);

            //Min Y axis numeric up down
            nudYMin = new ToolStripNumericUpDown();
            nudYMin.NumericUpDownWithEnter.ReadOnly = false;
            nudYMin.AutoSize = false;
            nudYMin.Size = new System.Drawing.Size(50, 18);
            nudYMin.ToolTipText = "Minimum Y Axis";
            nudYMin.NumericUpDownWithEnter.BorderStyle = BorderStyle.None;
            // Both Y controls span ±100,000,000, which bounds what SetMin and SetMax can show
            // before they fall back to a limit.
            nudYMin.NumericUpDownWithEnter.Maximum = 100000000;
            nudYMin.NumericUpDownWithEnter.Minimum = -100000000;
            nudYMin.NumericUpDownWithEnter.Value = -1000;
            nudYMin.NumericUpDownWithEnter.Increment = nudYMinMaxIncrement;
            nudYMin.NumericUpDownWithEnter.ValueChanged += OnNudYMinValueChanged;
            nudYMin.NumericUpDownWithEnter.Validating += OnNudYMinValidating;
            AddToolStripItem(mainToolStripIndex, nudYMin);

            //Max Y axis numeric up down
            nudYMax = new ToolStripNumericUpDown();
            nudYMax.NumericUpDownWithEnter.ReadOnly = false;
            nudYMax.AutoSize = false;
            nudYMax.Size = new System.Drawing.Size(50, 18);
            nudYMax.ToolTipText = "Maximum Y Axis";
            nudYMax.NumericUpDownWithEnter.BorderStyle = BorderStyle.None;
            nudYMax.NumericUpDownWithEnter.Maximum = 100000000;
            nudYMax.NumericUpDownWithEnter.Minimum = -100000000;
            nudYMax.NumericUpDownWithEnter.Value = 0;
            nudYMax.NumericUpDownWithEnter.Increment = nudYMinMaxIncrement;
            nudYMax.NumericUpDownWithEnter.ValueChanged += OnNudYMaxValueChanged;
            nudYMax.NumericUpDownWithEnter.Validating += OnNudYMaxValidating;
            AddToolStripItem(mainToolStripIndex, nudYMax);

            // Unit Label
            unitLabel = new ToolStripLabel();
            // The unit text is fixed here and not updated from the Y unit factor.
            unitLabel.Text = "nA";
            AddToolStripItem(mainToolStripIndex, unitLabel);

            toolStripSeparator2 = new ToolStripSeparator();
            AddToolStripItem(mainToolStripIndex, toolStripSeparator2);

            //Show/Hide Edit Plot
            buttonEditPlot = new ToolStripButton();
            buttonEditPlot.ToolTipText = "Plot Toolbar";
            buttonEditPlot.Image = Resources.ToolbarShowHide;
            buttonEditPlot.Click += this.OnButtonEditPlot;
            AddToolStripItem(mainToolStripIndex, buttonEditPlot);

            // X axis
            buttonZoomToFitXAxis = new ToolStripButton();
            buttonZoomToFitXAxis.ToolTipText = "Zoom to Fit X Axis";
            buttonZoomToFitXAxis.Image = Resources.IOToolBarXAxisZoom;
            buttonZoomToFitXAxis.Click += buttonZoomToFitXAxis_Click;
            AddToolStripItem(mainToolStripIndex, buttonZoomToFitXAxis);

            this.BackColor = propGUI.ViewBackColor;

            xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
            yAxisUnitFactor = propGUI.PlotAxisYUnitFactor;

            plot.BackColor = this.BackColor;

            // Caps plot repaints at the set rate while samples stream in.
            plot.UpdateFrameRate = 3;

            plot.XAxes[xAxisID].Visible = true;
            // Only the Y axis can be edited in the plot; X is changed by tracking, zoom and the
            // toolbar.
            plot.XAxes[xAxisID].UserCanEdit = false;
            ((TextFormatDouble)plot.XAxes[xAxisID].ScaleDisplay.TextFormatting).PrecisionStyle = PrecisionStyle.PrecisionPlusDigits;
            plot.XAxes[xAxisID].Title.Visible = true;
            plot.XAxes[xAxisID].Tracking.Enabled = false;
            // Tracking starts off; the Start/Stop button turns it on through EnableXAxisTracking.
            plot.XAxes[xAxisID].Tracking.Style = PlotTrackingStyle.Page;
            plot.XAxes[xAxisID].Title.MarginOuter = 0;

            plot.YAxes[yAxisID].Visible = true;
            plot.YAxes[yAxisID].UserCanEdit = true;
            ((TextFormatDouble)plot.YAxes[yAxisID].ScaleDisplay.TextFormatting).PrecisionStyle = PrecisionStyle.PrecisionPlusDigits;
            plot.YAxes[yAxisID].Title.Visible = true;
            plot.YAxes[yAxisID].Tracking.Enabled = false;
            plot.YAxes[yAxisID].Title.MarginOuter = 0;
            plot.YAxes[yAxisID].Title.MarginSpacing = 0;

            UpdateUI();
        }

        void buttonZoomToFitXAxis_Click(object sender, EventArgs e)
        {
            ZoomToFitX();
        }
        #endregion
        #region private method
        /// <summary>
        /// Moves the min control to a lower bound given in display units. With surplus, the bound
        /// drops by 10% of the distance up to the current max: with max 1000, min 0 and factor 1,
        /// min2 is -100. The result is floored to the increment.
        /// </summary>
        private void SetMin(double min, bool withSurplus)
        {
            double surplus = 0;
            if (withSurplus)
            {
                surplus = 0.1 * ((double)nudYMax.NumericUpDownWithEnter.Value / yAxisUnitFactor - min);
            }
            // Math.Abs makes sure the surplus only widens downward, even when min is above the
            // current max and the surplus is negative.
            double min2 = min - Math.Abs(surplus);
            int increment = (int)nudYMin.NumericUpDownWithEnter.Increment;
            try
            {
                // Rounds down onto a multiple of the increment, e.g. min2 = -1234 nA with
                // increment 10 gives -124 * 10 = -1240.
                nudYMin.NumericUpDownWithEnter.Value = (decimal)(int)Math.Floor(min2 * yAxisUnitFactor / increment) * increment;
            }
            catch (ArgumentOutOfRangeException)
            {
                nudYMin.NumericUpDownWithEnter.Value = nudYMin.NumericUpDownWithEnter.Minimum;
            }
        }
        /// <summary>
        /// Upper counterpart of SetMin. With min 0, max 1000 and surplus on, max2 is 1100 before it
        /// is rounded up to the increment.
        /// </summary>
        private void SetMax(double max, bool withSurplus)
        {
            double surplus = 0;
            if (withSurplus)
            {
                surplus = 0.1 * (max - (double)nudYMin.NumericUpDownWithEnter.Value / yAxisUnitFactor);
            }
            double max2 = max + Math.Abs(surplus);
            int increment = (int)nudYMax.NumericUpDownWithEnter.Increment;
            try
            {
                // Rounds up onto a multiple of the increment, e.g. 1237 with increment 10 gives
                // 1240.
                nudYMax.NumericUpDownWithEnter.Value = (decimal)(int)Math.Ceiling(max2 * yAxisUnitFactor / increment) * increment;
            }
            catch (ArgumentOutOfRangeException)
            {
                nudYMax.NumericUpDownWithEnter.Value = nudYMax.NumericUpDownWithEnter.Maximum;
            }
        }
        private void OnButtonTrackingStartStopClick(object sender, EventArgs e)
        {
            EnableXAxisTracking(!buttonTrackingStartStop.Checked);
        }
        /// <summary>
        /// The button's Checked state is the only record of X tracking; IsXAxisTrackingEnabled
        /// reads it back.
        /// </summary>
        public void EnableXAxisTracking(bool enable)
        {
            buttonTrackingStartStop.Checked = enable;
            plot.XAxes[xAxisID].Tracking.Enabled = enable;
        }
        public bool IsXAxisTrackingEnabled()
        {
            return buttonTrackingStartStop.Checked;
        }
        /// <summary>
        /// Returns the plot to select mode only if the zoom box is active, and saves no undo view.
        /// </summary>
        public void ResetZoomBox()
        {
            if (buttonZoomBox.Checked)
            {
                buttonZoomBox.Checked = false;
                plot.ToolBarAdapter.DoButtonClickSelect();
            }
        }
        /// <summary>
        /// Switching the zoom box on first saves the current X and Y view for undo, overwriting any
        /// earlier save. Either toggle then stops X tracking.
        /// </summary>
        private void OnButtonZoomBoxClick(object sender, EventArgs e)
        {
            if (!buttonZoomBox.Checked)
            {
                buttonZoomBox.Checked = true;
                zoomBoxUndoXMin = plot.XAxes[xAxisID].Min;
                zoomBoxUndoXSpan = plot.XAxes[xAxisID].Span;
                zoomBoxUndoYMin = plot.YAxes[yAxisID].Min;
                zoomBoxUndoYSpan = plot.YAxes[yAxisID].Span;
                zoomBoxUndoSaved = true;
                plot.ToolBarAdapter.DoButtonClickZoomBox();
            }
            else
            {
                buttonZoomBox.Checked = false;
                plot.ToolBarAdapter.DoButtonClickSelect();
            }
            //Disable start/stop tracking if enabled
            if (buttonTrackingStartStop.Checked)
            {
                EnableXAxisTracking(false);
            }
        }
        /// <summary>
        /// Restores the view saved at the last zoom-box activation; the save is kept, so repeated
        /// undos return to the same view.
        /// </summary>
        private void OnButtonZoomUndoClick(object sender, EventArgs e)
        {
            // Before the zoom box was first switched on there is no view to return to.
            if (!zoomBoxUndoSaved)
                return;
            plot.XAxes[xAxisID].Min = zoomBoxUndoXMin;
            plot.XAxes[xAxisID].Span = zoomBoxUndoXSpan;
            plot.YAxes[yAxisID].Min = zoomBoxUndoYMin;
            plot.YAxes[yAxisID].Span = zoomBoxUndoYSpan;
        }
        private void OnButtonTrackYMinClick(object sender, EventArgs e)
        {
            EnableTrackYMin(!buttonTrackYMin.Checked);
        }
        /// <summary>
        /// While tracking, the min control is disabled so manual entry cannot compete. If any
        /// sample has been seen, the bound is applied at once with the 10% surplus; later updates
        /// from AddRawDataSegment add no surplus.
        /// </summary>
        public void EnableTrackYMin(bool trackingOn)
        {
            buttonTrackYMin.Checked = trackingOn;
            if (trackingOn)
            {
               //Disable inputControl
                nudYMin.Enabled = false;
                enableMin = true;
                if (yMin != double.MaxValue)
                {
                    SetMin(yMin, true);
                }
            }
            else
            {
                //Enable inputControl
                nudYMin.Enabled = true;
                enableMin = false;
            }
        }
        public bool IsTrackYMinEnabled()
        {
            return buttonTrackYMin.Checked;
        }
        private void OnButtonTrackYMaxClick(object sender, EventArgs e)
        {
            EnableTrackYMax(!buttonTrackYMax.Checked);
        }
        /// <summary>
        /// Same as EnableTrackYMin for the upper bound, using the MinValue sentinel to detect that
        /// samples exist.
        /// </summary>
        public void EnableTrackYMax(bool trackingOn)
        {
            buttonTrackYMax.Checked = trackingOn;
            if (trackingOn)
            {
                //Disable inputControl
                nudYMax.Enabled = false;
                enableMax = true;

                if (yMax != double.MinValue)
                {
                    SetMax(yMax, true);
                }
            }
            else
            {
                //Enable inputControl
                nudYMax.Enabled = true;
                enableMax = false;
            }
        }
        public bool IsTrackYMaxEnabled()
        {
            return buttonTrackYMax.Checked;
        }
        /// <summary>
        /// Keeps the axis top fixed while the bottom moves. With axis min 0, span 100 and factor 1,
        /// a new min of -20 gives a shift of 20 and a span of 120, so the top stays at 100. A span
        /// below 1 is raised to 1, which then moves the top. It also records lastYMin and lastYMax
        /// in plot units.
        /// </summary>
        private void OnNudYMinValueChanged(object sender, EventArgs e)
        {
            double yMinShift = plot.YAxes[yAxisID].Min / yAxisUnitFactor - (double)((NumericUpDown)sender).Value / yAxisUnitFactor;
            double ySpan = plot.YAxes[yAxisID].Span / yAxisUnitFactor + yMinShift;
            if (ySpan < 1)
            {
                ySpan = 1;
            }
            YMin = (double)((NumericUpDown)sender).Value / yAxisUnitFactor;
            YSpan = ySpan;
            lastYMin = YMin * yAxisUnitFactor;
            lastYMax = (YMin + YSpan) * yAxisUnitFactor;
        }
        /// <summary>
        /// Keeps the bottom at the min control's value while the top moves. With min 0, span 100
        /// and a new max of 80, the shift is 20 and the span 80. A span below 1 is clamped.
        /// </summary>
        private void OnNudYMaxValueChanged(object sender, EventArgs e)
        {
            double oldMax = plot.YAxes[yAxisID].Min / yAxisUnitFactor + plot.YAxes[yAxisID].Span / yAxisUnitFactor;
            double yMaxShift = oldMax - (double)((NumericUpDownWithEnter)sender).Value / yAxisUnitFactor;
            double ySpan = plot.YAxes[yAxisID].Span / yAxisUnitFactor - yMaxShift;

            if (ySpan < 1)
            {
                ySpan = 1;
            }

            YMin = (double)nudYMin.NumericUpDownWithEnter.Value / yAxisUnitFactor;
            // oldMax is reused here to hold the new max, so lastYMax gets the entered value.
            oldMax = (double)((NumericUpDownWithEnter)sender).Value / yAxisUnitFactor;
            YSpan = ySpan;
            lastYMin = YMin * yAxisUnitFactor;
            lastYMax = oldMax * yAxisUnitFactor;
        }
        /// <summary>
        /// Toggles the button's check state and the plot's own toolbar together, so the two never
        /// disagree.
        /// </summary>
        private void OnButtonEditPlot(object sender, EventArgs e)
        {
            if (buttonEditPlot.CheckState == CheckState.Unchecked)
            {
                buttonEditPlot.CheckState = CheckState.Checked;
                IocompToolStripVisible = true;
            }
            else
            {
                buttonEditPlot.CheckState = CheckState.Unchecked;
                IocompToolStripVisible = false;
            }
        }
        #endregion
        #region public method
        /// <summary>
        /// Reapplies the configured X and Y ranges inside one plot update and then refreshes both
        /// cached unit factors under the lock.
        /// </summary>
        public void ResetXYAxis()
        {
            lock (setting)
            {
                PlotBeginUpdate();
                plot.XAxes[xAxisID].Min = propGUI.PlotAxisXMin * propGUI.PlotAxisXUnitFactor;
                plot.XAxes[xAxisID].Span = propGUI.PlotAxisXSpan * propGUI.PlotAxisXUnitFactor;

                plot.YAxes[yAxisID].Min = propGUI.PlotAxisYMin * propGUI.PlotAxisYUnitFactor;
                plot.YAxes[yAxisID].Span = propGUI.PlotAxisYSpan * propGUI.PlotAxisYUnitFactor;
                PlotEndUpdate();
                xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
                yAxisUnitFactor = propGUI.PlotAxisYUnitFactor;
            }
        }
        /// <summary>
        /// Converts back to display units using propGUI's current X factor rather than the cached
        /// one. The three getters below do the same for their axis.
        /// </summary>
        public double GetXAxisSpan()
        {
            return plot.XAxes[xAxisID].Span / propGUI.PlotAxisXUnitFactor;
        }
        public double GetXAxisMin()
        {
            return plot.XAxes[xAxisID].Min / propGUI.PlotAxisXUnitFactor;
        }
        public double GetYAxisSpan()
        {
            return plot.YAxes[yAxisID].Span / propGUI.PlotAxisYUnitFactor;
        }
        public double GetYAxisMin()
        {
            return plot.YAxes[yAxisID].Min / propGUI.PlotAxisYUnitFactor;
        }
        /// <summary>
        /// Appends one segment of integer samples to the trace for this well and recording. Unknown
        /// channel ids are ignored; a null entry means the channel has no traces yet. Sample i is
        /// placed at timeStamp + i*tick, so timeStamp 1000 with tick 50 plots three samples at
        /// 1000, 1050 and 1100, each scaled by its axis factor.
        /// </summary>
        public void AddRawDataSegment(int chID, int wellID, int recordingID, long timeStamp, int[] data, long tick)
        {
            if (!channels.ContainsKey(chID))
            {
                return;
            }

            TraceKey key = new TraceKey(wellID, recordingID);
            int traceID = -1;

            //remove traces and channels only if in single mode
            if (DisplayMode == enDisplayMode.Single)
            {
                // Single mode keeps one trace per channel: a new well or recording removes the
                // channel's existing traces before adding its own.
                if (channels[chID] == null)
                {
                    channels[chID] = new SortedDictionary<TraceKey, int>();
                    traceID = AddChannelTrace(chID, wellID, recordingID);
                }
                else if (channels[chID].ContainsKey(key))
                {
                    traceID = channels[chID][key];
                }
                else
                {
                    RemoveChannelTraces(chID);
                    traceID = AddChannelTrace(chID, wellID, recordingID);
                }
            }
            else if (DisplayMode == enDisplayMode.Overlay)
            {
                if (channels[chID] == null)
                {
                    channels[chID] = new SortedDictionary<TraceKey, int>();
                    traceID = AddChannelTrace(chID, wellID, recordingID);
                }
                else if (channels[chID].ContainsKey(key))
                {
                    traceID = channels[chID][key];
                }
                else
                {
                    traceID = AddChannelTrace(chID, wellID, recordingID);
                }
            }

            // In any other display mode traceID stays -1, and the segment is plotted only if the
            // traces collection holds that id.
            if (traces.ContainsKey(traceID))
            {
                lock (setting)
                {
                    PlotBeginUpdate();
                    currTime = timeStamp;
                    // The flags are reset for each segment, so the bounds move only when this
                    // segment extends an extreme.
                    minChanged = false;
                    maxChanged = false;
                    PlotChannelTrace trace = GetTrace(traceID);

                    for (int i = 0; i < data.Length; i++)
                    {
                        if (data[i] < yMin)
                        {
                            yMin = data[i];
                            minChanged = true;
                        }
                        if (data[i] > yMax)
                        {
                            yMax = data[i];
                            maxChanged = true;
                        }
                        trace.AddXY(xAxisUnitFactor * currTime, yAxisUnitFactor * data[i]);
                        currTime += tick;
                    }
                    PlotEndUpdate();

                    // Tracking is applied after PlotEndUpdate and without surplus. The extremes
                    // cover every segment since the last RemoveChannels, so the bounds only widen.
                    if (enableMin && minChanged)
                    {
                        try
                        {
                            SetMin(yMin, false);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // minimum setting error
                        }
                    }
                    if (enableMax && maxChanged)
                    {
                        try
                        {
                            SetMax(yMax, false);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // maximum setting error
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Redraws a whole trace from index 0, at x = i*tick, ignoring earlier timestamps. The
        /// channel and key must already exist. The Y extremes used for tracking are not updated.
        /// </summary>
        public void ReplaceTrace(int chID, int wellID, int recordingID, List<int> data, long tick)
        {
            TraceKey key = new TraceKey(wellID, recordingID);
            int traceID = channels[chID][key];
            lock (setting)
            {
                PlotChannelTrace trace = GetTrace(traceID);
                // The trace is cleared before PlotBeginUpdate, so the clearing falls outside the
                // update bracket.
                trace.Clear();
                PlotBeginUpdate();
                for (int i = 0; i < data.Count; i++)
                {
                    trace.AddXY(xAxisUnitFactor * i * tick, yAxisUnitFactor * data[i]);
                }
                PlotEndUpdate();
            }
        }
        /// <summary>
        /// Applies every appearance and range setting from propGUI, including resetting both axis
        /// ranges, then caches the unit factors that later samples are scaled by. The Y toolbar
        /// controls are not resynced here.
        /// </summary>
        public void UpdateUI()
        {
            lock (setting)
            {
                PaddingControls = propGUI.ViewPadding;
                PlotBeginUpdate();
                plot.BackColor = propGUI.ViewBackColor;
                plot.DefaultGridLineColor = propGUI.PlotGridLineColor;
                plot.DataViews[viewID].FillInside.Brush.SolidColor = propGUI.PlotBackColor;

                // Turned off on both axes so that resuming tracking keeps the current view.
                plot.XAxes[xAxisID].Tracking.RestoreValuesOnResume = false;
                plot.XAxes[xAxisID].TitleText = propGUI.PlotAxisXLabel;
                plot.XAxes[xAxisID].Color = propGUI.PlotAxisXColor;
                plot.XAxes[xAxisID].Min = propGUI.PlotAxisXMin * propGUI.PlotAxisXUnitFactor;
                plot.XAxes[xAxisID].Span = propGUI.PlotAxisXSpan * propGUI.PlotAxisXUnitFactor;
                plot.XAxes[xAxisID].Title.MarginSpacing = propGUI.PlotAxisXTitleMarginSpacing;

                plot.YAxes[yAxisID].Tracking.RestoreValuesOnResume = false;
                plot.YAxes[yAxisID].TitleText = propGUI.PlotAxisYLabel;
                plot.YAxes[yAxisID].Color = propGUI.PlotAxisYColor;
                plot.YAxes[yAxisID].Min = propGUI.PlotAxisYMin * propGUI.PlotAxisYUnitFactor;
                plot.YAxes[yAxisID].Span = propGUI.PlotAxisYSpan * propGUI.PlotAxisYUnitFactor;

                plot.Labels[0].ForeColor = propGUI.PlotLabelColor;
                PlotEndUpdate();

                xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
                yAxisUnitFactor = propGUI.PlotAxisYUnitFactor;
            }
        }
        /// <summary>
        /// Clears all traces and annotations and resets the Y extremes to their sentinels, so Y
        /// tracking starts over from the next segment.
        /// </summary>
        public void RemoveChannels()
        {
            lock (setting)
            {
                PlotBeginUpdate();

                yMin = double.MaxValue;
                yMax = double.MinValue;
                minChanged = false;
                maxChanged = false;

                RemoveChannelTraces();
                RemoveChAnnotations();
                PlotEndUpdate();
            }
        }
        public void ShowXTrackingButton(bool visible)
        {
            buttonTrackingStartStop.Visible = visible;
        }
        public void ShowYTrackingButtons(bool visible)
        {
            buttonTrackYMin.Visible = visible;
            buttonTrackYMax.Visible = visible;
        }
        /// <summary>
        /// Also hides the separator after the controls; the unit label stays visible.
        /// </summary>
        public void ShowYMinMaxInputControls(bool visible)
        {
            nudYMin.Visible = visible;
            nudYMax.Visible = visible;
            toolStripSeparator2.Visible = visible;
        }
        #endregion
        #region custom event
        /// <summary>
        /// Handler signature for control commands carried in ControlEventArgs.
        /// </summary>
        public delegate void ControlEventHandler(object sender, ControlEventArgs e);
        public enum enCommand
        {
            DriftCorrectionOn,
            DriftCorrectionOff,
        }
        /// <summary>
        /// Carries one command; it is fixed at construction because the setter is private.
        /// </summary>
        public class ControlEventArgs : EventArgs
        {
            public ControlEventArgs(enCommand command)
            {
                this.Command = command;
            }
            public enCommand Command { get; private set; }
        }
        #endregion
    }
}
