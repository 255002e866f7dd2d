/*
 * Each test builds its own PanelIOCSimple or PanelIOCXYOverlayTrace, drives it only through its
 * public members, and reads the results back from the Plot control that PanelParts.PlotOf finds
 * inside the panel. Tests that depend on layout or toolbar clicks first show the panel through
 * PanelParts.Show and dispose it when done.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Instrumentation.Plotting.Types;
using Iocomp.Types;
using Robo2DataDisplay;
using Xunit;

/// <summary>The jobs of PanelIOCSimple and PanelIOCXYOverlayTrace.</summary>
public class PanelIOCSimpleTests
{
    [Fact]
    public void ChannelsTakeTheNextUnusedColourAndRemoveChannelsFreesThem()
    {
        var panel = new PanelIOCSimple(new PropertyGUIMode());
        var channels = PanelParts.PlotOf(panel).Channels;

        // Colours come from the settings palette in order, so the first two channels get black and
        // red; the returned number is the channel's index.
        int first = panel.AddChannel();
        int second = panel.AddChannel();
        panel.AddXY(second, 1.5, 2.5);

        Assert.Equal(Color.Black, channels[first].Color);
        Assert.Equal(Color.Red, channels[second].Color);
        Assert.Equal(1.5, channels[second].GetX(0));
        // The only point added is (1.5, 2.5), so YMax is just its y value.
        Assert.Equal(2.5, channels[second].YMax);
        panel.RemoveChannels();
        Assert.Equal(0, channels.Count);
        // RemoveChannels also frees the palette, so numbering restarts at 0 and the next channel
        // gets black again.
        Assert.Equal(0, panel.AddChannel());
        Assert.Equal(Color.Black, channels[0].Color);
    }

    [Fact]
    public void RangesSettingsAndTheLogXAxis()
    {
        var prop = new PropertyGUIMode();
        prop.PlotAxisXScaleType = PropertyGUI.ScaleType.Log10;
        // A unit factor of 0.5 halves every X value the panel passes to the axis.
        prop.PlotAxisXUnitFactor = 0.5;
        var panel = new PanelIOCSimple(prop);
        var plot = PanelParts.PlotOf(panel);
        Assert.Equal(ScaleType.Log10, plot.XAxes[0].ScaleType);
        Assert.Equal(ScaleType.Linear, new PanelIOCSimple(new PropertyGUIMode()).Controls.OfType<Plot>().Single().XAxes[0].ScaleType);

        // With the 0.5 factor, XMin 10 becomes an axis minimum of 5 and XSpan 20 becomes a span of
        // 10, while Y values pass through unchanged.
        panel.XMin = 10;
        panel.XSpan = 20;
        panel.YMin = -3;
        panel.YSpan = 6;
        Assert.Equal(5, plot.XAxes[0].Min);
        Assert.Equal(10, plot.XAxes[0].Span);
        Assert.Equal(-3, plot.YAxes[0].Min);
        Assert.Equal(6, plot.YAxes[0].Span);

        plot.XAxes[0].Min = 0;
        // An empty XRange applies the stored XMin again, so the manual change to 0 is replaced by
        // 5.
        panel.XRange = "";
        Assert.Equal(5, plot.XAxes[0].Min);
        // The label changes only on the settings object; UpdateUI is what copies it to the axis
        // title.
        prop.PlotAxisYLabel = "Current [nA]";
        panel.UpdateUI();
        Assert.Equal("Current [nA]", plot.YAxes[0].TitleText);
    }

    [Fact]
    public void ZoomBoxUndoAndEditButton()
    {
        var panel = new PanelIOCSimple(new PropertyGUIMode());
        var plot = PanelParts.PlotOf(panel);
        using (PanelParts.Show(panel))
        {
            // Undo with nothing zoomed leaves the toolbar mode at None.
            PanelParts.Click(panel, "Undo Zoom");
            Assert.Equal(PlotToolBarCommandStyle.None, plot.ToolBarAdapter.Mode);
            PanelParts.Click(panel, "Zoom Box");
            Assert.Equal(PlotToolBarCommandStyle.ZoomBox, plot.ToolBarAdapter.Mode);
            plot.YAxes[0].Min = 4;
            // Undo puts the Y minimum back to 0 after it was moved to 4.
            PanelParts.Click(panel, "Undo Zoom");
            Assert.Equal(0, plot.YAxes[0].Min);

            // "Edit Plot" toggles the toolstrip, so the second click hides it again.
            PanelParts.Click(panel, "Edit Plot");
            Assert.True(panel.IocompToolStripVisible);
            PanelParts.Click(panel, "Edit Plot");
            Assert.False(panel.IocompToolStripVisible);
        }
    }

    [Fact]
    public void OverlayTraceChannelsTakeDataAndReportClicksByName()
    {
        var panel = new PanelIOCXYOverlayTrace();
        var channels = PanelParts.PlotOf(panel).Channels;
        var events = new List<PanelIOCXYOverlayTrace.DataPointClickEventArgs>();
        panel.EvtDataPointClick += (sender, e) => events.Add(e);

        // Overlay channels are numbered from 1, and the plot keys them by that number as a string.
        Assert.Equal(1, panel.AddChannel());
        Assert.Equal(2, panel.AddChannel());
        panel.AddXYDataToChannel(2, new List<Point> { new Point(1, 10), new Point(2, 20) });
        Assert.Equal(0, channels["1"].Count);
        Assert.Equal(20, channels["2"].YMax);

        // Trace index 1 is channel "2"; the click on index -1 must raise no event, so only one
        // event is recorded.
        channels.Trace[1].ClickDataPoint(1);
        channels.Trace[1].ClickDataPoint(-1);
        Assert.Equal("2", events.Single().ChannelName);
        Assert.Equal(1, events.Single().DataPointIndex);

        panel.RemoveChannels();
        Assert.Equal(0, channels.Count);
        // Unlike PanelIOCSimple, removing the channels does not reset the numbering, so the next
        // channel is 3.
        Assert.Equal(3, panel.AddChannel());
    }

    [Fact]
    public void OverlayTraceToolStripTakesItsHeightOffThePlot()
    {
        var panel = new PanelIOCXYOverlayTrace();
        using (PanelParts.Show(panel))
        {
            var plot = PanelParts.PlotOf(panel);
            var toolBar = panel.Controls.OfType<PlotToolBarStandard>().Single();
            int height = plot.Height;

            panel.IocompToolStripVisible = true;
            Assert.True(panel.IocompToolStripVisible);
            // Showing the toolstrip shrinks the plot by exactly the toolbar's height.
            Assert.Equal(height - toolBar.Height, plot.Height);
        }
    }
}
