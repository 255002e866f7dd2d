using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Iocomp.Instrumentation.Plotting;
using Robo2DataDisplay;

// WinForms controls are not thread-safe: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Finds the parts of a panel that its user sees: the plot and the toolbar items.
/// </summary>
static class PanelParts
{
    /// <summary>Shows the panel in a form, so that visibility and sizes are those a user sees.</summary>
    public static Form Show(Control panel)
    {
        var form = new Form { Width = 800, Height = 600 };
        panel.Dock = DockStyle.Fill;
        form.Controls.Add(panel);
        form.Show();
        return form;
    }

    public static Plot PlotOf(Control panel)
    {
        return panel.Controls.OfType<Plot>().Single();
    }

    public static T Item<T>(Control panel, string toolTip) where T : ToolStripItem
    {
        return panel.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.OfType<T>()).Single(item => item.ToolTipText == toolTip);
    }

    public static void Click(Control panel, string toolTip)
    {
        Item<ToolStripItem>(panel, toolTip).PerformClick();
    }

    public static NumericUpDownWithEnter Box(Control panel, string toolTip)
    {
        return Item<ToolStripNumericUpDown>(panel, toolTip).NumericUpDownWithEnter;
    }

    /// <summary>Raises the control's Validating, as leaving the box does.</summary>
    public static void Validate(Control control)
    {
        Invoke(control, "OnValidating", new CancelEventArgs());
    }

    /// <summary>Presses a key in the control.</summary>
    public static KeyEventArgs Press(Control control, Keys key)
    {
        var e = new KeyEventArgs(key);
        Invoke(control, "OnKeyDown", e);
        return e;
    }

    private static void Invoke(Control control, string method, EventArgs e)
    {
        control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
    }
}
