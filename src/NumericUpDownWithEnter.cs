/*
 * Numeric box where Return moves focus on instead of going to the base key handling.
 */
using System.Windows.Forms;

namespace Robo2DataDisplay
{
    public class NumericUpDownWithEnter : System.Windows.Forms.NumericUpDown
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (this.ParentForm != null)
                {
                    // Moves forward in tab order, counting only tab stops, entering nested
                    // containers and wrapping past the last control.
                    this.ParentForm.SelectNextControl(this, true, true, true, true);
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
