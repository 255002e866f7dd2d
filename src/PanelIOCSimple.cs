/*
 * Hosts an Iocomp plot in a panel with a bottom toolbar for zoom-box, zoom-undo and plot-edit
 * actions, and keeps the plot's axes in step with a shared PropertyGUIMode settings object. Axis
 * minima and spans are stored in propGUI in display units and are multiplied by the matching unit
 * factor each time they are pushed to the plot. Initialize builds the toolbar, fixes the axis
 * styling and then calls UpdateUI, which re-applies colours, labels and ranges from propGUI inside
 * the shared setting lock. Channels are added as XY traces coloured from propGUI's pool and fed
 * one point at a time through AddXY.
 */
using Iocomp.Instrumentation.Plotting;
using Iocomp.Instrumentation.Plotting.Types;
using Iocomp.Classes;
using Iocomp.Types;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Robo2DataDisplay
{
    public class PanelIOCSimple : PanelIOC
    {
        /// <summary>
        /// Settings object shared with the caller; every axis range, colour and label shown here is
        /// read from it, so changes made elsewhere appear only after UpdateUI or the range setters
        /// run.
        /// </summary>
        protected PropertyGUIMode propGUI;

        private ToolStripButton buttonZoomBox;
        private ToolStripButton buttonZoomUndo;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton buttonEditPlot;

        /// <summary>
        /// Axis ranges saved when zoom-box mode starts, so that undo can restore the view as it was
        /// before zooming.
        /// </summary>
        private double zoomBoxUndoXMin;
        private double zoomBoxUndoXSpan;
        private double zoomBoxUndoYMin;
        private double zoomBoxUndoYSpan;

        /// <summary>
        /// Stored in display units; the plot receives the product with the unit factor, so XMin = 5
        /// with a factor of 0.001 sets the axis Min to 0.005.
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
        /// The assigned string is not read; any assignment re-applies the stored X minimum, span
        /// and unit factor under the setting lock.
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
        /// propGUI must be set before Initialize, because the toolbar and axis setup read colours,
        /// unit factors and the scale type from it.
        /// </summary>
        public PanelIOCSimple(PropertyGUIMode propGUI)
        {
            this.propGUI = propGUI;
            Initialize();
        }

        private void Initialize()
        {
            // Items appear on the toolbar in the order they are added: zoom box, zoom undo, a
            // separator, then edit plot.
            int indexToolbar = AddToolStrip(DockStyle.Bottom, false);
            buttonZoomBox = new ToolStripButton();
            buttonZoomBox.ToolTipText = "Zoom Box";
            buttonZoomBox.Image = Properties.Resources.IOToolBarZoomBox;
            buttonZoomBox.Click += OnButtonZoomBoxClick;
            AddToolStripItem(indexToolbar, buttonZoomBox);
            buttonZoomUndo = new ToolStripButton();
            buttonZoomUndo.ToolTipText = "Undo Zoom";
            buttonZoomUndo.Image = Properties.Resources.ToolbarResetAxis;
            buttonZoomUndo.Click += OnButtonZoomUndoClick;
            AddToolStripItem(indexToolbar, buttonZoomUndo);
            toolStripSeparator1 = new ToolStripSeparator();
            AddToolStripItem(indexToolbar, toolStripSeparator1);
            buttonEditPlot = new ToolStripButton();
            buttonEditPlot.ToolTipText = "Edit Plot";
            buttonEditPlot.Image = Properties.Resources.ToolbarShowHide;
            buttonEditPlot.Click += OnButtonEditPlot;
            AddToolStripItem(indexToolbar, buttonEditPlot);

            BackColor = propGUI.ViewBackColor;
            // Cached unit factors are set here as well, so they are valid before UpdateUI runs.
            xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
            yAxisUnitFactor = propGUI.PlotAxisYUnitFactor;
            plot.BackColor = BackColor;
            plot.UpdateFrameRate = 5;
            plot.XAxes[xAxisID].Visible = true;
            // The X axis cannot be edited by the user, while the Y axis below can.
            plot.XAxes[xAxisID].UserCanEdit = false;
            ((TextFormatDouble)plot.XAxes[xAxisID].ScaleDisplay.TextFormatting).PrecisionStyle = PrecisionStyle.Scientific;
            plot.XAxes[xAxisID].Title.Visible = true;
            plot.XAxes[xAxisID].Tracking.Enabled = false;
            plot.XAxes[xAxisID].Tracking.Style = PlotTrackingStyle.None;
            plot.XAxes[xAxisID].Title.MarginOuter = 0;
            // The X scale type comes from the settings; the Y axis scale type is left unchanged.
            plot.XAxes[xAxisID].ScaleType = TranslateScaleTypeSelectors(propGUI.PlotAxisXScaleType);

            plot.YAxes[yAxisID].Visible = true;
            plot.YAxes[yAxisID].UserCanEdit = true;
            ((TextFormatDouble)plot.YAxes[yAxisID].ScaleDisplay.TextFormatting).PrecisionStyle = PrecisionStyle.Scientific;
            plot.YAxes[yAxisID].Title.Visible = true;
            plot.YAxes[yAxisID].Tracking.Enabled = false;
            plot.YAxes[yAxisID].Title.MarginOuter = 0;
            plot.YAxes[yAxisID].Title.MarginSpacing = 0;

            // Applies the colour, label and range settings that Initialize itself does not set.
            UpdateUI();
        }

        /// <summary>
        /// Only Log10 maps to a logarithmic scale; every other setting value falls back to Linear.
        /// </summary>
        private ScaleType TranslateScaleTypeSelectors(PropertyGUI.ScaleType scaleType)
        {
            if (scaleType == PropertyGUI.ScaleType.Log10)
                return ScaleType.Log10;
            return ScaleType.Linear;
        }

        private void OnButtonZoomBoxClick(object sender, EventArgs e)
        {
            // While already checked, further clicks do nothing, so the saved pre-zoom ranges are
            // not overwritten by a zoomed view.
            if (!buttonZoomBox.Checked)
            {
                buttonZoomBox.Checked = true;
                zoomBoxUndoXMin = plot.XAxes[xAxisID].Min;
                zoomBoxUndoXSpan = plot.XAxes[xAxisID].Span;
                zoomBoxUndoYMin = plot.YAxes[yAxisID].Min;
                zoomBoxUndoYSpan = plot.YAxes[yAxisID].Span;
                plot.ToolBarAdapter.DoButtonClickZoomBox();
            }
        }

        /// <summary>
        /// Acts only while zoom-box mode is on; the saved ranges are restored first and then the
        /// same adapter action used on entry is invoked again.
        /// </summary>
        private void OnButtonZoomUndoClick(object sender, EventArgs e)
        {
            if (buttonZoomBox.Checked)
            {
                buttonZoomBox.Checked = false;
                plot.XAxes[xAxisID].Min = zoomBoxUndoXMin;
                plot.XAxes[xAxisID].Span = zoomBoxUndoXSpan;
                plot.YAxes[yAxisID].Min = zoomBoxUndoYMin;
                plot.YAxes[yAxisID].Span = zoomBoxUndoYSpan;
                plot.ToolBarAdapter.DoButtonClickZoomBox();
            }
        }

        private void OnButtonEditPlot(object sender, EventArgs e)
        {
            // Toggles the button's check state and shows the Iocomp toolbar exactly while the
            // button is checked.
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

        /// <summary>
        /// Adds an unnamed XY trace in the next unused colour from the settings and returns the
        /// value AddTraceXY gives back.
        /// </summary>
        public int AddChannel()
        {
            return AddTraceXY("", propGUI.GetNextUnusedColor());
        }

        /// <summary>
        /// Resetting the used colours last lets the next AddChannel start again from the beginning
        /// of the colour pool.
        /// </summary>
        public void RemoveChannels()
        {
            RemoveTraces();
            RemoveChAnnotations();
            propGUI.ResetUsedColor();
        }

        /// <summary>
        /// channel indexes plot.Channels directly, with no range check here.
        /// </summary>
        public void AddXY(int channel, double x, double y)
        {
            plot.Channels[channel].AddXY(x, y);
        }

        public void UpdateUI()
        {
            // Held for the whole update so that XRange and other users of the setting lock do not
            // interleave with it.
            lock (setting)
            {
                PaddingControls = propGUI.ViewPadding;
                // BeginUpdate and EndUpdate group all property changes into a single redraw.
                plot.BeginUpdate();
                plot.BackColor = propGUI.ViewBackColor;
                plot.DefaultGridLineColor = propGUI.PlotGridLineColor;
                plot.DataViews[viewID].FillInside.Brush.SolidColor = propGUI.PlotBackColor;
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
                plot.EndUpdate();
                // The cached unit factors are refreshed only after the axes have been set from the
                // same values.
                xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
                yAxisUnitFactor = propGUI.PlotAxisYUnitFactor;
            }
        }

        /// <summary>
        /// Dashed black crosshair made of two annotation lines: a horizontal line at y = 0 across
        /// the first X axis range and a vertical line at x = 0 across the first Y axis range.
        /// </summary>
        private class HelpLineCross
        {
            private Plot plot;

            private PlotAnnotationLine xLine;
            private PlotAnnotationLine yLine;

            /// <summary>
            /// The getter reads only the horizontal line; the setter keeps both lines the same.
            /// </summary>
            private Color LineColor
            {
                get { return xLine.Pen.Color; }
                set
                {
                    xLine.Pen.Color = value;
                    yLine.Pen.Color = value;
                }
            }

            private PlotPenStyle LineStyle
            {
                get { return xLine.Pen.Style; }
                set
                {
                    xLine.Pen.Style = value;
                    yLine.Pen.Style = value;
                }
            }

            private double LineThickness
            {
                get { return xLine.Pen.Thickness; }
                set
                {
                    xLine.Pen.Thickness = value;
                    yLine.Pen.Thickness = value;
                }
            }

            public HelpLineCross(Plot plot)
            {
                this.plot = plot;
                // Must run before the style properties are set, because their setters dereference
                // both lines.
                CreateAndAdd();
                LineColor = Color.Black;
                LineStyle = PlotPenStyle.Dash;
                LineThickness = 1.5;
            }

            private void CreateAndAdd()
            {
                xLine = new PlotAnnotationLine();
                // Uses axis index 0 rather than the panel's axis IDs.
                xLine.Point1X = plot.XAxes[0].Min;
                xLine.Point1Y = 0;
                xLine.Point2X = plot.XAxes[0].Max;
                xLine.Point2Y = 0;
                xLine.Visible = true;
                yLine = new PlotAnnotationLine();
                yLine.Point1X = 0;
                yLine.Point1Y = plot.YAxes[0].Min;
                yLine.Point2X = 0;
                yLine.Point2Y = plot.YAxes[0].Max;
                yLine.Visible = true;

                plot.Annotations.Add(xLine);
                plot.Annotations.Add(yLine);
            }

            /// <summary>
            /// Call after an axis range changes so the lines again span the full visible range; the
            /// crossing point stays at the origin.
            /// </summary>
            public void Update()
            {
                xLine.Point1X = plot.XAxes[0].Min;
                xLine.Point2X = plot.XAxes[0].Max;
                yLine.Point1Y = plot.YAxes[0].Min;
                yLine.Point2Y = plot.YAxes[0].Max;
            }

            /// <summary>
            /// Takes both lines off the plot; the lines themselves are kept by this object.
            /// </summary>
            public void RemoveFromPlot()
            {
                plot.Annotations.Remove(xLine);
                plot.Annotations.Remove(yLine);
            }
        }
    }
}
