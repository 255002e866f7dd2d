/*
 * Drives PanelIOC2YLongTerm through its public members and through toolbar items found by their
 * text, then checks the outcome on the Plot that PanelParts.PlotOf returns. That Plot is a data
 * model that draws nothing, so every check reads channel points, axis ranges, tracking flags or
 * the toolbar adapter's mode. Clicks, box edits and combo selections go through PanelParts, so the
 * strings passed to it must match the texts this panel gives its toolbar items. Each test builds
 * its own panel and settings.
 */
using System.Windows.Forms;
using Iocomp.Types;
using Robo2DataDisplay;
using Xunit;

public class PanelIOC2YLongTermTests
{
    [Fact]
    public void AddRawDataSegmentPlacesSampleIAtTimeStampPlusITicks()
    {
        var prop = new PropertyGUI2Y();
        prop.PlotAxisY2UnitFactor = 2;
        var panel = new PanelIOC2YLongTerm(prop);
        panel.AddChannel(1);
        panel.AddChannelY2(1);
        panel.AddChannelY2(2);
        // Sample i lands at timestamp + i × tick, scaled by one millionth under the default range:
        // 2000000 gives X 2.0, and 2000000 + 2 × 500000 gives 3.0. Channel 1 sits on both axes, so
        // this one segment fills both traces, and the right one holds its values times the unit
        // factor, 9 × 2 = 18.
        panel.AddRawDataSegment(1, 2000000, new[] { 5, 7, 9 }, 500000);
        // Channel 3 was never added, so this segment must reach no trace; channels[2] is the
        // right-axis trace of channel 2, which stays empty.
        panel.AddRawDataSegment(3, 0, new[] { 1 }, 1);

        var channels = PanelParts.PlotOf(panel).Channels;
        Assert.Equal(3, channels[0].Count);
        Assert.Equal(2.0, channels[0].GetX(0), 9);
        Assert.Equal(3.0, channels[0].GetX(2), 9);
        Assert.Equal(9, channels[0].YMax);
        Assert.Equal(3.0, channels[1].GetX(2), 9);
        Assert.Equal(18, channels[1].YMax);
        Assert.Equal(0, channels[2].Count);
    }

    [Fact]
    public void ToolbarStartsTrackingZoomsAndUndoesTheZoom()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var plot = PanelParts.PlotOf(panel);

        PanelParts.Click(panel, "Start/Stop x axis tracking");
        Assert.True(panel.IsXAxisTrackingEnabled());
        Assert.True(plot.XAxes[0].Tracking.Enabled);

        // Entering zoom-box mode must also switch X tracking off, in the panel and on the axis.
        PanelParts.Click(panel, "Zoom Box");
        Assert.Equal(PlotToolBarCommandStyle.ZoomBox, plot.ToolBarAdapter.Mode);
        Assert.False(plot.XAxes[0].Tracking.Enabled);
        plot.XAxes[0].Min = 3;
        plot.YAxes[1].Span = 7;
        // Undo Zoom must put back both axes the test moved: the first X axis to a minimum of 0 and
        // the right Y axis to the span of 0 that the default settings lead to.
        PanelParts.Click(panel, "Undo Zoom");
        Assert.Equal(0, plot.XAxes[0].Min);
        Assert.Equal(0, plot.YAxes[1].Span);
    }

    [Fact]
    public void UndoZoomLeavesZoomBoxMode()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var simple = new PanelIOCSimple(new PropertyGUIMode());

        // Both panel kinds are checked, because PlotToolBarAdapter leaves zoom-box mode only
        // through DoButtonClickZoomBox or DoButtonClickSelect, so Undo Zoom has to make one of
        // those calls.
        PanelParts.Click(panel, "Zoom Box");
        PanelParts.Click(panel, "Undo Zoom");
        PanelParts.Click(simple, "Zoom Box");
        PanelParts.Click(simple, "Undo Zoom");

        Assert.NotEqual(PlotToolBarCommandStyle.ZoomBox, PanelParts.PlotOf(panel).ToolBarAdapter.Mode);
        Assert.NotEqual(PlotToolBarCommandStyle.ZoomBox, PanelParts.PlotOf(simple).ToolBarAdapter.Mode);
    }

    [Fact]
    public void XRangeBoxSetsTheSpan()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var plot = PanelParts.PlotOf(panel);
        Assert.Equal(10, plot.XAxes[0].Span, 9);

        // Setting SelectedItem raises the combo box's SelectedIndexChanged at once, so the panel
        // has already reacted by the next line; choosing a range also moves the minimum back to 0.
        PanelParts.Item<ToolStripComboBox>(panel, "Set X Axis").SelectedItem = "30 s";

        Assert.Equal(0, plot.XAxes[0].Min);
        Assert.Equal(30, plot.XAxes[0].Span, 9);
    }

    [Fact]
    public void XRangeBoxAlsoSetsTheUnitOfNewData()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y(new[] { "500 ms", "10 s", "2 min" }, "10 s"));
        panel.AddChannel(1);

        PanelParts.Item<ToolStripComboBox>(panel, "Set X Axis").SelectedItem = "500 ms";
        // With "500 ms" chosen, new data is placed in milliseconds: the tick value 100000 becomes
        // 100, where under "10 s" it would be 0.1.
        panel.AddRawDataSegment(1, 100000, new[] { 1 }, 1);

        Assert.Equal(100, PanelParts.PlotOf(panel).Channels[0].GetX(0), 9);
    }

    [Fact]
    public void TrackingYAddsASurplusThenFollowsTheData()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var plot = PanelParts.PlotOf(panel);
        var minBox = PanelParts.Box(panel, "Minimum Y Axis Current");
        panel.AddChannel(1);
        panel.AddRawDataSegment(1, 0, new[] { -55, 200 }, 1);

        // Turning minimum tracking on disables the minimum box and moves the axis below the lowest
        // sample with a surplus, -55 giving -70; a later, lower -125 moves it to -130.
        PanelParts.Click(panel, "Track Minimum");
        Assert.True(panel.IsTrackYMinEnabled());
        Assert.False(minBox.Enabled);
        Assert.Equal(-70, plot.YAxes[0].Min);
        panel.AddRawDataSegment(1, 2, new[] { -125 }, 1);
        Assert.Equal(-130, plot.YAxes[0].Min);

        PanelParts.Click(panel, "Track Maximum");
        Assert.Equal(240, plot.YAxes[0].Max);
        // Turning maximum tracking on as well must leave the minimum box showing the tracked -130.
        Assert.Equal(-130, minBox.Value);
    }

    [Fact]
    public void ASpanAfterAMinBoxEditStillMovesTheMaxBoxes()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());

        // A span set after a box edit counts from the edited minimum: -100 + 300 = 200 on the left
        // axis, -10 + 30 = 20 on the right.
        PanelParts.Box(panel, "Minimum Y Axis Current").Value = -100;
        panel.YSpan = 300;
        PanelParts.Box(panel, "Minimum Y Axis Voltage").Value = -10;
        panel.Y2Span = 30;

        Assert.Equal(200, PanelParts.Box(panel, "Maximum Y Axis Current").Value);
        Assert.Equal(20, PanelParts.Box(panel, "Maximum Y Axis Voltage").Value);
    }

    [Fact]
    public void YBoxesMoveTheAxisAndShowItsChanges()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var plot = PanelParts.PlotOf(panel);

        PanelParts.Box(panel, "Maximum Y Axis Current").Value = 150;
        Assert.Equal(150, plot.YAxes[0].Max);
        panel.YMin = -300;
        Assert.Equal(-300, PanelParts.Box(panel, "Minimum Y Axis Current").Value);
    }

    [Fact]
    public void Y2BoxesShowTheAxisInY2Units()
    {
        var prop = new PropertyGUI2Y();
        prop.PlotAxisY2UnitFactor = 2;
        var panel = new PanelIOC2YLongTerm(prop);
        var plot = PanelParts.PlotOf(panel);

        panel.Y2Min = -50;
        // Y2Min takes a source value, -50 × 2 putting the axis at -100, and the box shows the axis
        // value; a box edit goes to the axis unscaled, so 40 stays 40.
        Assert.Equal(-100, PanelParts.Box(panel, "Minimum Y Axis Voltage").Value);
        PanelParts.Box(panel, "Maximum Y Axis Voltage").Value = 40;
        Assert.Equal(40, plot.YAxes[1].Max);
        Assert.Equal(40, PanelParts.Box(panel, "Maximum Y Axis Voltage").Value);
    }

    [Fact]
    public void MinMaxBoxesKeepTheirGapWhenValidated()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var yMin = PanelParts.Box(panel, "Minimum Y Axis Current");
        var yMax = PanelParts.Box(panel, "Maximum Y Axis Current");
        var y2Min = PanelParts.Box(panel, "Minimum Y Axis Voltage");
        var y2Max = PanelParts.Box(panel, "Maximum Y Axis Voltage");

        yMin.Value = 20;
        yMax.Value = 20;
        // Validation keeps the maximum at least 10 above the minimum on the left axis (20 gives
        // 30) and at least 1 on the right (-5 gives -4); a minimum validated above its maximum
        // drops to the maximum less that gap, so 3 against -4 gives -5.
        PanelParts.Validate(yMax);
        Assert.Equal(30, yMax.Value);
        y2Min.Value = -5;
        y2Max.Value = -5;
        PanelParts.Validate(y2Max);
        Assert.Equal(-4, y2Max.Value);
        y2Min.Value = 3;
        PanelParts.Validate(y2Min);
        Assert.Equal(-5, y2Min.Value);
    }

    [Fact]
    public void EditButtonShowsAndHidesThePlotToolbar()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        using (PanelParts.Show(panel))
        {
            // The same Edit Plot button shows the plot's own toolbar and hides it again on the
            // next click.
            PanelParts.Click(panel, "Edit Plot");
            Assert.True(panel.IocompToolStripVisible);
            PanelParts.Click(panel, "Edit Plot");
            Assert.False(panel.IocompToolStripVisible);
        }
    }
}
