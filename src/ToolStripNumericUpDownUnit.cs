/*
 * Hosts the two numeric boxes on tool strips: each host creates its box in the constructor, and
 * its typed property casts Control back to that class.
 */
namespace Robo2DataDisplay
{
    public class ToolStripNumericUpDownUnit : System.Windows.Forms.ToolStripControlHost
    {
        public ToolStripNumericUpDownUnit() : base(new NumericUpDownUnit()) { }

        public NumericUpDownUnit NumericUpDownUnit { get { return (NumericUpDownUnit)Control; } }
    }

    public class ToolStripNumericUpDown : System.Windows.Forms.ToolStripControlHost
    {
        public ToolStripNumericUpDown() : base(new NumericUpDownWithEnter()) { }

        public NumericUpDownWithEnter NumericUpDownWithEnter { get { return (NumericUpDownWithEnter)Control; } }
    }
}
