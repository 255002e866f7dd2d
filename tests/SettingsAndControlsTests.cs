/*
 * Covers the settings classes PropertyGUI and PropertyGUI2Y, the numeric input boxes and the
 * ordering of TraceKey. The palette tests follow the order in which colours are handed out, used
 * up and freed. The box tests type text, press keys or move focus, and then read back Value and
 * Text.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Robo2DataDisplay;
using Xunit;

/// <summary>The jobs of the settings classes, the numeric boxes and TraceKey.</summary>
public class SettingsAndControlsTests
{
    [Fact]
    public void PaletteIsHandedOutInOrderAndFreedAgain()
    {
        var prop = new PropertyGUI();
        // Sixteen requests from a palette of fifteen colours: index 14 is magenta, and with every
        // colour in use the sixteenth request starts again at black.
        var colours = Enumerable.Range(0, 16).Select(i => prop.GetNextUnusedColor()).ToList();

        Assert.Equal(new[] { Color.Black, Color.Red, Color.Green }, colours.Take(3));
        Assert.Equal(Color.Magenta, colours[14]);
        Assert.Equal(Color.Black, colours[15]);
        // Freeing one colour makes it the next one handed out.
        prop.ResetUsedColor(Color.Green);
        Assert.Equal(Color.Green, prop.GetNextUnusedColor());
        Assert.Equal(Color.Black, prop.GetNextUnusedColor());
        // Calling without an argument frees every colour, so the order starts again from black.
        prop.ResetUsedColor();
        Assert.Equal(Color.Black, prop.GetNextUnusedColor());
        Assert.Equal(Color.Red, prop.GetNextUnusedColor());
        // Index 17 wraps past the fifteen colours to index 2, which is green.
        Assert.Equal(Color.Green, PropertyGUI.GetTraceColor(17));
    }

    [Fact]
    public void XSelectionSetsSpanAndUnitFactor()
    {
        var prop = new PropertyGUI2Y();
        // The default of "10 s" gives a span of 10000000 source units, and the factor 1E-6 turns
        // that into 10 on the axis.
        Assert.Equal("10 s", prop.XSelection);
        Assert.Equal(10000000, prop.PlotAxisXSpan);
        Assert.Equal(1E-6, prop.PlotAxisXUnitFactor);

        prop.PlotAxisXMin = 7;
        // Choosing a range also resets the X minimum to 0.
        prop.XSelection = "500 ms";
        Assert.Equal(0, prop.PlotAxisXMin);
        Assert.Equal(500000, prop.PlotAxisXSpan);
        Assert.Equal(1E-3, prop.PlotAxisXUnitFactor);
        prop.XSelection = "2 min";
        Assert.Equal(120000000, prop.PlotAxisXSpan);
        // The factor 1/60E6 turns the span of 120000000 into 2 on the axis.
        Assert.Equal(1 / 60E6, prop.PlotAxisXUnitFactor, 15);

        // The constructor takes the list of ranges and the one to start with, and the span follows
        // the chosen "2 s".
        var custom = new PropertyGUI2Y(new[] { "1 s", "2 s" }, "2 s");
        Assert.Equal(new[] { "1 s", "2 s" }, custom.XRanges);
        Assert.Equal(2000000, custom.PlotAxisXSpan);
    }

    [Fact]
    public void UnitBoxShowsTheUnitAndTakesTheTypedNumberClamped()
    {
        var box = new ToolStripNumericUpDownUnit().NumericUpDownUnit;
        box.Minimum = -10;
        box.Maximum = 100;
        box.Unit = "mV";
        box.Value = 5;
        Assert.Equal("5 mV", box.Text);

        // Return or Tab parses the number in front of the unit and clamps it to Minimum..Maximum,
        // so 900 becomes 100 and -900 becomes -10. Text that does not parse leaves the value
        // unchanged.
        box.Text = "42 mV";
        PanelParts.Press(box, Keys.Return);
        Assert.Equal(42, box.Value);
        box.Text = "900 mV";
        PanelParts.Press(box, Keys.Tab);
        Assert.Equal(100, box.Value);
        box.Text = "-900 mV";
        PanelParts.Press(box, Keys.Return);
        Assert.Equal(-10, box.Value);
        box.Text = "many mV";
        PanelParts.Press(box, Keys.Return);
        Assert.Equal(-10, box.Value);

        // Leaving the box with the mouse takes the typed number too.
        var next = new TextBox();
        using (var form = new Form())
        {
            form.Controls.Add(box);
            form.Controls.Add(next);
            form.Show();
            // Losing focus also takes the typed number and writes the text back as "value unit".
            box.Focus();
            box.Text = "37 mV";
            next.Focus();
            Assert.Equal(37, box.Value);
            Assert.Equal("37 mV", box.Text);
        }
    }

    [Fact]
    public void EnterMovesTheFocusOnOnlyInAForm()
    {
        var box = new NumericUpDownWithEnter();
        var next = new TextBox();
        int keyDowns = 0;
        box.KeyDown += (sender, e) => keyDowns++;
        using (var form = new Form())
        {
            form.Controls.Add(box);
            form.Controls.Add(next);
            form.Show();
            box.Focus();
            // In a form, Return moves the focus to the next control and the KeyDown event is never
            // raised.
            PanelParts.Press(box, Keys.Return);
            Assert.Same(next, form.ActiveControl);
            Assert.Equal(0, keyDowns);
        }

        // Hosted in a ToolStripNumericUpDown, the box is not in a form, so Return reaches KeyDown
        // instead.
        var hosted = new ToolStripNumericUpDown().NumericUpDownWithEnter;
        hosted.KeyDown += (sender, e) => keyDowns++;
        PanelParts.Press(hosted, Keys.Return);
        Assert.Equal(1, keyDowns);
    }

    [Fact]
    public void SizeBoxShowsTheScaledMinimumSize()
    {
        var box = new NumericUpDownSize();
        box.ValueMinWidth = 320;
        box.ValueMinHeight = 240;

        // The text and both values are the minimum size multiplied by the scale factor: 320 × 2
        // and 240 × 2.
        box.ValueScaleFactor = 2;

        Assert.Equal("640 x 480", box.Text);
        Assert.Equal(640, box.ValueWidth);
        Assert.Equal(480, box.ValueHeight);
    }

    [Fact]
    public void TraceKeysOrderByWellThenRecording()
    {
        // The first number decides the order on its own, and the second number is compared only
        // when the first numbers are equal.
        Assert.Equal(-1, new TraceKey(1, 9).CompareTo(new TraceKey(2, 0)));
        Assert.Equal(-1, new TraceKey(2, 1).CompareTo(new TraceKey(2, 3)));
        Assert.Equal(0, new TraceKey(2, 3).CompareTo(new TraceKey(2, 3)));
        Assert.Equal(1, new TraceKey(2, 4).CompareTo(new TraceKey(2, 3)));
        Assert.Equal(1, new TraceKey(3, 0).CompareTo(new TraceKey(2, 3)));
    }
}
