/*
 * Adds a bottom toolbar of time-axis and two-y-axis controls to a PanelIOC2Y plot, and appends
 * long-term sample segments to its traces. Samples arrive through AddRawDataSegment, which plots
 * them at evenly spaced times and widens running minimum and maximum values per y axis. When min
 * or max tracking is on, those extremes are written into the toolbar's numeric boxes, and the
 * boxes' ValueChanged handlers turn box values into axis min and span. Axis bound changes flow the
 * other way: bounds-changed events rewrite the boxes with their ValueChanged handlers detached, so
 * nothing is fed back. Data appends and x range changes lock the shared `setting` object.
 */
using System;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Delegates;
using System.Drawing;

namespace Robo2DataDisplay
{
    /// <summary>
    /// Panel with a plot having two y axes and x axis is time
    /// </summary>
    public class PanelIOC2YLongTerm : PanelIOC2Y
    {
        // longterm related
        private long currTime;

        /// <summary>
        /// When true, a new y minimum found in AddRawDataSegment is pushed into nudYMin.
        /// EnableTrackYMin sets and clears it.
        /// </summary>
        protected bool enableMin;                   // Axis bounds update criterion
        protected bool enableMax;                   // Axis bounds update criterion
        /// <summary>
        /// Reset at the start of each y segment and set when a sample lowers yMin, so the box is
        /// only updated when the extreme actually moved.
        /// </summary>
        private bool minChanged;                    // Curve min value update criterion
        private bool maxChanged;                    // Curve max value update criterion

        /// <summary>
        /// The y2 counterparts of enableMin and enableMax, checked after each y2 segment in
        /// AddRawDataSegment.
        /// </summary>
        protected bool enableMin2;                   // Axis bounds update criterion
        protected bool enableMax2;                   // Axis bounds update criterion
        private bool minChanged2;                    // Curve min value update criterion
        private bool maxChanged2;                    // Curve max value update criterion

        // toolbar button
        private ToolStripButton buttonTrackingStartStop;

        /// <summary>
        /// The zoom box button stays checked from the zoom start until Undo Zoom. That checked
        /// state decides whether Undo Zoom restores anything.
        /// </summary>
        private ToolStripButton buttonZoomBox;
        private ToolStripButton buttonZoomUndo;
        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Filled from propGUI.XRanges. The selected text is written back to propGUI.XSelection,
        /// from which the x axis range is then read.
        /// </summary>
        private ToolStripComboBox comboBoxXRange;
        private ToolStripSeparator toolStripSeparator2;

        private ToolStripButton buttonTrackYMin;
        private ToolStripButton buttonTrackYMax;

        /// <summary>
        /// The y1 bounds boxes, in axis units. Their value divided by yAxisUnitFactor gives the raw
        /// data value; their Increment sets the rounding step in SetYMin and SetYMax.
        /// </summary>
        private ToolStripNumericUpDown nudYMin;
        private ToolStripNumericUpDown nudYMax;
        private ToolStripLabel labelUnitY1;

        /// <summary>
        /// The y2 bounds boxes, converted with y2AxisUnitFactor and stepped by
        /// nudY2MinMaxIncrement.
        /// </summary>
        private ToolStripNumericUpDown nudY2Min;
        private ToolStripNumericUpDown nudY2Max;
        private ToolStripLabel labelUnitY2;

        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton buttonEditPlot;

        /// <summary>
        /// Event payload carrying one enCommand value in a read-only Command property.
        /// </summary>
        public class ControlEventArgs : EventArgs
        {
            public ControlEventArgs(enCommand command)
            {
                this.Command = command;
            }
            public PanelIOC2YLongTerm.enCommand Command { get; private set; }
        }

        /// <summary>
        /// Command values for ControlEventArgs; it has a single member.
        /// </summary>
        public enum enCommand
        {
            malSehen //just for example...
        }

        /// <summary>
        /// Axis min and span for x, y and y2, saved when the zoom box starts and written back by
        /// Undo Zoom.
        /// </summary>
        private double zoomBoxUndoXMin;
        private double zoomBoxUndoXSpan;
        private double zoomBoxUndoYMin;
        private double zoomBoxUndoYSpan;
        private double zoomBoxUndoY2Min;
        private double zoomBoxUndoY2Span;

        /// <summary>
        /// Raised by Y2AxisBoundsChanged with the y2 axis min and max, in axis units, whenever they
        /// differ from the last recorded pair.
        /// </summary>
        public event Action<PanelIOC.BoundsChangedEventArgs> EvtY2AxisBoundsChanged;

        /// <summary>
        /// Raw running extremes of y data across all segments. They start at opposite sentinels, so
        /// the first sample replaces both. They are only ever widened here. yMin equal to
        /// double.MaxValue means no y sample has arrived yet.
        /// </summary>
        private double yMin = double.MaxValue;  // Minimum value of data in data stream
        private double yMax = double.MinValue;  // Maximum value of data in data stream
        /// <summary>
        /// The same running extremes for y2 data, with the same sentinels.
        /// </summary>
        private double y2Min = double.MaxValue;  // Minimum value of data in data stream
        private double y2Max = double.MinValue;  // Maximum value of data in data stream

        /// <summary>
        /// The gaps forced between min and max by the y and y2 validators.
        /// </summary>
        private static readonly decimal nudYMinMaxIncrement = 10;
        /// <summary>
        /// Y2 gap of 1. It is also the y2 boxes' Increment, so SetY2Min and SetY2Max round to whole
        /// units.
        /// </summary>
        private static readonly decimal nudY2MinMaxIncrement = 1;

        /// <summary>
        /// Applied to all four numeric boxes with AutoSize off, so the toolbar keeps a fixed width
        /// per box.
        /// </summary>
        private Size defaultNudSize = new Size(50, 18);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propGui">Properties related to this panel</param>
        public PanelIOC2YLongTerm(PropertyGUI2Y propGui)
            : base(propGui)
        {
            // Builds the toolbar before the handlers below are attached. Initialize hooks
            // y2Axis.BoundsChanged and already sets box values from propGUI.
            Initialize();
            // Both subscriptions copy axis bounds back into the toolbar boxes, whichever code
            // moved the axis.
            EvtYAxisBoundsChanged += this.PanelIOC2YLongTermEvtYAxisBoundsChanged;
            EvtY2AxisBoundsChanged += this.PanelIOC2YLongTermEvtY2AxisBoundsChanged;
        }

        /// <summary>
        /// Copies new y axis bounds into the boxes. obj.Min and obj.Max are truncated to int before
        /// the setters divide by yAxisUnitFactor and SetYMin or SetYMax round to the increment.
        /// </summary>
        private void PanelIOC2YLongTermEvtYAxisBoundsChanged(BoundsChangedEventArgs obj)
        {
            ToolBarNudYMinValue = (int)obj.Min;
            ToolBarNudYMaxValue = (int)obj.Max;
        }

        /// <summary>
        /// Copies new y2 axis bounds into the y2 boxes, the same way as the y1 handler.
        /// </summary>
        private void PanelIOC2YLongTermEvtY2AxisBoundsChanged(BoundsChangedEventArgs obj)
        {
            ToolBarNudY2MinValue = (int)obj.Min;
            ToolBarNudY2MaxValue = (int)obj.Max;
        }

        /// <summary>
        /// Turns the plot library's y2 bounds event into EvtY2AxisBoundsChanged, but only for
        /// PlotYAxis senders.
        /// </summary>
        private void Y2AxisBoundsChanged(object sender, Iocomp.Classes.BoundsEventArgs e)
        {
            if (sender is PlotYAxis)
            {
                // Compares with the last recorded bounds, so a repeated event with unchanged min
                // and max raises nothing. The box handlers also update lastY2Min and lastY2Max
                // when they move the axis themselves.
                if (lastY2Min != y2Axis.Min || lastY2Max != y2Axis.Max)
                {
                    lastY2Min = y2Axis.Min;
                    lastY2Max = y2Axis.Max;
                    if (EvtY2AxisBoundsChanged != null)
                    {
                        this.EvtY2AxisBoundsChanged(new BoundsChangedEventArgs(y2Axis.Min, y2Axis.Max));
                    }
                }
            }
        }


        /// <summary>
        /// Reads the box as an int. The setter takes a value in axis units and routes it through
        /// SetYMin without surplus, so it is rounded down to a multiple of the increment.
        /// </summary>
        private int ToolBarNudYMinValue
        {
            get
            {
                return (int)nudYMin.NumericUpDownWithEnter.Value;
            }
            set
            {
                // ValueChanged is detached while the box is set. Otherwise OnNudYMinValueChanged
                // would write the rounded value back into the axis and answer an axis change with
                // another axis change.
                nudYMin.NumericUpDownWithEnter.ValueChanged -= this.OnNudYMinValueChanged;
                this.SetYMin(value / yAxisUnitFactor, false);
                nudYMin.NumericUpDownWithEnter.ValueChanged += this.OnNudYMinValueChanged;
            }
        }
        /// <summary>
        /// Same pattern for the y1 maximum, except that SetYMax rounds up to the increment.
        /// </summary>
        private int ToolBarNudYMaxValue
        {
            get
            {
                return (int)nudYMax.NumericUpDownWithEnter.Value;
            }
            set
            {
                nudYMax.NumericUpDownWithEnter.ValueChanged -= this.OnNudYMaxValueChanged;
                this.SetYMax(value / yAxisUnitFactor, false);
                nudYMax.NumericUpDownWithEnter.ValueChanged += this.OnNudYMaxValueChanged;
            }
        }

        /// <summary>
        /// Same pattern for the y2 minimum, with y2AxisUnitFactor and the y2 increment of 1.
        /// </summary>
        private int ToolBarNudY2MinValue
        {
            get
            {
                return (int)nudY2Min.NumericUpDownWithEnter.Value;
            }
            set
            {
                nudY2Min.NumericUpDownWithEnter.ValueChanged -= this.OnNudY2MinValueChanged;
                this.SetY2Min(value / y2AxisUnitFactor, false);
                nudY2Min.NumericUpDownWithEnter.ValueChanged += this.OnNudY2MinValueChanged;
            }
        }
        /// <summary>
        /// Same pattern for the y2 maximum, rounded up by SetY2Max.
        /// </summary>
        private int ToolBarNudY2MaxValue
        {
            get
            {
                return (int)nudY2Max.NumericUpDownWithEnter.Value;
            }
            set
            {
                nudY2Max.NumericUpDownWithEnter.ValueChanged -= this.OnNudY2MaxValueChanged;
                this.SetY2Max(value / y2AxisUnitFactor, false);
                nudY2Max.NumericUpDownWithEnter.ValueChanged += this.OnNudY2MaxValueChanged;
            }
        }


        /// <summary>
        /// Creates one bottom tool strip and adds its items in display order. Then it hooks y2
        /// bounds events and sets the boxes from propGUI. Each handler is attached before the value
        /// that triggers it is set, so the initial values already reach the plot.
        /// </summary>
        private void Initialize()
        {

            // Sets the shared default combo box width before comboBoxXRange is added with that
            // size.
            defaultComboboxSize.Width = 50;
            defaultComboboxSize.Height = 18;

            // The returned index identifies this strip in each AddToolStripItem call below.
            int toolStripIndex = this.AddToolStrip(DockStyle.Bottom, false);

            buttonTrackingStartStop = new ToolStripButton();
            buttonTrackingStartStop.ToolTipText = "Start/Stop x axis tracking";
            buttonTrackingStartStop.Image = global::Robo2DataDisplay.Properties.Resources.IOToolbarPlay;
            buttonTrackingStartStop.Click += new EventHandler(this.OnButtonTrackingStartStopClick);
            this.AddToolStripItem(toolStripIndex, buttonTrackingStartStop);


            buttonZoomBox = new ToolStripButton();
            buttonZoomBox.ToolTipText = "Zoom Box";
            buttonZoomBox.Image = global::Robo2DataDisplay.Properties.Resources.IOToolBarZoomBox;
            buttonZoomBox.Click += new EventHandler(this.OnButtonZoomBoxClick);
            this.AddToolStripItem(toolStripIndex, buttonZoomBox);


            buttonZoomUndo = new ToolStripButton();
            buttonZoomUndo.ToolTipText = "Undo Zoom";
            buttonZoomUndo.Image = global::Robo2DataDisplay.Properties.Resources.ToolbarResetAxis;
            buttonZoomUndo.Click += new EventHandler(this.OnButtonZoomUndoClick);
            this.AddToolStripItem(toolStripIndex, buttonZoomUndo);


            toolStripSeparator1 = new ToolStripSeparator();
            this.AddToolStripItem(toolStripIndex, toolStripSeparator1);

            comboBoxXRange = new ToolStripComboBox();
            comboBoxXRange.ToolTipText = "Set X Axis";
            // Lists every configured x range. Their text must match propGUI.XSelection for
            // FindStringExact below to find it.
            for (int i = 0; i < this.propGUI.XRanges.Length; i++)
            {
                comboBoxXRange.Items.Add(this.propGUI.XRanges[i]);
            }
            comboBoxXRange.AutoSize = false;
            this.AddToolStripItem(toolStripIndex, comboBoxXRange, defaultComboboxSize);
            // The handler is attached before SelectedIndex is set. When XSelection matches an
            // item, OnXAxisChanged runs here and applies that x range to the axis.
            comboBoxXRange.SelectedIndexChanged += new EventHandler(this.OnXAxisChanged);
            comboBoxXRange.SelectedIndex = comboBoxXRange.FindStringExact(propGUI.XSelection);


            toolStripSeparator2 = new ToolStripSeparator();
            this.AddToolStripItem(toolStripIndex, toolStripSeparator2);

            buttonTrackYMin = new ToolStripButton();
            buttonTrackYMin.ToolTipText = "Track Minimum";
            buttonTrackYMin.Image = global::Robo2DataDisplay.Properties.Resources.ToolbarTrackMin;
            buttonTrackYMin.Click += new EventHandler(this.OnButtonTrackYMinClick);
            this.AddToolStripItem(toolStripIndex, buttonTrackYMin);

            buttonTrackYMax = new ToolStripButton();
            buttonTrackYMax.ToolTipText = "Track Maximum";
            buttonTrackYMax.Image = global::Robo2DataDisplay.Properties.Resources.ToolbarTrackMax;
            buttonTrackYMax.Click += new EventHandler(this.OnButtonTrackYMaxClick);
            this.AddToolStripItem(toolStripIndex, buttonTrackYMax);


            // Each numeric box is editable, borderless, limited to ±10,000,000 and given a
            // placeholder value. The real starting values come from propGUI at the end of
            // Initialize.
            nudYMin = new ToolStripNumericUpDown();
            nudYMin.NumericUpDownWithEnter.ReadOnly = false;
            nudYMin.AutoSize = false;
            nudYMin.Size = defaultNudSize;
            nudYMin.ToolTipText = "Minimum Y Axis Current";
            nudYMin.NumericUpDownWithEnter.BorderStyle = BorderStyle.None;
            nudYMin.NumericUpDownWithEnter.Maximum = 10000000;
            nudYMin.NumericUpDownWithEnter.Minimum = -10000000;
            nudYMin.NumericUpDownWithEnter.Value = -1000;
            // The y1 step is 10, the same value the validators use as the minimum gap and SetYMin
            // and SetYMax use for rounding.
            nudYMin.NumericUpDownWithEnter.Increment = nudYMinMaxIncrement;
            nudYMin.NumericUpDownWithEnter.ValueChanged += new EventHandler(this.OnNudYMinValueChanged);
            // Validating runs when focus leaves the box. It enforces max greater than min before
            // the value is kept.
            nudYMin.NumericUpDownWithEnter.Validating += new System.ComponentModel.CancelEventHandler(this.OnNudYMinValidating);
            this.AddToolStripItem(toolStripIndex, nudYMin);

            nudYMax = new ToolStripNumericUpDown();
            nudYMax.NumericUpDownWithEnter.ReadOnly = false;
            nudYMax.AutoSize = false;
            nudYMax.Size = defaultNudSize;
            nudYMax.ToolTipText = "Maximum Y Axis Current";
            nudYMax.NumericUpDownWithEnter.BorderStyle = BorderStyle.None;
            nudYMax.NumericUpDownWithEnter.Maximum = 10000000;
            nudYMax.NumericUpDownWithEnter.Minimum = -10000000;
            nudYMax.NumericUpDownWithEnter.Value = 0;
            nudYMax.NumericUpDownWithEnter.Increment = nudYMinMaxIncrement;
            nudYMax.NumericUpDownWithEnter.ValueChanged += new EventHandler(this.OnNudYMaxValueChanged);
            nudYMax.NumericUpDownWithEnter.Validating += new System.ComponentModel.CancelEventHandler(this.OnNudYMaxValidating);
            this.AddToolStripItem(toolStripIndex, nudYMax);

            labelUnitY1 = new ToolStripLabel();
            labelUnitY1.Text = "nA";
            this.AddToolStripItem(toolStripIndex, labelUnitY1);

            nudY2Min = new ToolStripNumericUpDown();
            nudY2Min.NumericUpDownWithEnter.ReadOnly = false;
            nudY2Min.AutoSize = false;
            nudY2Min.Size = defaultNudSize;
            nudY2Min.ToolTipText = "Minimum Y Axis Voltage";
            nudY2Min.NumericUpDownWithEnter.BorderStyle = BorderStyle.None;
            nudY2Min.NumericUpDownWithEnter.Maximum = 10000000;
            nudY2Min.NumericUpDownWithEnter.Minimum = -10000000;
            nudY2Min.NumericUpDownWithEnter.Value = -1000;
            nudY2Min.NumericUpDownWithEnter.Increment = nudY2MinMaxIncrement;
            nudY2Min.NumericUpDownWithEnter.ValueChanged += new EventHandler(this.OnNudY2MinValueChanged);
            nudY2Min.NumericUpDownWithEnter.Validating += new System.ComponentModel.CancelEventHandler(this.OnNudY2MinValidating);
            this.AddToolStripItem(toolStripIndex, nudY2Min);

            nudY2Max = new ToolStripNumericUpDown();
            nudY2Max.NumericUpDownWithEnter.ReadOnly = false;
            nudY2Max.AutoSize = false;
            nudY2Max.Size = defaultNudSize;
            nudY2Max.ToolTipText = "Maximum Y Axis Voltage";
            nudY2Max.NumericUpDownWithEnter.BorderStyle = BorderStyle.None;
            nudY2Max.NumericUpDownWithEnter.Maximum = 10000000;
            nudY2Max.NumericUpDownWithEnter.Minimum = -10000000;
            nudY2Max.NumericUpDownWithEnter.Value = 0;
            nudY2Max.NumericUpDownWithEnter.Increment = nudY2MinMaxIncrement;
            nudY2Max.NumericUpDownWithEnter.ValueChanged += new EventHandler(this.OnNudY2MaxValueChanged);
            nudY2Max.NumericUpDownWithEnter.Validating += new System.ComponentModel.CancelEventHandler(this.OnNudY2MaxValidating);
            this.AddToolStripItem(toolStripIndex, nudY2Max);

            labelUnitY2 = new ToolStripLabel();
            labelUnitY2.Text = "mV";
            this.AddToolStripItem(toolStripIndex, labelUnitY2);


            toolStripSeparator3 = new ToolStripSeparator();
            this.AddToolStripItem(toolStripIndex, toolStripSeparator3);


            buttonEditPlot = new ToolStripButton();
            buttonEditPlot.ToolTipText = "Edit Plot";
            buttonEditPlot.Image = global::Robo2DataDisplay.Properties.Resources.ToolbarShowHide;
            buttonEditPlot.Click += new EventHandler(this.OnButtonEditPlot);
            this.AddToolStripItem(toolStripIndex, buttonEditPlot);

            // Add Y2 Axis bounds changed event
            this.y2Axis.BoundsChanged += new Iocomp.Delegates.BoundsChangeEventHandler(this.Y2AxisBoundsChanged);
            // Baseline for Y2AxisBoundsChanged. The first y2 event raises EvtY2AxisBoundsChanged
            // only if the bounds differ from these.
            lastY2Min = y2Axis.Min;
            lastY2Max = y2Axis.Max;
            // Converts the stored axis min and min plus span into box units, truncating to int.
            // ValueChanged is already attached, so each assignment also pushes the value into the
            // plot axis. Example: min 0.5, span 2, factor 1000 gives boxes of 500 and 2500.
            nudYMin.NumericUpDownWithEnter.Value = (int)(propGUI.PlotAxisYMin * propGUI.PlotAxisYUnitFactor);
            nudYMax.NumericUpDownWithEnter.Value = (int)((propGUI.PlotAxisYMin + propGUI.PlotAxisYSpan) * propGUI.PlotAxisYUnitFactor);
            nudY2Min.NumericUpDownWithEnter.Value = (int)(propGUI.PlotAxisY2Min * propGUI.PlotAxisY2UnitFactor);
            nudY2Max.NumericUpDownWithEnter.Value = (int)((propGUI.PlotAxisY2Min + propGUI.PlotAxisY2Span) * propGUI.PlotAxisY2UnitFactor);
        }

        /// <summary>
        /// Restores max greater than min when focus leaves the y2 max box. The Maximum check clamps
        /// the raised value to the box limit.
        /// </summary>
        private void OnNudY2MaxValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validate changes to make sure the max doesn't go less that the min
            if (nudY2Max.NumericUpDownWithEnter.Value <= nudY2Min.NumericUpDownWithEnter.Value)
            {
                // Max is never left at or below min. It is set to min plus nudY2MinMaxIncrement,
                // which is 1, and then capped at Maximum.
                nudY2Max.NumericUpDownWithEnter.Value = nudY2Min.NumericUpDownWithEnter.Value + nudY2MinMaxIncrement;
            }
            // Only reachable after the raise above, when min plus 1 passes Maximum.
            if (nudY2Max.NumericUpDownWithEnter.Value > nudY2Max.NumericUpDownWithEnter.Maximum)
            {
                nudY2Max.NumericUpDownWithEnter.Value = nudY2Max.NumericUpDownWithEnter.Maximum;
            }
        }

        /// <summary>
        /// Mirror of the y2 max validator. A min at or above max is dropped to max minus 1, then
        /// floored at Minimum.
        /// </summary>
        private void OnNudY2MinValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validate changes to make sure the max doesn't go less that the min
            if (nudY2Min.NumericUpDownWithEnter.Value >= nudY2Max.NumericUpDownWithEnter.Value)
            {
                // Min is never left at or above max. It is set to max minus nudY2MinMaxIncrement,
                // and then floored at Minimum.
                nudY2Min.NumericUpDownWithEnter.Value = nudY2Max.NumericUpDownWithEnter.Value - nudY2MinMaxIncrement;
            }
            if (nudY2Min.NumericUpDownWithEnter.Value < nudY2Min.NumericUpDownWithEnter.Minimum)
            {
                nudY2Min.NumericUpDownWithEnter.Value = nudY2Min.NumericUpDownWithEnter.Minimum;
            }
        }



        /// <summary>
        /// The y1 version with a gap of 10. Example: min 60 and a typed max of 50 leave the max at
        /// 70.
        /// </summary>
        private void OnNudYMaxValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validate changes to make sure the max doesn't go less that the min
            if (nudYMax.NumericUpDownWithEnter.Value <= nudYMin.NumericUpDownWithEnter.Value)
            {
                // Raising the max by the increment keeps the span positive. Setting Value also
                // fires OnNudYMaxValueChanged, so the axis follows.
                nudYMax.NumericUpDownWithEnter.Value = nudYMin.NumericUpDownWithEnter.Value + nudYMinMaxIncrement;
            }
            if (nudYMax.NumericUpDownWithEnter.Value > nudYMax.NumericUpDownWithEnter.Maximum)
            {
                nudYMax.NumericUpDownWithEnter.Value = nudYMax.NumericUpDownWithEnter.Maximum;
            }
        }

        /// <summary>
        /// Example: max 0 and a typed min of 5 leave the min at -10, floored at Minimum when max
        /// minus 10 would fall below it.
        /// </summary>
        private void OnNudYMinValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validate changes to make sure the max doesn't go less that the min
            if (nudYMin.NumericUpDownWithEnter.Value >= nudYMax.NumericUpDownWithEnter.Value)
            {
                // Lowering the min by the increment keeps the span positive. Setting Value also
                // fires OnNudYMinValueChanged, so the axis follows.
                nudYMin.NumericUpDownWithEnter.Value = nudYMax.NumericUpDownWithEnter.Value - nudYMinMaxIncrement;
            }
            if (nudYMin.NumericUpDownWithEnter.Value < nudYMin.NumericUpDownWithEnter.Minimum)
            {
                nudYMin.NumericUpDownWithEnter.Value = nudYMin.NumericUpDownWithEnter.Minimum;
            }
        }


        /// <summary>
        /// Toggles from the button's own checked state, which EnableXAxisTracking keeps in step
        /// with the axis.
        /// </summary>
        private void OnButtonTrackingStartStopClick(object sender, EventArgs e)
        {
            this.EnableXAxisTracking(!buttonTrackingStartStop.Checked);
        }

        /// <summary>
        /// Keeps the button's checked state and the x axis tracking flag equal, so
        /// IsXAxisTrackingEnabled can answer from the button alone.
        /// </summary>
        public void EnableXAxisTracking(bool enable)
        {
            buttonTrackingStartStop.Checked = enable;
            plot.XAxes[this.xAxisID].Tracking.Enabled = enable;
        }

        public bool IsXAxisTrackingEnabled()
        {
            return buttonTrackingStartStop.Checked;
        }


        /// <summary>
        /// Starting a zoom box saves all three axes first, so Undo Zoom can put them back. A second
        /// click while checked saves nothing, which keeps the first snapshot.
        /// </summary>
        private void OnButtonZoomBoxClick(object sender, EventArgs e)
        {
            if (!buttonZoomBox.Checked)
            {
                buttonZoomBox.Checked = true;
                // The snapshot must be taken before DoButtonClickZoomBox, so it holds the bounds
                // from before the zoom.
                this.zoomBoxUndoXMin = plot.XAxes[this.xAxisID].Min;
                this.zoomBoxUndoXSpan = plot.XAxes[this.xAxisID].Span;
                this.zoomBoxUndoYMin = plot.YAxes[this.yAxisID].Min;
                this.zoomBoxUndoYSpan = plot.YAxes[this.yAxisID].Span;
                this.zoomBoxUndoY2Min = plot.YAxes[this.y2AxisID].Min;
                this.zoomBoxUndoY2Span = plot.YAxes[this.y2AxisID].Span;
                this.plot.ToolBarAdapter.DoButtonClickZoomBox();
            }
            // Turns x tracking off on every click. Tracking would otherwise go on moving the x
            // axis away from the zoomed region.
            if (buttonTrackingStartStop.Checked)
            {
                this.EnableXAxisTracking(false);
            }
        }

        /// <summary>
        /// Does nothing unless a zoom box was started. X tracking stays off afterwards; it has to
        /// be re-enabled separately.
        /// </summary>
        private void OnButtonZoomUndoClick(object sender, EventArgs e)
        {
            if (buttonZoomBox.Checked)
            {
                buttonZoomBox.Checked = false;
                plot.XAxes[this.xAxisID].Min = this.zoomBoxUndoXMin;
                plot.XAxes[this.xAxisID].Span = this.zoomBoxUndoXSpan;
                plot.YAxes[this.yAxisID].Min = this.zoomBoxUndoYMin;
                plot.YAxes[this.yAxisID].Span = this.zoomBoxUndoYSpan;
                plot.YAxes[this.y2AxisID].Min = this.zoomBoxUndoY2Min;
                plot.YAxes[this.y2AxisID].Span = this.zoomBoxUndoY2Span;
                // Calls the same adapter method as the zoom start after the saved bounds are
                // written back, pairing the two calls.
                this.plot.ToolBarAdapter.DoButtonClickZoomBox();
            }
        }

        /// <summary>
        /// Toggles from the button's checked state, which EnableTrackYMin keeps equal to enableMin.
        /// </summary>
        private void OnButtonTrackYMinClick(object sender, EventArgs e)
        {
            this.EnableTrackYMin(!buttonTrackYMin.Checked);
        }

        /// <summary>
        /// While tracking, the box is disabled, so the running minimum is the only thing that moves
        /// it. enableMin tells AddRawDataSegment to push new minima.
        /// </summary>
        public void EnableTrackYMin(bool enable)
        {
            buttonTrackYMin.Checked = enable;
            if (enable)
            {
                nudYMin.Enabled = false;
                enableMin = true;
                // Skipped while yMin is still the double.MaxValue sentinel, that is before any y
                // sample. Otherwise the current minimum is applied with 10 % surplus below it.
                if (this.yMin != double.MaxValue) SetYMin(this.yMin, true);
            }
            else
            {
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
            this.EnableTrackYMax(!buttonTrackYMax.Checked);
        }

        /// <summary>
        /// The maximum counterpart of EnableTrackYMin, driving enableMax and the nudYMax box.
        /// </summary>
        public void EnableTrackYMax(bool trackingOn)
        {
            buttonTrackYMax.Checked = trackingOn;

            if (trackingOn)
            {
                nudYMax.Enabled = false;
                enableMax = true; 
                // Skipped until a y sample has replaced the double.MinValue sentinel. Then the
                // maximum is applied with surplus above it.
                if (this.yMax != double.MinValue) SetYMax(this.yMax, true);
            }
            else
            {
                nudYMax.Enabled = true;
                enableMax = false;
            }
        }

        public bool IsTrackYMaxEnabled()
        {
            return buttonTrackYMax.Checked;
        }

        /// <summary>
        /// Set min value of y1 axis, adding a minimal surplus
        /// </summary>
        /// <param name="min">y1 axis min value incl. minimal surplus</param>
        private void SetYMin(double min, bool withSurplus)
        {
            // Surplus is 10 % of the distance between min and the current box max, in raw units.
            // Example with factor 1 and increment 10: max box 1000, min -200 gives a surplus of
            // 120, min2 = -320, and a box value of -320.
            double surplus = 0;
            if (withSurplus)
            {
                surplus = 0.1 * ((double)nudYMax.NumericUpDownWithEnter.Value / yAxisUnitFactor - min);
            }
            double min2 = min - Math.Abs(surplus);

            // The box's own Increment is the rounding step, so y1 minima land on multiples of 10.
            int inc = (int)nudYMin.NumericUpDownWithEnter.Increment;
            try
            {
                // The scaled value is divided by the increment, rounded down and multiplied back,
                // so the box lands on a multiple of the increment. Example: -65 with an increment
                // of 10 gives -6.5, then -7, then -70.
                nudYMin.NumericUpDownWithEnter.Value = (int)Math.Floor((min2 * yAxisUnitFactor) / inc) * inc;
            }
            catch (ArgumentOutOfRangeException)
            {
                // NumericUpDown.Value throws ArgumentOutOfRangeException for values outside
                // Minimum and Maximum. A minimum below the limit is pinned to Minimum instead. The
                // successful assignment fires OnNudYMinValueChanged, which moves the axis.
                nudYMin.NumericUpDownWithEnter.Value = nudYMin.NumericUpDownWithEnter.Minimum;
            }
        }

        /// <summary>
        /// Set max value of y1 axis, adding a minimal surplus
        /// </summary>
        /// <param name="max">y1 axis max value incl. minimal surplus</param>
        private void SetYMax(double max, bool withSurplus)
        {
            // Surplus is 10 % of the distance from the current box min up to max, added above max.
            // Example with factor 1 and increment 10: min box 0, max 95 gives 9.5, max2 = 104.5
            // and a box value of 110.
            double surplus = 0;
            if (withSurplus)
            {
                // Absolute values in both methods put the surplus outside the data range even when
                // min is above max.
                surplus = 0.1 * (max - (double)nudYMin.NumericUpDownWithEnter.Value / yAxisUnitFactor);
            }
            double max2 = max + Math.Abs(surplus);

            int inc = (int)nudYMax.NumericUpDownWithEnter.Increment;
            try
            {
                // The value is rounded up to a multiple of the increment. Example: 1234.5 with an
                // increment of 10 gives 1240.
                nudYMax.NumericUpDownWithEnter.Value = (int)Math.Ceiling((max2 * yAxisUnitFactor) / inc) * inc;
            }
            catch (ArgumentOutOfRangeException)
            {
                // An out-of-range maximum is pinned to the box's Maximum.
                nudYMax.NumericUpDownWithEnter.Value = nudYMax.NumericUpDownWithEnter.Maximum;
            }
        }

        /// <summary>
        /// Set min value of y2 axis, adding a minimal surplus
        /// </summary>
        /// <param name="min">y2 axis min value incl. minimal surplus</param>
        private void SetY2Min(double min, bool withSurplus)
        {
            // Same calculation as SetYMin, but with the y2 boxes and y2AxisUnitFactor. Example
            // with factor 1: max box 100, min 20 gives a surplus of 8 and a box value of 12.
            double surplus = 0;
            if (withSurplus)
            {
                surplus = 0.1 * ((double)nudY2Max.NumericUpDownWithEnter.Value / y2AxisUnitFactor - min);
            }
            double min2 = min - Math.Abs(surplus);

            int inc = (int)nudY2Min.NumericUpDownWithEnter.Increment;
            try
            {
                // The value is rounded down to a multiple of the y2 increment, which is 1.
                nudY2Min.NumericUpDownWithEnter.Value = (int)Math.Floor((min2 * y2AxisUnitFactor) / inc) * inc;
            }
            catch (ArgumentOutOfRangeException)
            {
                nudY2Min.NumericUpDownWithEnter.Value = nudY2Min.NumericUpDownWithEnter.Minimum;
            }
        }

        /// <summary>
        /// Set max value of y2 axis, adding a minimal surplus
        /// </summary>
        /// <param name="max">y2 axis max value incl. minimal surplus</param>
        private void SetY2Max(double max, bool withSurplus)
        {
            // Same calculation as SetYMax for y2. Example with factor 1: min box 0, max 50 gives
            // 55.
            double surplus = 0;
            if (withSurplus)
            {
                surplus = 0.1 * (max - (double)nudY2Min.NumericUpDownWithEnter.Value / y2AxisUnitFactor);
            }
            double max2 = max + Math.Abs(surplus);

            int inc = (int)nudY2Max.NumericUpDownWithEnter.Increment;
            try
            {
                // Rounds up so the maximum data value stays inside the axis. An out-of-range
                // result is pinned to Maximum below.
                nudY2Max.NumericUpDownWithEnter.Value = (int)Math.Ceiling((max2 * y2AxisUnitFactor) / inc) * inc;
            }
            catch (ArgumentOutOfRangeException)
            {
                nudY2Max.NumericUpDownWithEnter.Value = nudY2Max.NumericUpDownWithEnter.Maximum;
            }
        }

        /// <summary>
        /// Writes the chosen range text back to propGUI before reading PlotAxisXMin, PlotAxisXSpan
        /// and PlotAxisXUnitFactor from it. That order must be kept for the new choice to take
        /// effect.
        /// </summary>
        private void OnXAxisChanged(object sender, EventArgs e)
        {
            string selection = ((ToolStripComboBox)sender).SelectedItem.ToString();
            this.propGUI.XSelection = selection;
            // Holds the same lock as AddRawDataSegment, so no segment is plotted with a mix of old
            // and new x scaling.
            lock (setting)
            {
                plot.XAxes[this.xAxisID].Min = propGUI.PlotAxisXMin * propGUI.PlotAxisXUnitFactor;
                plot.XAxes[this.xAxisID].Span = propGUI.PlotAxisXSpan * propGUI.PlotAxisXUnitFactor;
                // Samples appended after this point use the new factor for their x positions.
                this.xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
            }
        }


        /// <summary>
        /// Moves only the axis minimum and keeps the maximum. The span grows by the amount the min
        /// dropped. Example with factor 1: axis min 0, span 100, box -50 gives a change of 50, a
        /// span of 150 and a max that stays at 100.
        /// </summary>
        private void OnNudYMinValueChanged(object sender, EventArgs e)
        {
            // y1 axis specific stuff
            double yAxisMinValueChange = (plot.YAxes[this.yAxisID].Min / this.yAxisUnitFactor) - ((double)((NumericUpDown)sender).Value / this.yAxisUnitFactor);
            double yAxisSpan = plot.YAxes[this.yAxisID].Span / this.yAxisUnitFactor + yAxisMinValueChange;

            this.YMin = ((double)((NumericUpDown)sender).Value / this.yAxisUnitFactor);
            this.YSpan = yAxisSpan;

            // Records the new bounds in axis units, the quantities the bounds-changed checks
            // compare with.
            this.lastYMin = YMin * this.yAxisUnitFactor;
            this.lastYMax = (YMin + YSpan) * this.yAxisUnitFactor;
        }

        /// <summary>
        /// Moves only the axis maximum and keeps the minimum. The span shrinks by the amount the
        /// max dropped. Example with factor 1: axis min 0, span 100, box 80 gives a change of 20
        /// and a span of 80.
        /// </summary>
        private void OnNudYMaxValueChanged(object sender, EventArgs e)
        {
            // y axis1 specific stuff
            double yAxisCurrentMaxValue = plot.YAxes[this.yAxisID].Min / this.yAxisUnitFactor + plot.YAxes[this.yAxisID].Span / this.yAxisUnitFactor;
            double yAxisMaxValueChange = yAxisCurrentMaxValue - ((double)((NumericUpDown)sender).Value / this.yAxisUnitFactor);
            double yAxisSpan = plot.YAxes[this.yAxisID].Span / this.yAxisUnitFactor - yAxisMaxValueChange;

            // The minimum is reapplied from the min box, so the axis min and the box agree after a
            // max edit.
            this.YMin = (double)nudYMin.NumericUpDownWithEnter.Value / this.yAxisUnitFactor;
            yAxisCurrentMaxValue = ((double)((NumericUpDown)sender).Value / this.yAxisUnitFactor);
            this.YSpan = yAxisSpan;

            this.lastYMin = YMin * this.yAxisUnitFactor;
            // The recorded max is the typed value converted back to axis units.
            this.lastYMax = yAxisCurrentMaxValue * this.yAxisUnitFactor;
        }

        /// <summary>
        /// The y2 version of the min handler. Example with factor 1: axis min 10, span 20, box 0
        /// gives a span of 30, and the max stays at 30.
        /// </summary>
        private void OnNudY2MinValueChanged(object sender, EventArgs e)
        {
            // y2 axis specific stuff
            double yAxisMinValueChange = (plot.YAxes[this.y2AxisID].Min / this.y2AxisUnitFactor) - ((double)((NumericUpDown)sender).Value / this.y2AxisUnitFactor);
            double yAxisSpan = plot.YAxes[this.y2AxisID].Span / this.y2AxisUnitFactor + yAxisMinValueChange;

            this.Y2Min = ((double)((NumericUpDown)sender).Value / this.y2AxisUnitFactor);
            this.Y2Span = yAxisSpan;

            this.lastY2Min = Y2Min * this.y2AxisUnitFactor;
            this.lastY2Max = (Y2Min + Y2Span) * this.y2AxisUnitFactor;
        }

        /// <summary>
        /// The y2 version of the max handler. It keeps Y2Min from the min box and sets the span so
        /// the top lands on the typed value.
        /// </summary>
        private void OnNudY2MaxValueChanged(object sender, EventArgs e)
        {
            // y axis2 specific stuff       
            double yAxisCurrentMaxValue = plot.YAxes[this.y2AxisID].Min / this.y2AxisUnitFactor + plot.YAxes[this.y2AxisID].Span / this.y2AxisUnitFactor;
            double yAxisMaxValueChange = yAxisCurrentMaxValue - ((double)((NumericUpDown)sender).Value / this.y2AxisUnitFactor);
            double yAxisSpan = plot.YAxes[this.y2AxisID].Span / this.y2AxisUnitFactor - yAxisMaxValueChange;

            this.Y2Min = (double)nudY2Min.NumericUpDownWithEnter.Value / this.y2AxisUnitFactor;
            yAxisCurrentMaxValue = ((double)((NumericUpDown)sender).Value / this.y2AxisUnitFactor);
            this.Y2Span = yAxisSpan;

            this.lastY2Min = Y2Min * this.y2AxisUnitFactor;
            this.lastY2Max = yAxisCurrentMaxValue * this.y2AxisUnitFactor;
        }

        /// <summary>
        /// Toggles the plot library's own tool strip and keeps the button's check state in step
        /// with its visibility.
        /// </summary>
        private void OnButtonEditPlot(object sender, EventArgs e)
        {
            if (buttonEditPlot.CheckState == CheckState.Unchecked)
            {
                buttonEditPlot.CheckState = CheckState.Checked;
                this.IocompToolStripVisible = true;
            }
            else
            {
                buttonEditPlot.CheckState = CheckState.Unchecked;
                this.IocompToolStripVisible = false;
            }
        }


        // for longterm call version
        public void AddRawDataSegment(int chID, long timeStamp, int[] data, long tick)
        {
            // Only channels mapped to a y trace are drawn on y. The same chID is checked again
            // against the y2 map below, so a channel in both maps is appended to both traces.
            if (this.channelsY.ContainsKey(chID))
            {

                int traceKey = this.channelsY[chID];
                if (this.traces.ContainsKey(traceKey))
                {
                    // lock, so that e.g. query from the zooming can be handled
                    lock (this.setting)
                    {
                        // Begin and end update bracket all the AddXY calls, so the plot redraws
                        // once per segment instead of once per point.
                        this.PlotBeginUpdate();
                        // Samples are spaced by tick from the segment's timestamp. Example:
                        // timestamp 1000, tick 10 and three samples give times 1000, 1010 and
                        // 1020, each scaled by xAxisUnitFactor.
                        currTime = timeStamp;
                        this.minChanged = false;
                        this.maxChanged = false;
                        PlotChannelTrace theTrace = this.GetTrace(traceKey);
                        for (int i = 0; i < data.Length; i++)
                        {
                            // Extremes are compared in raw data units, so yMin and yMax are
                            // divided by no factor later. SetYMin applies yAxisUnitFactor itself.
                            if (data[i] < yMin)
                            {
                                yMin = data[i];
                                this.minChanged = true;
                            }
                            
                            if (data[i] > yMax)
                            {
                                yMax = data[i];
                                this.maxChanged = true;
                            }
                            // x and y are converted to axis units at insertion. Changing a unit
                            // factor affects only samples added afterwards.
                            theTrace.AddXY(xAxisUnitFactor * currTime, yAxisUnitFactor * data[i]);
                            currTime += tick;
                        }

                        // ! Calculation for enlargement of the Range is too rude !! 
                        // but additional surplus overdid the intention of zero passage
                        // therefore use surplus in controls only (method SetYMin ...)
                        if (this.enableMin && this.minChanged)
                        {
                            // No surplus is added while data streams in, so the box follows the
                            // exact extreme, rounded to the increment. The assignment in SetYMin
                            // then moves the axis through the ValueChanged handler.
                            try
                            {
                                this.SetYMin(yMin, false);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                        }
                        if (this.enableMax && this.maxChanged)
                        {
                            try
                            {
                                this.SetYMax(yMax, false);
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                            }
                        }
                        this.PlotEndUpdate();
                    }
                }
            }

            // The y2 pass restarts the time at timestamp and runs the same extreme tracking
            // against y2Min and y2Max with y2AxisUnitFactor.
            if (this.channelsY2.ContainsKey(chID))
            {

                int traceKey = this.channelsY2[chID];
                if (this.traces.ContainsKey(traceKey))
                {
                    lock (this.setting)
                    {
                        this.PlotBeginUpdate();
                        // The y2 pass resets currTime, so its x values match the y pass for the
                        // same segment.
                        currTime = timeStamp;
                        this.minChanged2 = false;
                        this.maxChanged2 = false;
                        PlotChannelTrace theTrace = this.GetTrace(traceKey);
                        for (int i = 0; i < data.Length; i++)
                        {
                            if (data[i] < y2Min)
                            {
                                y2Min = data[i];
                                this.minChanged2 = true;
                            }
                            if (data[i] > y2Max)
                            {
                                y2Max = data[i];
                                this.maxChanged2 = true;
                            }
                            theTrace.AddXY(xAxisUnitFactor * currTime, y2AxisUnitFactor * data[i]);
                            currTime += tick;
                        }
                        // Here the plot update ends before the y2 boxes are touched. The y2 bound
                        // updates therefore come after the segment's points are committed, while
                        // still inside the lock.
                        this.PlotEndUpdate();
                        // Runs only when tracking for that bound is enabled and this segment
                        // produced a new extreme. Both SetY2Min and SetY2Max round to whole units
                        // and clamp to the box limits.
                        if (this.enableMin2 && this.minChanged2)
                        {
                            this.SetY2Min(y2Min, false);
                        }
                        if (this.enableMax2 && this.maxChanged2)
                        {
                            this.SetY2Max(y2Max, false);
                        }
                    }
                }
            }
        }
    }
}
