using System;
using System.ComponentModel; // for CancelEventArgs
using System.Windows.Forms; // for Control

namespace Robo2DataDisplay
{
	/// <summary>
	///  NumberBox control.
	///  https://stackoverflow.com/questions/2571088/is-there-a-numericupdown-control-with-a-decimal-places-and-step-size
	/// </summary>
	public class NumericUpDownUnit : NumericUpDown
	{
        /// <summary>
        /// Suffix shown after the number, separated by one space.
        /// </summary>
        private string unit = "";
 
		public NumericUpDownUnit()
		{

		}

        public string Unit
        {
            get { return unit; }
            set
            {
                unit = value;
                UpdateEditText();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Strips the space and unit from the end, parses an integer and clamps it to Minimum and
        /// Maximum; text that is only the suffix or not an integer leaves Value unchanged.
        /// </summary>
        private void SetValueFromText()
        {
            if (this.Text.Length > (unit.Length+1))
            {
                string s = this.Text.Remove(this.Text.Length - (unit.Length + 1));
                int val;
                bool success = int.TryParse(s, out val);
                if (success)
                {
                    if (val > this.Maximum)
                    {
                        this.Value = this.Maximum;
                        return;
                    }
                    if (val < this.Minimum)
                    {
                        this.Value = this.Minimum;
                        return;
                    }

                    this.Value = val;
                }
            }
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter commits the typed text without passing the key on; Tab commits and then
            // continues normally.
            if (e.KeyCode == Keys.Return)
            {
                SetValueFromText();
                // Rebuilt also when Value did not change, such as a number clamped to a Maximum
                // that Value already held.
                UpdateEditText();
            }
            else if (e.KeyCode == Keys.Tab)
            {
                SetValueFromText();
                base.OnKeyDown(e);
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
        }

        /// <summary>
        /// Leaving the box, also by a mouse click, commits the typed text before the base class
        /// rebuilds the text from Value.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            SetValueFromText();
            base.OnLostFocus(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
        }

        protected override void OnCausesValidationChanged(EventArgs e)
        {
            base.OnCausesValidationChanged(e);
        }

        /// <summary>
        /// Left empty so the base class does not reparse the text, which would fail on the unit
        /// suffix.
        /// </summary>
        protected override void ValidateEditText()
        {
            //note: override action, but do nothing !!!!
            //https://stackoverflow.com/questions/35076699/prevent-updownbase-from-reformatting-my-text
        }

        protected override void UpdateEditText()
        {
            // Rebuilds the text as value, space, unit, the format SetValueFromText expects.
            this.Text = this.Value.ToString() + " " + unit;
        }
    }
}
