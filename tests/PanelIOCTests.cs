/*
 * Checks how PanelIOC converts between source units and axis units, manages ROI and line cursors,
 * raises drag, click and bounds events, and fits the axes to the data. Most tests use a PanelIOC2Y
 * whose X unit factor is 0.5, so an axis value is always half the source value. Recording tests
 * use PanelIOCModeRecording, where AddRawDataSegment takes a start value, the samples and the
 * spacing between samples. The panel's state is read back from the Plot annotations, axes and
 * channels.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Iocomp.Classes;
using Iocomp.Instrumentation.Plotting;
using Robo2DataDisplay;
using Xunit;

/// <summary>The jobs of PanelIOC, through PanelIOC2Y and PanelIOCModeRecording.</summary>
public class PanelIOCTests
{
    /// <summary>A panel whose axis unit is half the source unit.</summary>
    private static PanelIOC2Y NewPanel()
    {
        var prop = new PropertyGUI2Y();
        // With this factor, source values 2..6 appear on the axis as 1..3.
        prop.PlotAxisXUnitFactor = 0.5;
        return new PanelIOC2Y(prop);
    }

    [Fact]
    public void RoiCursorDragReportsItsBordersInSourceUnitsOnce()
    {
        var panel = NewPanel();
        var plot = PanelParts.PlotOf(panel);
        var events = new List<PanelIOC.ROICursorEventArgs>();
        panel.EvtROICursor += (sender, e) => events.Add(e);
        panel.AddROICursor(1, Color.Red, 2, 6, true);
        // Adding a second cursor with the same id 1 adds no annotation and leaves the first cursor
        // at its original borders.
        panel.AddROICursor(1, Color.Blue, 10, 20, true);
        Assert.Equal(1, plot.Annotations.Count);
        var roi = plot.Annotations[0];
        Assert.Equal(1, roi.Left);
        Assert.Equal(3, roi.Right);

        // X moves the cursor's centre, so 1..3 becomes 3..5 on the axis, which is 6..10 in source
        // units; the second release raises no second event.
        roi.X += 2;
        roi.ReleaseMouse();
        roi.ReleaseMouse();

        var e1 = Assert.Single(events);
        Assert.Equal(1, e1.ID);
        Assert.Equal(6, e1.Left);
        Assert.Equal(10, e1.Right);
    }

    [Fact]
    public void RoiCursorsAreSetShownAndRemoved()
    {
        var panel = NewPanel();
        var plot = PanelParts.PlotOf(panel);
        panel.AddROICursor(1, Color.Red, 2, 6, true);
        panel.AddROICursor(2, Color.Red, 2, 6, true);
        var roi = plot.Annotations[0];

        // Source 4..10 becomes 2..5 on the axis.
        panel.SetROICursor(1, 4, 10);
        panel.ShowROICursor(1, false);
        panel.RoiCursorsUserCanMove = false;

        Assert.Equal(2, roi.Left);
        Assert.Equal(5, roi.Right);
        Assert.False(roi.Visible);
        Assert.False(roi.UserCanMove);
        // Removing by id drops only that cursor, and the call without an id removes every cursor.
        panel.RemoveROICursor(1);
        Assert.Equal(1, plot.Annotations.Count);
        panel.RemoveROICursor();
        Assert.Equal(0, plot.Annotations.Count);
    }

    [Fact]
    public void RoiCursorBoundedToZeroStopsAtTheLeftEdge()
    {
        var panel = NewPanel();
        var events = new List<PanelIOC.ROICursorEventArgs>();
        panel.EvtROICursor += (sender, e) => events.Add(e);
        panel.RoiCursorsLeftBoundedToZero = true;
        panel.AddROICursor(1, Color.Red, 2, 6, true);
        var roi = PanelParts.PlotOf(panel).Annotations[0];

        // The centre moves to -1, giving borders of -2..0. On release the cursor is pushed right
        // to 0..2, keeping its width, which the event reports as 0..4 in source units.
        roi.X = -1;
        roi.ReleaseMouse();

        Assert.Equal(0, roi.Left);
        Assert.Equal(0, events.Single().Left);
        Assert.Equal(4, events.Single().Right);
    }

    [Fact]
    public void CursorsBoundedToTheMaximumAloneStopAtTheLastSample()
    {
        // With this panel's default factor, axis and source values are equal, as the line cursor
        // event at 500 shows.
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        var rois = new List<PanelIOC.ROICursorEventArgs>();
        var lines = new List<PanelIOC.LineCursorEventArgs>();
        panel.EvtROICursor += (sender, e) => rois.Add(e);
        panel.EvtLineCursor += (sender, e) => lines.Add(e);
        panel.RoiCursorsRightBoundedToMax = true;
        panel.LineCursorsRightBoundedToMax = true;
        panel.AddROICursor(1, Color.Red, 0, 20, true);
        panel.AddLineCursor(Color.Red, 10, true);
        var roi = plot.Annotations[0];
        var line = plot.Annotations[1];

        // Without data there is no last sample, and a drag stays where it was let go.
        roi.X = 500;
        roi.ReleaseMouse();
        line.X = 500;
        line.ReleaseMouse();
        Assert.Equal(510, rois.Single().Right);
        Assert.Equal(500, lines.Single().X);

        panel.AddChannel(1);
        // Two samples with a spacing of 100 put the last sample at x = 100.
        panel.AddRawDataSegment(1, 1, 1, 0, new[] { 0, 0 }, 100);
        roi.X = 200;
        line.X = 200;
        // A line cursor is bounded while it is being dragged, so it stops at 100; the ROI is only
        // bounded on release.
        Assert.Equal(100, line.X);

        // The data shrinks before the mouse is let go: the release bounds the cursors again.
        panel.ReplaceTrace(1, 1, 1, new List<int> { 0, 0 }, 40);
        roi.ReleaseMouse();
        line.ReleaseMouse();
        Assert.Equal(20, rois[1].Left);
        Assert.Equal(40, rois[1].Right);
        Assert.Equal(40, lines[1].X);
    }

    [Fact]
    public void LineCursorsTakeTheSmallestFreeIdAndReportADragInSourceUnits()
    {
        var panel = NewPanel();
        var plot = PanelParts.PlotOf(panel);
        var events = new List<PanelIOC.LineCursorEventArgs>();
        panel.EvtLineCursor += (sender, e) => events.Add(e);
        // Ids are the smallest free number, so after 0 is removed the next cursor gets 0 again.
        int first = panel.AddLineCursor(Color.Red, 4, true);
        int second = panel.AddLineCursor(Color.Red, 8, true);
        panel.RemoveLineCursor(first);
        Assert.Equal(0, panel.AddLineCursor(Color.Green, 2, true));
        Assert.Equal(1, second);

        // Source 12 is stored as 6 on the axis, and GetLineCursorPos converts it back to 12; an
        // unknown id returns NaN.
        panel.SetLineCursor(second, 12);
        Assert.Equal(12, panel.GetLineCursorPos(second));
        Assert.True(double.IsNaN(panel.GetLineCursorPos(5)));
        // Once cursor 0 is removed, the only annotation left belongs to cursor 1.
        var line = plot.Annotations[0];
        Assert.Equal(6, line.X);
        panel.ShowLineCursor(second, false);
        Assert.False(line.Visible);

        // An axis position of 10 is reported as 20 in source units.
        line.X = 10;
        line.ReleaseMouse();
        Assert.Equal(1, events.Single().ID);
        Assert.Equal(20, events.Single().X);
        panel.RemoveLineCursor();
        Assert.Equal(0, plot.Annotations.Count);
    }

    [Fact]
    public void DataPointClickReportsTraceIndexAndTimeStamp()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var events = new List<PanelIOC.DataPointClickEventArgs>();
        panel.EvtDataPointClick += (sender, e) => events.Add(e);
        panel.AddChannel(1);
        // The time stamp is the start plus the index times the spacing: 100 + 2 × 10 = 120. A
        // click on index -1 raises nothing.
        panel.AddRawDataSegment(1, 1, 1, 100, new[] { 1, 2, 3 }, 10);
        var trace = PanelParts.PlotOf(panel).Channels.Trace[0];

        trace.ClickDataPoint(2);
        trace.ClickDataPoint(-1);

        var e1 = Assert.Single(events);
        Assert.Equal(0, e1.TraceIndex);
        Assert.Equal(2, e1.DataPointIndex);
        Assert.Equal(120, e1.TimeStamp);
    }

    [Fact]
    public void DataPointClickRoundsTheTimeStampToTheNearest()
    {
        var prop = new PropertyGUIMode();
        prop.PlotAxisXUnitFactor = 1E-6;
        var panel = new PanelIOCModeRecording(prop);
        var events = new List<PanelIOC.DataPointClickEventArgs>();
        panel.EvtDataPointClick += (sender, e) => events.Add(e);
        panel.AddChannel(1);
        // The start of 1001000 becomes 1.001 on the axis. Converting it back must give exactly
        // 1001000 rather than a value truncated just below it.
        panel.AddRawDataSegment(1, 1, 1, 1001000, new[] { 1, 2 }, 2000);

        PanelParts.PlotOf(panel).Channels.Trace[0].ClickDataPoint(0);

        Assert.Equal(1001000, events.Single().TimeStamp);
    }

    [Fact]
    public void AxisChangesRaiseBoundsEventsAlsoForTheYMaximumAlone()
    {
        var panel = NewPanel();
        var xEvents = new List<PanelIOC.BoundsChangedEventArgs>();
        var yEvents = new List<PanelIOC.BoundsChangedEventArgs>();
        panel.EvtXAxisBoundsChanged += xEvents.Add;
        panel.EvtYAxisBoundsChanged += yEvents.Add;

        // XMin 10 is reported in axis units as 5. Changing only YSpan still raises a Y bounds
        // event, with the existing minimum 0 and a maximum of 0 + 50.
        panel.XMin = 10;
        panel.YSpan = 50;

        Assert.Equal(5, xEvents.Single().Min);
        Assert.Equal(0, yEvents.Single().Min);
        Assert.Equal(50, yEvents.Single().Max);
    }

    [Fact]
    public void ZoomToFitPadsTheDataRange()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);
        // The samples lie at x = 0 and x = 100 with values 0 and 100.
        panel.AddRawDataSegment(1, 1, 1, 0, new[] { 0, 100 }, 100);

        panel.ZoomToFitX();
        panel.ZoomToFitY();

        // X is padded by 0.1% of the span below, giving 0 - 0.1 = -0.1. It is then padded above by
        // 0.1% of the new span of 100.1, giving 100.1001. Y works the same way at 1%: -1 below,
        // then 100 + 1.01 above.
        Assert.Equal(-0.1, plot.XAxes[0].Min, 9);
        Assert.Equal(100.1001, plot.XAxes[0].Max, 9);
        Assert.Equal(-1, plot.YAxes[0].Min, 9);
        Assert.Equal(101.01, plot.YAxes[0].Max, 9);
    }

    [Fact]
    public void ZoomToFitWidensASingleValueAndLeavesAnEmptyTraceAlone()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);
        panel.AddChannelTrace(1, 1, 1);
        // A trace with no samples leaves the axis as it was, so XMin stays at 7.
        panel.XMin = 7;
        panel.ZoomToFitX();
        Assert.Equal(7, plot.XAxes[0].Min);

        // A single sample is first widened to a range, with x 1000 becoming 999..1001 and y 50
        // becoming 49.5..50.5, and then padded as usual: 999 - 0.002 = 998.998 and 1001 +
        // 0.002002.
        panel.AddRawDataSegment(1, 1, 1, 1000, new[] { 50 }, 10);
        panel.ZoomToFitX();
        panel.ZoomToFitY();
        Assert.Equal(998.998, plot.XAxes[0].Min, 9);
        Assert.Equal(1001.002002, plot.XAxes[0].Max, 9);
        Assert.Equal(49.49, plot.YAxes[0].Min, 9);
        Assert.Equal(50.5101, plot.YAxes[0].Max, 9);
    }

    [Fact]
    public void ZoomToFitCountsNoTraceWithoutData()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);
        panel.AddChannel(2);
        panel.AddChannel(3);
        panel.AddChannelTrace(1, 1, 1);
        // Only channel 2 has data, at x 2000 and 2200 with values -20..50, so the empty traces on
        // channels 1 and 3 must not pull the range toward 0. This gives X padding of 0.2 and
        // 0.2002, and Y padding of 0.7 and 0.707.
        panel.AddRawDataSegment(2, 1, 1, 2000, new[] { -20, 50 }, 200);
        panel.AddChannelTrace(3, 1, 1);

        panel.ZoomToFitX();
        panel.ZoomToFitY();

        Assert.Equal(1999.8, plot.XAxes[0].Min, 9);
        Assert.Equal(2200.2002, plot.XAxes[0].Max, 9);
        Assert.Equal(-20.7, plot.YAxes[0].Min, 9);
        Assert.Equal(50.707, plot.YAxes[0].Max, 9);
    }

    [Fact]
    public void TitleLegendLabelsAndScrollLimitsReachThePlot()
    {
        var panel = NewPanel();
        var plot = PanelParts.PlotOf(panel);

        panel.SetLabelTitle("Well 3");
        panel.SetLabelVisible(true);
        panel.PlotLegend.Visible = true;
        panel.PlotAxisXLabel = "Time [s]";
        panel.PlotAxisYLabel = "Current [nA]";
        panel.LimitMaxUpper = true;
        panel.LimitMaxUpperValue = 50;

        Assert.Equal("Well 3", plot.Labels[0].Text);
        Assert.True(plot.Labels[0].Visible);
        Assert.True(plot.Legends[0].Visible);
        Assert.Equal("Time [s]", plot.XAxes[0].Title.Text);
        Assert.Equal("Current [nA]", plot.YAxes[0].Title.Text);
        Assert.True(plot.XAxes[0].ScaleRange.LimitMaxUpperEnabled);
        Assert.Equal(50, plot.XAxes[0].ScaleRange.LimitMaxUpperValue);
        // LimitMinLower is already true without being set.
        Assert.True(panel.LimitMinLower);
    }

    [Fact]
    public void IocompToolStripTakesItsHeightOffThePlot()
    {
        var panel = NewPanel();
        using (PanelParts.Show(panel))
        {
            var plot = PanelParts.PlotOf(panel);
            var toolBar = panel.Controls.OfType<PlotToolBarStandard>().Single();
            int height = plot.Height;

            panel.IocompToolStripVisible = true;
            Assert.True(panel.IocompToolStripVisible);
            Assert.Equal(height - toolBar.Height, plot.Height);
            panel.IocompToolStripVisible = false;
            Assert.Equal(height, plot.Height);
        }
    }

    [Fact]
    public void TraceIdsAndRemoveAll()
    {
        var panel = NewPanel();
        panel.AddChannel(1);
        // Trace ids count every added trace from 0, whether it is on the Y or the Y2 axis.
        panel.AddChannelY2(2);
        Assert.Equal(new[] { 0, 1 }, panel.TraceIDs);

        panel.RemoveAll();

        Assert.Empty(panel.TraceIDs);
        Assert.Equal(0, PanelParts.PlotOf(panel).Channels.Count);
    }

    [Fact]
    public void GlobalUpdateIsNotEndedByTheUpdatesOfSingleCalls()
    {
        var panel = new PanelIOCModeRecording(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);

        panel.BeginUpdateGlobal();
        // The add call's own begin/end of an update must not end the global update, so the plot
        // stays updating until EndUpdateGlobal.
        panel.AddRawDataSegment(1, 1, 1, 0, new[] { 1 }, 1);
        Assert.True(plot.Updating);
        panel.EndUpdateGlobal();
        Assert.False(plot.Updating);
    }
}
