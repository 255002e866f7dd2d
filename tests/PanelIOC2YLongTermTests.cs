using System.Linq;
using System.Windows.Forms;
using Iocomp.Instrumentation.Plotting;
using Robo2DataDisplay;
using Xunit;

public class PanelIOC2YLongTermTests
{
    [Fact]
    public void AddRawDataSegmentPlacesSampleIAtTimeStampPlusITicks()
    {
        var panel = new PanelIOC2YLongTerm(new PropertyGUI2Y());
        panel.AddChannel(1);
        panel.AddRawDataSegment(1, 2000000, new[] { 5, 7, 9 }, 500000);
        var trace = panel.Controls.OfType<Plot>().Single().Channels[0];
        Assert.Equal(3, trace.Count);
        Assert.Equal(2.0, trace.GetX(0), 9);
        Assert.Equal(3.0, trace.GetX(2), 9);
        Assert.Equal(9, trace.GetY(2));
    }
}
