/*
 * Drives PanelIOCModeRecording and PanelIOCModeRecordingAnnotation through their public members
 * and through toolbar items found by their text, then reads the outcome from the Plot data model.
 * A channel must be registered with AddChannel before traces or data can attach to it; its traces
 * then come from AddChannelTrace or from AddRawDataSegment, which follows DisplayMode. Toolbar
 * texts differ from those of the two-axis panel ("Start/Stop X Axis tracking", "Plot Toolbar",
 * "Minimum Y Axis"), so the strings here must match this panel's items.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;
using Robo2DataDisplay;
using Xunit;

/// <summary>The jobs of PanelIOCMode, PanelIOCModeRecording and PanelIOCModeRecordingAnnotation.</summary>
public class PanelIOCModeTests
{
    [Fact]
    public void AddChannelTraceTakesPaletteColoursAndTheTraceStyle()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var traces = PanelParts.PlotOf(panel).Channels.Trace;
        // Channel 9 has not been added, so no trace is made and -1 comes back.
        Assert.Equal(-1, panel.AddChannelTrace(9, 1, 1));
        panel.AddChannel(1);

        // The return value counts the channel's traces from 0, and colours come from a palette in
        // that order: black, red, green. The trace style in force when a trace is added sets its
        // line and markers: Marker hides the line, MarkerAndTrace shows both.
        Assert.Equal(0, panel.AddChannelTrace(1, 1, 1));
        panel.SetTraceStyle(PanelIOCMode.enTraceStyle.Marker);
        Assert.Equal(1, panel.AddChannelTrace(1, 1, 2));
        panel.SetTraceStyle(PanelIOCMode.enTraceStyle.MarkerAndTrace);
        Assert.Equal(2, panel.AddChannelTrace(1, 2, 1));

        Assert.Equal(Color.Black, traces[0].Color);
        Assert.True(traces[0].Visible);
        Assert.False(traces[0].Markers.Visible);
        Assert.Equal(Color.Red, traces[1].Color);
        Assert.False(traces[1].Visible);
        Assert.True(traces[1].Markers.Visible);
        Assert.Equal(Color.Green, traces[2].Color);
        Assert.True(traces[2].Visible);
        Assert.True(traces[2].Markers.Visible);
    }

    [Fact]
    public void ChannelTracesAreRemovedPerChannelOrAll()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var channels = PanelParts.PlotOf(panel).Channels;
        panel.AddChannel(1);
        panel.AddChannel(2);
        panel.AddChannelTrace(1, 1, 1);
        panel.AddChannelTrace(2, 1, 1);

        // Removing channel 1's traces leaves only channel 2's trace, which moves down to plot
        // index 0.
        panel.RemoveChannelTraces(1);
        Assert.Equal(1, channels.Count);
        panel.SetTraceStyle(PanelIOCMode.enTraceStyle.Marker);
        // A new trace of channel 1 is again its first, so it gets index 0 and black, and takes the
        // now current Marker style, while channel 2's older trace keeps its line.
        int trace = panel.AddChannelTrace(1, 1, 1);
        Assert.Equal(0, trace);
        Assert.Equal(Color.Black, channels.Trace[1].Color);
        Assert.True(channels.Trace[1].Markers.Visible);
        Assert.True(channels.Trace[0].Visible);

        panel.RemoveChannelTraces();
        Assert.Equal(0, channels.Count);
        // With channel 1 itself removed, AddChannelTrace turns it down again with -1.
        panel.RemoveChannel(1);
        Assert.Equal(-1, panel.AddChannelTrace(1, 1, 1));
    }

    [Fact]
    public void AddRawDataSegmentOverlaysOrReplacesTracesPerWellAndRecording()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var channels = PanelParts.PlotOf(panel).Channels;
        panel.AddChannel(1);
        Assert.Equal(PanelIOCMode.enDisplayMode.Overlay, panel.DisplayMode);

        // The second and third arguments pick the trace (the test name calls them well and
        // recording), followed by timestamp, samples and tick; sample i lands at timestamp + i ×
        // tick, so 100 and 10 give X 100 and 110.
        panel.AddRawDataSegment(1, 1, 1, 100, new[] { 5, 6 }, 10);
        // In Overlay mode a new well opens a second trace beside the first.
        panel.AddRawDataSegment(1, 2, 1, 0, new[] { 7 }, 10);
        // The same well and recording again append to the existing trace: X 120 at index 2.
        panel.AddRawDataSegment(1, 1, 1, 120, new[] { 8 }, 10);
        // Channel 4 was never added, so its segment is dropped and the plot keeps two traces.
        panel.AddRawDataSegment(4, 1, 1, 0, new[] { 9 }, 10);
        Assert.Equal(2, channels.Count);
        Assert.Equal(3, channels[0].Count);
        Assert.Equal(110, channels[0].GetX(1));
        Assert.Equal(120, channels[0].GetX(2));

        panel.DisplayMode = PanelIOCMode.enDisplayMode.Single;
        // In Single mode a new well replaces the channel's traces with one trace in the first
        // palette colour.
        panel.AddRawDataSegment(1, 3, 1, 0, new[] { 1, 2, 3 }, 10);
        Assert.Equal(1, channels.Count);
        Assert.Equal(3, channels[0].Count);
        Assert.Equal(Color.Black, channels[0].Color);

        // ReplaceTrace swaps the points of the trace for that channel, well and recording and
        // places them from X 0, so 7 and 8 land at 0 and 10.
        panel.ReplaceTrace(1, 3, 1, new List<int> { 7, 8 }, 10);
        Assert.Equal(2, channels[0].Count);
        Assert.Equal(10, channels[0].GetX(1));
        Assert.Equal(8, channels[0].YMax);

        panel.DisplayMode = PanelIOCMode.enDisplayMode.Concatenate;
        panel.AddRawDataSegment(1, 3, 1, 0, new[] { 1 }, 10);
        Assert.Equal(2, channels[0].Count);
    }

    [Fact]
    public void SingleModeReplacesOnlyTheTracesOfTheChannelThatGetsANewWell()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var channels = PanelParts.PlotOf(panel).Channels;
        panel.DisplayMode = PanelIOCMode.enDisplayMode.Single;
        panel.AddChannel(1);
        panel.AddChannel(2);
        panel.AddRawDataSegment(1, 2, 1, 0, new[] { 1 }, 1);
        panel.AddRawDataSegment(2, 2, 1, 0, new[] { 2 }, 1);

        // Well 3 replaces only channel 1's trace, the next call only channel 2's; the third call,
        // with the same well, appends at X 10.
        panel.AddRawDataSegment(1, 3, 1, 0, new[] { 11 }, 1);
        panel.AddRawDataSegment(2, 3, 1, 0, new[] { 12 }, 1);
        panel.AddRawDataSegment(1, 3, 1, 10, new[] { 13 }, 1);

        Assert.Equal(2, channels.Count);
        Assert.Equal(10, channels[0].GetX(1));
        Assert.Equal(13, channels[0].YMax);
        Assert.Equal(1, channels[1].Count);
        Assert.Equal(12, channels[1].YMax);
    }

    [Fact]
    public void ToolbarTracksZoomsAndTracksY()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);
        // Samples -55 and 200 at a tick of 100 lie at X 0 and 100.
        panel.AddRawDataSegment(1, 1, 1, 0, new[] { -55, 200 }, 100);
        double ySpan = plot.YAxes[0].Span;
        PanelParts.Click(panel, "Undo Zoom");
        Assert.Equal(ySpan, plot.YAxes[0].Span);

        PanelParts.Click(panel, "Start/Stop X Axis tracking");
        Assert.True(panel.IsXAxisTrackingEnabled());
        Assert.True(plot.XAxes[0].Tracking.Enabled);
        // Zoom-box mode switches X tracking off; a second Zoom Box click goes back to Select,
        // since PlotToolBarAdapter toggles.
        PanelParts.Click(panel, "Zoom Box");
        Assert.Equal(PlotToolBarCommandStyle.ZoomBox, plot.ToolBarAdapter.Mode);
        Assert.False(panel.IsXAxisTrackingEnabled());
        plot.XAxes[0].Min = 3;
        PanelParts.Click(panel, "Undo Zoom");
        Assert.Equal(0, plot.XAxes[0].Min);
        PanelParts.Click(panel, "Zoom Box");
        Assert.Equal(PlotToolBarCommandStyle.Select, plot.ToolBarAdapter.Mode);

        // With both ends tracked the axis gets a surplus beyond the data, -55 giving -70 and 200
        // giving 230; a new 345 lifts the maximum to 350.
        PanelParts.Click(panel, "Track Minimum");
        PanelParts.Click(panel, "Track Maximum");
        Assert.True(panel.IsTrackYMinEnabled());
        Assert.True(panel.IsTrackYMaxEnabled());
        Assert.Equal(-70, plot.YAxes[0].Min);
        Assert.Equal(230, plot.YAxes[0].Max);
        panel.AddRawDataSegment(1, 1, 1, 200, new[] { 345 }, 100);
        Assert.Equal(350, plot.YAxes[0].Max);
        // Switching maximum tracking off enables the maximum box again.
        PanelParts.Click(panel, "Track Maximum");
        Assert.True(PanelParts.Box(panel, "Maximum Y Axis").Enabled);

        // The X data run from 0 to 200, the 345 sitting at timestamp 200, and the fitted axis must
        // start 0.2 below them.
        PanelParts.Click(panel, "Zoom to Fit X Axis");
        Assert.Equal(-0.2, plot.XAxes[0].Min, 9);
    }

    [Fact]
    public void YBoxesMoveTheAxisAndShowItsChanges()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        var minBox = PanelParts.Box(panel, "Minimum Y Axis");
        var maxBox = PanelParts.Box(panel, "Maximum Y Axis");

        maxBox.Value = 150;
        Assert.Equal(150, plot.YAxes[0].Max);
        panel.YMin = -300;
        Assert.Equal(-300, minBox.Value);

        maxBox.Value = -300;
        // Validation lifts a maximum that is not above the minimum to the minimum plus 10: -300
        // gives -290.
        PanelParts.Validate(maxBox);
        Assert.Equal(-290, maxBox.Value);
        // These two properties pass straight through to the maximum box's limits.
        panel.ToolBarNudYMaxMinimum = -50;
        panel.ToolBarNudYMaxMaximum = 500;
        Assert.Equal(-50, maxBox.Minimum);
        Assert.Equal(500, maxBox.Maximum);
    }

    [Fact]
    public void ASpanAfterAMinBoxEditStillMovesTheMaxBox()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());

        // The axis starts at 0..1, so the box edit gives -100..1 and the span -100..201.
        PanelParts.Box(panel, "Minimum Y Axis").Value = -100;
        panel.YSpan = 301;

        Assert.Equal(210, PanelParts.Box(panel, "Maximum Y Axis").Value);
    }

    [Fact]
    public void ToolbarPartsCanBeHiddenAndTheEditButtonShowsThePlotToolbar()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        using (PanelParts.Show(panel))
        {
            // Each Show call with false makes its items unavailable: the X tracking button, the Y
            // tracking buttons and the Y minimum and maximum boxes.
            panel.ShowXTrackingButton(false);
            panel.ShowYTrackingButtons(false);
            panel.ShowYMinMaxInputControls(false);
            Assert.False(PanelParts.Item<ToolStripItem>(panel, "Start/Stop X Axis tracking").Available);
            Assert.False(PanelParts.Item<ToolStripItem>(panel, "Track Maximum").Available);
            Assert.False(PanelParts.Item<ToolStripItem>(panel, "Minimum Y Axis").Available);

            // Here the plot toolbar button is labelled "Plot Toolbar", and each click flips
            // whether the plot's toolbar shows.
            PanelParts.Click(panel, "Plot Toolbar");
            Assert.True(panel.IocompToolStripVisible);
            PanelParts.Click(panel, "Plot Toolbar");
            Assert.False(panel.IocompToolStripVisible);
        }
    }

    [Fact]
    public void AxisGettersAnswerInSourceUnits()
    {
        var prop = new PropertyGUIMode();
        prop.PlotAxisXUnitFactor = 1E-6;
        prop.PlotAxisYUnitFactor = 2;
        var panel = new PanelIOCModeRecording(prop);

        // With an X factor of 1E-6, XMin 5000000 puts the axis at 5, and the getter turns that
        // back into source units; the tolerance of 3 places covers rounding in this round trip. Y
        // works the same way with a factor of 2, so -10 is -20 on the axis.
        panel.XMin = 5000000;
        panel.XSpan = 3000000;
        panel.YMin = -10;
        panel.YSpan = 30;

        Assert.Equal(5000000, panel.GetXAxisMin(), 3);
        Assert.Equal(3000000, panel.GetXAxisSpan(), 3);
        Assert.Equal(-10, panel.GetYAxisMin());
        Assert.Equal(30, panel.GetYAxisSpan());
    }

    [Fact]
    public void UpdateUIAndResetXYAxisApplyTheSettings()
    {
        var prop = new PropertyGUIMode();
        var panel = new PanelIOCModeRecording(prop);
        var plot = PanelParts.PlotOf(panel);
        // Settings changed after construction are applied by UpdateUI, and ResetXYAxis applies the
        // same settings again after the axes have been moved.
        prop.PlotAxisXSpan = 1000;
        prop.PlotAxisYMin = -100;
        prop.PlotAxisYSpan = 200;
        prop.PlotAxisXLabel = "Time [ms]";

        panel.UpdateUI();
        Assert.Equal(1000, plot.XAxes[0].Span);
        Assert.Equal(-100, plot.YAxes[0].Min);
        Assert.Equal("Time [ms]", plot.XAxes[0].TitleText);

        plot.XAxes[0].Span = 10;
        plot.YAxes[0].Min = 5;
        panel.ResetXYAxis();
        Assert.Equal(1000, plot.XAxes[0].Span);
        Assert.Equal(-100, plot.YAxes[0].Min);
    }

    [Fact]
    public void RemoveChannelsAlsoForgetsTheTrackedExtremes()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);
        panel.AddRawDataSegment(1, 1, 1, 0, new[] { 100 }, 1);

        // RemoveChannels drops the traces but keeps channel 1 registered, so the next segment
        // makes a new trace; maximum tracking then sees only the new 50, giving 60, and not the
        // earlier 100.
        panel.RemoveChannels();
        Assert.Equal(0, plot.Channels.Count);
        panel.AddRawDataSegment(1, 1, 1, 0, new[] { 50 }, 1);
        // TraceVisible set after the trace exists must still hide it.
        panel.TraceVisible = false;
        panel.EnableTrackYMax(true);

        Assert.Equal(1, plot.Channels.Count);
        Assert.False(plot.Channels[0].Visible);
        Assert.Equal(60, plot.YAxes[0].Max);
    }

    [Fact]
    public void ValveAnnotationsAreAddedAsLineAndLabelAndRemoved()
    {
        var panel = new PanelIOCModeRecordingAnnotation(new PropertyGUIMode());
        var annotations = PanelParts.PlotOf(panel).Annotations;

        // AddValveAnnotation returns a running valve index and adds two annotations each time: a
        // line at the given X, then a text holding the valve number at the same X. Two calls
        // therefore give four, with the second label at index 3.
        Assert.Equal(0, panel.AddValveAnnotation(200, 3));
        Assert.Equal(1, panel.AddValveAnnotation(400, 4));

        Assert.Equal(4, annotations.Count);
        Assert.IsType<PlotAnnotationLine>(annotations[0]);
        Assert.Equal(200, annotations[0].X);
        var label = Assert.IsType<PlotAnnotationText>(annotations[3]);
        Assert.Equal("4", label.Text);
        Assert.Equal(400, label.X);
        panel.RemoveValveAnnotations();
        Assert.Equal(0, annotations.Count);
    }
}
