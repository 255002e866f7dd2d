/*
 * Shows a resolution built from a scale step: the text is "width x height", with each side equal
 * to a stored minimum times the integer part of Value. ValueWidth and ValueHeight are read-only
 * and only change when the text is rebuilt.
 */
using System.Windows.Forms;

namespace Robo2DataDisplay
{
    public class NumericUpDownSize : NumericUpDown
    {
        private int valueMinWidth = 0;
        private int valueMinHeight = 0;
        private int valueWidth = 0;
        private int valueHeight = 0;

        public int ValueScaleFactor 
        { 
            get { return (int)Value; }
            set { Value = value; }
        }

        public int ValueMinWidth
        {
            get { return valueMinWidth; }
            set { valueMinWidth = value; }
        }

        public int ValueMinHeight
        {
            get { return valueMinHeight; }
            set { valueMinHeight = value; }
        }

        public int ValueWidth { get { return valueWidth; } }
        public int ValueHeight { get { return valueHeight; } }
        

        protected override void UpdateEditText()
        {
            // With ValueMinWidth 320, ValueMinHeight 240 and Value 2.7, the cast gives 2, so the
            // text reads "640 x 480".
            valueWidth = ValueMinWidth * ValueScaleFactor;
            valueHeight = ValueMinHeight * ValueScaleFactor;
            Text = valueWidth.ToString() + " x " + valueHeight.ToString();
        }

    }
}
