/*
 * Checks that PanelIOC2Y puts each channel on the left or right Y axis and turns ranges given in
 * source units into axis values. It also checks that zoom-to-fit on the long-term panel sets each
 * Y axis from that axis's own traces only.
 */
using System.Drawing;
using Robo2DataDisplay;
using Xunit;

public class PanelIOC2YTests
{
    [Fact]
    public void ChannelsAreAddedClearedAndRemovedOnBothAxes()
    {
        var prop = new PropertyGUI2Y();
        prop.PlotAxisYColor = Color.Red;
        prop.PlotAxisY2Color = Color.Blue;
        var panel = new PanelIOC2Y(prop);
        var plot = PanelParts.PlotOf(panel);

        panel.AddChannel(1);
        // A second AddChannel for channel 1 adds nothing and leaves its colour unchanged: four
        // calls give three channels, and channel 0 stays red.
        panel.AddChannel(1, Color.Green);
        panel.AddChannelY2(2);
        panel.AddChannelY2(3, "Voltage", Color.Orange);

        Assert.Equal(3, plot.Channels.Count);
        Assert.Equal(Color.Red, plot.Channels[0].Color);
        Assert.Equal(plot.YAxes[0].Name, plot.Channels[0].YAxisName);
        Assert.Equal(Color.Blue, plot.Channels[1].Color);
        Assert.Equal(plot.YAxes[1].Name, plot.Channels[1].YAxisName);
        Assert.NotEqual(plot.YAxes[0].Name, plot.YAxes[1].Name);
        Assert.Equal("Voltage", plot.Channels[2].Name);

        plot.Channels[0].AddXY(1, 1);
        plot.Channels[1].AddXY(1, 1);
        // The clear calls drop the points but keep the channels; only the remove calls take the
        // channels away.
        panel.ClearChannels();
        panel.ClearChannelsY2();
        Assert.Equal(0, plot.Channels[0].Count);
        Assert.Equal(0, plot.Channels[1].Count);

        panel.RemoveChannelY2(2);
        Assert.Equal(2, plot.Channels.Count);
        panel.RemoveChannels();
        panel.RemoveChannelsY2();
        Assert.Equal(0, plot.Channels.Count);
    }

    [Fact]
    public void RangesAreSetInSourceUnitsOnTheAxes()
    {
        var prop = new PropertyGUI2Y();
        prop.PlotAxisYUnitFactor = 2;
        prop.PlotAxisY2UnitFactor = 1000;
        var panel = new PanelIOC2Y(prop);
        var plot = PanelParts.PlotOf(panel);

        // Under "500 ms" the X axis is in milliseconds, so source values are divided by 1000: the
        // cursor at 2000 sits at 2, XMin 1000 gives 1 and XSpan 4000 gives 4.
        panel.XRange = "500 ms";
        Assert.Equal(0, plot.XAxes[0].Min);
        Assert.Equal(500, plot.XAxes[0].Span, 9);
        panel.AddLineCursor(Color.Red, 2000, true);
        Assert.Equal(2, plot.Annotations[0].X, 9);

        panel.XMin = 1000;
        panel.XSpan = 4000;
        // Y values are multiplied by their axis's unit factor: -5 and 10 become -10 and 20 on the
        // left, and -1 and 2 become -1000 and 2000 on the right.
        panel.YMin = -5;
        panel.YSpan = 10;
        panel.Y2Min = -1;
        panel.Y2Span = 2;
        panel.SetYAxisRightUserCanEdit(false);

        Assert.Equal(1, plot.XAxes[0].Min, 9);
        Assert.Equal(4, plot.XAxes[0].Span, 9);
        Assert.Equal(-10, plot.YAxes[0].Min);
        Assert.Equal(20, plot.YAxes[0].Span);
        Assert.Equal(-1000, plot.YAxes[1].Min);
        Assert.Equal(2000, plot.YAxes[1].Span);
        Assert.False(plot.YAxes[1].UserCanEdit);
    }

    [Fact]
    public void ZoomToFitY2FitsTheRightAxis()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannelY2(1);
        panel.AddRawDataSegment(1, 0, new[] { 0, 100 }, 1);

        // The expected values fit a minimum set 1% of the data span below the lowest sample and a
        // span of 1.01 times the distance from there to the highest: 0 and 100 give -1, then -1 +
        // 101 × 1.01 = 101.01.
        panel.ZoomToFitY2();

        Assert.Equal(-1, plot.YAxes[1].Min, 9);
        Assert.Equal(101.01, plot.YAxes[1].Max, 9);
    }

    [Fact]
    public void ZoomToFitYAndY2TakeOnlyTheTracesOfTheirAxis()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        var plot = PanelParts.PlotOf(panel);
        panel.AddChannel(1);
        panel.AddChannelY2(2);
        panel.AddRawDataSegment(1, 0, new[] { -20, 50 }, 1);
        panel.AddRawDataSegment(2, 0, new[] { 1000, 3000 }, 1);

        // Each fit ignores the other axis's trace; by the same rule, -20 and 50 give -20.7 and
        // 50.707, and 1000 and 3000 give 980 and 980 + 2020 × 1.01 = 3020.2.
        panel.ZoomToFitY();
        panel.ZoomToFitY2();

        Assert.Equal(-20.7, plot.YAxes[0].Min, 9);
        Assert.Equal(50.707, plot.YAxes[0].Max, 9);
        Assert.Equal(980, plot.YAxes[1].Min, 9);
        Assert.Equal(3020.2, plot.YAxes[1].Max, 9);
    }
}
