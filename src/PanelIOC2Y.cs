/*
 * Plot panel with a second Y axis docked on the right, plus two maps from caller channel IDs to
 * plot trace IDs, one per Y axis. Axis ranges are kept in the PropertyGUI2Y object in display
 * units and sent to the plot multiplied by each axis's unit factor. The constructor runs
 * Initialize, which configures the three axes, adds the right axis to the plot's Y axes and then
 * calls UpdateUI for colors, labels and ranges. The Y2 properties and AddTraceY2 depend on the
 * y2AxisID set in that step. A channel must be added before it can be cleared or removed; repeated
 * and unknown IDs are ignored.
 */
using System;
using System.Collections.Generic;
using Iocomp.Classes;
using Iocomp.Types;

namespace Robo2DataDisplay
{
    public class PanelIOC2Y : PanelIOC
    {
        protected PropertyGUI2Y propGUI;
        /// <summary>
        /// Created with the panel and added to the plot's Y axes in Initialize.
        /// </summary>
        protected PlotYAxis y2Axis = new PlotYAxis();
        /// <summary>
        /// Key is the caller's channel ID, value is the plot trace ID returned by AddTrace; left Y
        /// axis traces only.
        /// </summary>
        protected Dictionary<int, int> channelsY = new Dictionary<int, int>();
        /// <summary>
        /// Same mapping for traces bound to the right Y axis through AddTraceY2.
        /// </summary>
        protected Dictionary<int, int> channelsY2 = new Dictionary<int, int>();

        /// <summary>
        /// Holds -1 until Initialize copies the factor from propGUI.
        /// </summary>
        protected double y2AxisUnitFactor = -1;
        /// <summary>
        /// Holds -1 until Initialize adds y2Axis to the plot and stores the returned index.
        /// </summary>
        protected int y2AxisID = -1;
        protected double lastY2Min = 0;
        protected double lastY2Max = 0;

        public PanelIOC2Y(PropertyGUI2Y propGUI)
        {
            this.propGUI = propGUI;
            Initialize();
        }

        /// <summary>
        /// Getter returns the stored display value; setter stores it and sets the axis minimum to
        /// that value times the X unit factor, e.g. 5 with a factor of 1000 gives 5000.
        /// </summary>
        public long XMin
        {
            get
            {
                return this.propGUI.PlotAxisXMin;
            }

            set
            {
                this.propGUI.PlotAxisXMin = value;
                // Reads back from propGUI instead of using value, so the axis gets the value as
                // propGUI holds it after the assignment.
                this.plot.XAxes[xAxisID].Min = this.propGUI.PlotAxisXMin * this.propGUI.PlotAxisXUnitFactor;
            }
        }

        public long XSpan
        {

            get
            {
                return this.propGUI.PlotAxisXSpan;
            }
            set
            {
                this.propGUI.PlotAxisXSpan = value;
                this.plot.XAxes[xAxisID].Span = this.propGUI.PlotAxisXSpan * this.propGUI.PlotAxisXUnitFactor;
            }
        }

        /// <summary>
        /// Write-only: hands the selection text to propGUI, then reads back min, span and unit
        /// factor, so whatever the selection changed in them reaches the axis.
        /// </summary>
        public string XRange
        {
            set
            {
                this.propGUI.XSelection = value;

                //-- Let's sync the X axis access
                lock (this.setting)
                {
                    this.plot.XAxes[xAxisID].Min = this.propGUI.PlotAxisXMin * this.propGUI.PlotAxisXUnitFactor;
                    this.plot.XAxes[xAxisID].Span = this.propGUI.PlotAxisXSpan * this.propGUI.PlotAxisXUnitFactor;
                    this.xAxisUnitFactor = this.propGUI.PlotAxisXUnitFactor;
                }
            }
        }

        /// <summary>
        /// Same store-then-scale pattern as XMin, but with double values and the Y unit factor.
        /// </summary>
        public double YMin
        {
            get
            {
                return this.propGUI.PlotAxisYMin;
            }

            set
            {
                this.propGUI.PlotAxisYMin = value;
                this.plot.YAxes[yAxisID].Min = this.propGUI.PlotAxisYMin * this.propGUI.PlotAxisYUnitFactor;
            }
        }

        public double YSpan
        {
            get
            {
                return this.propGUI.PlotAxisYSpan;
            }

            set
            {
                this.propGUI.PlotAxisYSpan = value;
                this.plot.YAxes[yAxisID].Span = this.propGUI.PlotAxisYSpan * this.propGUI.PlotAxisYUnitFactor;
            }
        }

        /// <summary>
        /// Writes through y2AxisID, which is only valid after Initialize has added the right axis.
        /// </summary>
        public double Y2Min
        {
            get
            {
                return this.propGUI.PlotAxisY2Min;
            }

            set
            {
                this.propGUI.PlotAxisY2Min = value;
                this.plot.YAxes[this.y2AxisID].Min = this.propGUI.PlotAxisY2Min * this.propGUI.PlotAxisY2UnitFactor;
            }
        }

        public double Y2Span
        {
            get
            {
                return this.propGUI.PlotAxisY2Span;
            }

            set
            {
                this.propGUI.PlotAxisY2Span = value;
                this.plot.YAxes[this.y2AxisID].Span = this.propGUI.PlotAxisY2Span * this.propGUI.PlotAxisY2UnitFactor;
            }
        }

        /// <summary>
        /// Order matters: unit factors are saved first, the right axis must be added before
        /// UpdateUI, because UpdateUI writes to YAxes[y2AxisID].
        /// </summary>
        private void Initialize()
        {
            //-- set default colors
            this.BackColor = propGUI.ViewBackColor;

            this.xAxisUnitFactor = propGUI.PlotAxisXUnitFactor;
            this.yAxisUnitFactor = propGUI.PlotAxisYUnitFactor;
            this.y2AxisUnitFactor = propGUI.PlotAxisY2UnitFactor;

            // Make the rendering slower to avoid CPU overload
            this.plot.UpdateFrameRate = 2;

            // ===============================
            // === IOC X AXIS CONFIGURTATION
            // ===============================
            //-------------------------------
            // ... Iocomp::PlotAxes
            //-------------------------------
            this.plot.XAxes[this.xAxisID].Visible = true;
            this.plot.XAxes[this.xAxisID].UserCanEdit = false;    // ... disable edit capabilities of the property form
            ((TextFormatDouble)(this.plot.XAxes[this.xAxisID].ScaleDisplay.TextFormatting)).PrecisionStyle = PrecisionStyle.Fixed4;
            this.plot.XAxes[this.xAxisID].Title.Visible = true;
            this.plot.XAxes[this.xAxisID].Tracking.Enabled = false;
            this.plot.XAxes[this.xAxisID].Tracking.Style = PlotTrackingStyle.ValuesAndTimeCompact;


            // ===============================
            // === IOC Y AXIS CONFIGURATION
            // ===============================
            //-------------------------------
            // ... Iocomp::PlotAxes
            //-------------------------------
            this.plot.YAxes[this.yAxisID].Visible = true;
            // Both Y axes allow editing from the property form while the X axis does not.
            this.plot.YAxes[this.yAxisID].UserCanEdit = true;
            ((TextFormatDouble)(this.plot.YAxes[this.yAxisID].ScaleDisplay.TextFormatting)).PrecisionStyle = PrecisionStyle.Fixed4;
            this.plot.YAxes[this.yAxisID].Title.Visible = true;
            this.plot.YAxes[this.yAxisID].Tracking.Enabled = false;


            // ================================
            // === IOC Y2 AXIS CONFIGURATION
            // ================================
            //-------------------------------
            // ... Iocomp::PlotAxes
            //-------------------------------
            this.y2Axis.DockSide = AlignmentQuadSide.Right;
            // Add returns the index of the new axis; every later right-axis access goes through
            // this stored index.
            this.y2AxisID = this.plot.YAxes.Add(this.y2Axis);
            this.plot.YAxes[this.y2AxisID].Visible = true;
            this.plot.YAxes[this.y2AxisID].UserCanEdit = true;
            ((TextFormatDouble)(this.plot.YAxes[this.y2AxisID].ScaleDisplay.TextFormatting)).PrecisionStyle = PrecisionStyle.Fixed4;
            this.plot.YAxes[this.y2AxisID].Title.Visible = true;
            this.plot.YAxes[this.y2AxisID].Tracking.Enabled = false;


            //-------------------------------
            // ... Update form
            //-------------------------------
            this.UpdateUI(propGUI);
        }

        //-----------------------------------------------------------
        //-- update UI
        //-----------------------------------------------------------
        private void UpdateUI(PropertyGUI2Y p)
        {
            //-- update Padding Property
            this.PaddingControls = p.ViewPadding;

            // Every plot and axis change below sits between PlotBeginUpdate and PlotEndUpdate.
            this.PlotBeginUpdate();

            //-- PLOT
            this.plot.BackColor = p.ViewBackColor;
            this.plot.DefaultGridLineColor = p.PlotGridLineColor;
            this.plot.DataViews[viewID].FillInside.Brush.SolidColor = p.PlotBackColor;

            //-- X AXIS
            this.plot.XAxes[this.xAxisID].Tracking.RestoreValuesOnResume = false;
            this.plot.XAxes[this.xAxisID].TitleText = p.PlotAxisXLabel;
            this.plot.XAxes[this.xAxisID].Color = p.PlotAxisXColor;
            // Min and span go to the plot in plot units: min 10 and span 100 with a factor of 1000
            // become 10000 and 100000.
            this.plot.XAxes[this.xAxisID].Min = p.PlotAxisXMin * p.PlotAxisXUnitFactor;
            this.plot.XAxes[this.xAxisID].Span = p.PlotAxisXSpan * p.PlotAxisXUnitFactor;

            //-- Y AXIS
            this.plot.YAxes[this.yAxisID].Tracking.RestoreValuesOnResume = false;
            this.plot.YAxes[this.yAxisID].TitleText = p.PlotAxisYLabel;
            this.plot.YAxes[this.yAxisID].Color = p.PlotAxisYColor;
            this.plot.YAxes[this.yAxisID].Min = p.PlotAxisYMin * p.PlotAxisYUnitFactor;
            this.plot.YAxes[this.yAxisID].Span = p.PlotAxisYSpan * p.PlotAxisYUnitFactor;

            //-- Y2 AXIS
            this.plot.YAxes[this.y2AxisID].Tracking.RestoreValuesOnResume = false;
            this.plot.YAxes[this.y2AxisID].TitleText = p.PlotAxisY2Label;
            this.plot.YAxes[this.y2AxisID].Color = p.PlotAxisY2Color;
            this.plot.YAxes[this.y2AxisID].Min = p.PlotAxisY2Min * p.PlotAxisY2UnitFactor;
            this.plot.YAxes[this.y2AxisID].Span = p.PlotAxisY2Span * p.PlotAxisY2UnitFactor;

            this.PlotEndUpdate();

            //-- save unit factors
            this.xAxisUnitFactor = p.PlotAxisXUnitFactor;
            this.yAxisUnitFactor = p.PlotAxisYUnitFactor;
            this.y2AxisUnitFactor = p.PlotAxisY2UnitFactor;
        }

        #region ADD/FINDING ITEMS

        /// <summary>
        /// Ignored when chID is already mapped, so a second call neither adds a trace nor changes
        /// its color; the new trace takes the Y axis color from propGUI.
        /// </summary>
        public void AddChannel(int chID)
        {
            if (!this.channelsY.ContainsKey(chID))
            {
                // Assign the channel to a structure in Plot
                int traceID = this.AddTrace("", this.propGUI.PlotAxisYColor);
                this.channelsY.Add(chID, traceID);
            }
        }

        /// <summary>
        /// Same as AddChannel(int) but with a caller-chosen trace color.
        /// </summary>
        public void AddChannel(int chID, System.Drawing.Color channelColor)
        {
            if (!this.channelsY.ContainsKey(chID))
            {
                // Assign the channel to a structure in Plot
                int traceID = this.AddTrace("", channelColor);
                this.channelsY.Add(chID, traceID);
            }
        }

        /// <summary>
        /// Removes the plot trace first, then the mapping; an unknown chID does nothing.
        /// </summary>
        public void RemoveChannel(int chID)
        {
            if (this.channelsY.ContainsKey(chID))
            {
                // Retrieve the traceID in Plot
                int traceID = this.channelsY[chID];
                // Remove the structure in Plot
                this.RemoveTrace(traceID);
                // Remove the channelID in the local dictionary
                this.channelsY.Remove(chID);
            }
        }

        public void RemoveChannels()
        {
            // Keys are copied to a list because RemoveChannel deletes entries, and a Dictionary
            // cannot change while it is being enumerated.
            foreach (int chID in new List<int>(this.channelsY.Keys))
            {
                this.RemoveChannel(chID);
            }
        }

        /// <summary>
        /// Keeps the trace and its mapping but empties the trace's data through
        /// GetTrace(traceID).Clear().
        /// </summary>
        public void ClearChannel(int chID)
        {
            if (this.channelsY.ContainsKey(chID))
            {
                // Retrieve the traceID in Plot
                int traceID = this.channelsY[chID];
                // Clear the trace

                this.GetTrace(traceID).Clear();
            }
        }

        public void ClearChannels()
        {
            // Enumerating channelsY directly works here because ClearChannel leaves the dictionary
            // itself unchanged.
            foreach (KeyValuePair<int, int> pair in this.channelsY)
            {
                int chID = pair.Key;
                this.ClearChannel(chID);
            }
        }

        /// <summary>
        /// Uses AddTraceY2, which binds the new trace to the right axis, with the Y2 color from
        /// propGUI.
        /// </summary>
        public void AddChannelY2(int chID)
        {
            if (!this.channelsY2.ContainsKey(chID))
            {
                // Assign the channel to a structure in Plot
                int traceID = this.AddTraceY2("", this.propGUI.PlotAxisY2Color);
                this.channelsY2.Add(chID, traceID);
            }
        }

        public void AddChannelY2(int chID, System.Drawing.Color channelColor)
        {
            if (!this.channelsY2.ContainsKey(chID))
            {
                // Assign the channel to a structure in Plot
                int traceID = this.AddTraceY2("", channelColor);
                this.channelsY2.Add(chID, traceID);
            }
        }

        /// <summary>
        /// The label becomes the trace name and is also stored in chLabels under the trace ID.
        /// </summary>
        public void AddChannelY2(int chID, string label, System.Drawing.Color channelColor)
        {
            if (!this.channelsY2.ContainsKey(chID))
            {
                // Assign the channel to a structure in Plot
                int traceID = this.AddTraceY2(label, channelColor);
                this.channelsY2.Add(chID, traceID);
            }
        }

        /// <summary>
        /// The right-axis trace is removed through the same RemoveTrace call used for left-axis
        /// traces.
        /// </summary>
        public void RemoveChannelY2(int chID)
        {
            if (this.channelsY2.ContainsKey(chID))
            {
                // Retrieve the traceID in Plot
                int traceID = this.channelsY2[chID];
                // Remove the structure in Plot
                this.RemoveTrace(traceID);
                // Remove the channelID in the local dictionary
                this.channelsY2.Remove(chID);
            }
        }

        public void RemoveChannelsY2()
        {
            // Keys are copied to a list for the same reason as in RemoveChannels.
            foreach (int chID in new List<int>(this.channelsY2.Keys))
            {
                this.RemoveChannelY2(chID);
            }
        }

        public void ClearChannelY2(int chID)
        {
            if (this.channelsY2.ContainsKey(chID))
            {
                // Retrieve the traceID in Plot
                int traceID = this.channelsY2[chID];
                // Clear the trace

                this.GetTrace(traceID).Clear();
            }
        }

        public void ClearChannelsY2()
        {
            foreach (KeyValuePair<int, int> pair in this.channelsY2)
            {
                int chID = pair.Key;
                this.ClearChannelY2(chID);
            }
        }

        #endregion // ADD/FINDING ITEMS

        /// <summary>
        /// Passes the right axis index to the base DoZoomToFitY.
        /// </summary>
        public void ZoomToFitY2()
        {
            this.DoZoomToFitY(this.y2AxisID);
        }

        /// <summary>
        /// sets whether the user can edit the right Y axis
        /// </summary>
        /// <param name="userCanEdit"></param>
        public void SetYAxisRightUserCanEdit(bool userCanEdit)
        {
            // Changes the flag on the y2Axis object that Initialize set to true.
            this.y2Axis.UserCanEdit = userCanEdit;
        }

        /// <summary>
        /// Picks the lowest trace ID not yet in use by counting up from 0 with HasTrace: with IDs
        /// 0, 1 and 3 taken, the result is 2.
        /// </summary>
        private int AddTraceY2(string label, System.Drawing.Color color)
        {
            int traceID = 0;
            while (this.HasTrace(traceID))
            {
                traceID++;
            }

            // Both marker flags are false, so only a line trace is created.
            this.AddTraceY2(traceID, label, color, false, false);
            return traceID;
        }


        /// <summary>
        /// Returns without adding anything when traceID is already taken. Otherwise it builds a
        /// trace bound to the right axis and registers it in traces, the plot's channels and
        /// chLabels, all under the same ID.
        /// </summary>
        private void AddTraceY2(int traceID, string label, System.Drawing.Color color, Boolean withTraceMarker, Boolean createMarkerChannel)
        {
            if (this.HasTrace(traceID))
            {
                return;
            }

            PlotChannelTrace plotChannelTrace = new PlotChannelTrace();
            plotChannelTrace.Name = label;
            // The trace plots against whichever Y axis has this name, which ties it to the right
            // axis added in Initialize.
            plotChannelTrace.YAxisName = plot.YAxes[this.y2AxisID].Name;
            plotChannelTrace.Color = color;
            plotChannelTrace.Trace.Visible = true;
            plotChannelTrace.Markers.Visible = false;
            plotChannelTrace.DrawCustomDataPointAttributes = false;
            plotChannelTrace.UserCanEdit = false;
            plotChannelTrace.UserCanMoveDataPoints = false;
            // Dictionary.Add throws on a duplicate key; the HasTrace check above keeps that from
            // happening here.
            this.traces.Add(traceID, plotChannelTrace);

            this.plot.Channels.Add(plotChannelTrace);

            this.chLabels.Add(traceID, label);

            if (withTraceMarker)
            {
                plotChannelTrace.Markers.Visible = true;
            }

            // Adds a second channel with the line hidden and diamond markers shown, stored in
            // markers under the same trace ID.
            if (createMarkerChannel)
            {
                PlotChannelTrace markerTrace = new PlotChannelTrace();
                markerTrace.Name = "marker" + label;
                markerTrace.Color = plotChannelTrace.Color;
                markerTrace.Trace.Visible = false;
                markerTrace.Markers.Visible = true;
                markerTrace.Markers.Style = PlotMarkerStyle.Diamond;
                markerTrace.DrawCustomDataPointAttributes = false;
                markerTrace.UserCanEdit = false;
                markerTrace.UserCanMoveDataPoints = false;
                this.markers.Add(traceID, markerTrace);

                this.plot.Channels.Add(markerTrace);
            }
        }
    }

}
