/*
 * Base for plot panels where one caller channel can hold several traces, one per well and
 * recording pair. channels maps a channel ID to a sorted map from TraceKey to plot trace ID.
 * AddChannel only registers the ID with a null map, and the first AddChannelTrace creates it. Each
 * new trace takes the next color from propGUI and shows a line, markers or both according to the
 * style set by SetTraceStyle. That style only affects traces added afterwards. AddChannelTrace
 * returns -1 for a channel that was never added.
 */
using System;
using System.ComponentModel; // for CancelEventArgs
using System.Windows.Forms; // for Control
using System.Collections.Generic;

namespace Robo2DataDisplay
{
	public abstract class PanelIOCMode : PanelIOC
	{
		public enum enDisplayMode
		{
		    Single,
		    Overlay,
		    Concatenate
		}

        public enum enTraceStyle
        {
            Line,
            Marker,
            MarkerAndTrace
        }
		
		// The DisplayMode defines how the chanells are shown
		public enDisplayMode DisplayMode { get; set; }	

		#region Fields

        /// <summary>
        /// Source of trace colors for AddChannelTrace; ResetUsedColor is also called on it when a
        /// channel's traces are removed.
        /// </summary>
        protected PropertyGUIMode propGUI;

        // The TraceStyle defines if a channel is displayed as Line, Marker, or both
        private enTraceStyle TraceStyle;

        #endregion
		
		// Key: chID, Value 
		//			Key: well / recording
		//			Value: traceID in iocomp.Plot

        protected Dictionary<int, SortedDictionary<TraceKey, int>> channels = new Dictionary<int, SortedDictionary<TraceKey, int>>();

        #region Constructors

        /// <summary>
        /// New panels start in Overlay mode with line-only traces.
        /// </summary>
        public PanelIOCMode(PropertyGUIMode prop)
        {
            this.DisplayMode = enDisplayMode.Overlay;
            this.TraceStyle = enTraceStyle.Line;
            this.propGUI = prop;
        }

        public void SetTraceStyle(enTraceStyle traceStyle)
        {
            this.TraceStyle = traceStyle;
        }
        #endregion

        #region Add, remove channels

        /// <summary>
        /// Stores null instead of an empty map; AddChannelTrace creates the map on the first trace.
        /// </summary>
        public void AddChannel(int chID)
        {
            if (!this.channels.ContainsKey(chID))
            {
                this.channels.Add(chID, null);
            }
        }

        /// <summary>
        /// Removes the channel's plot traces before dropping the channel entry.
        /// </summary>
        public void RemoveChannel(int chID)
        {
            if (this.channels.ContainsKey(chID))
            {
                this.RemoveChannelTraces(chID);
                this.channels.Remove(chID);
            }
        }

        public void RemoveChannels()
        {
            // Keys are copied to a list because entries are removed inside the loop.
            foreach (int chID in new List<int>(this.channels.Keys))
            {
                this.RemoveChannelTraces(chID);
                this.channels.Remove(chID);
            }
        }

        /// <summary>
        /// Returns the new plot trace ID, or -1 without creating anything when chID was never
        /// added.
        /// </summary>
        public int AddChannelTrace(int chID, int wellID, int recordingID)
        {
            if (this.channels.ContainsKey(chID))
            {
                // Assign the trace to a structure in Plot
                string label = "";
                // A duplicate well and recording pair throws before a trace is created in the plot.
                TraceKey key = new TraceKey(wellID, recordingID);
                if (this.channels[chID] != null && this.channels[chID].ContainsKey(key))
                {
                    throw new ArgumentException("The channel already holds a trace of this well and recording.");
                }
                // Every trace gets its own color from propGUI, even within one channel.
                int traceID = this.AddTrace(label, this.propGUI.GetNextUnusedColor());

                switch (this.TraceStyle)
                {
                    case enTraceStyle.Line:
                        this.GetTrace(traceID).Visible = true;
                        this.GetTrace(traceID).Markers.Visible = false;
                        break;
                    case enTraceStyle.Marker:
                        this.GetTrace(traceID).Visible = false;
                        this.GetTrace(traceID).Markers.Visible = true;
                        break;
                    case enTraceStyle.MarkerAndTrace:
                        this.GetTrace(traceID).Visible = true;
                        this.GetTrace(traceID).Markers.Visible = true;
                        break;
                    // Reached only by values outside the enum, such as a cast integer, and treated
                    // like Line.
                    default:
                        this.GetTrace(traceID).Visible = true;
                        this.GetTrace(traceID).Markers.Visible = false;
                        break;
                }

                // Store the traceID internally
                // First trace for this channel replaces the null placeholder left by AddChannel.
                if (this.channels[chID] == null)
                {
                    this.channels[chID] = new SortedDictionary<TraceKey, int>();
                }
                this.channels[chID].Add(key, traceID);

                return traceID;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Removes every plot trace of the channel but keeps the channel registered with an empty
        /// map, so later AddChannelTrace calls reuse it. A channel whose map is still null is
        /// skipped, and ResetUsedColor is not called for it.
        /// </summary>
        public void RemoveChannelTraces(int chID)
        {
            if (this.channels.ContainsKey(chID))
            {
                if (this.channels[chID] != null)
                {
                    foreach (KeyValuePair<TraceKey, int> pair in this.channels[chID])
                    {
                        this.RemoveTrace(pair.Value);
                    }

                    this.channels[chID].Clear();
                    this.propGUI.ResetUsedColor();
                }
            }
        }

        public void RemoveChannelTraces()
        {
            // Enumerating channels directly works because the inner call only empties the nested
            // maps and never adds or removes outer entries.
            foreach (KeyValuePair<int, SortedDictionary<TraceKey, int>> pair in this.channels)
            {
                this.RemoveChannelTraces(pair.Key);
            }
        }

        #endregion

    }
}
