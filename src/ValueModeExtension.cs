/*
 * Extension methods give each ValueMode its description and Y-axis label, read from its
 * ValueModeAttribute, along with its toolbar icon and the next mode in a fixed cycle.
 */
using ExtendedEnums;

namespace Robo2DataDisplay
{
    /// <summary>
    /// Holds the per-member text that the enum declares in its attribute.
    /// </summary>
    internal class ValueModeAttribute : ExtendedEnums.EnumAttribute
    {
        public string Description { get; set; }
        public string YAxisLabel { get; set; }
    }

    internal static class ValueModeExtension
    {
        /// <summary>
        /// Relies on the member carrying a ValueModeAttribute; the cast and the property read fail
        /// otherwise.
        /// </summary>
        public static string GetDescription(this ValueMode valueMode)
        {
            string result = ((ValueModeAttribute) valueMode.GetAttribute()).Description;
            return result;
        }

        public static string GetLabelYAxis(this ValueMode valueMode)
        {
            string result = ((ValueModeAttribute) valueMode.GetAttribute()).YAxisLabel;
            return result;
        }

        public static System.Drawing.Bitmap GetIcon(this ValueMode value)
        {
            switch (value)
            {
                case ValueMode.Maximum:
                    return Robo2DataDisplay.Properties.Resources.IVPlot_Max;
                case ValueMode.Minimum:
                    return Robo2DataDisplay.Properties.Resources.IVPlot_Min;
                case ValueMode.AreaUnderTheCurve:
                // AreaUnderTheCurve and any value outside the named members share the area icon.
                default:
                    return Robo2DataDisplay.Properties.Resources.IVPlot_AreaUnderTheCurve;
            }
        }

        /// <summary>
        /// Cycles Maximum to Minimum to AreaUnderTheCurve and back to Maximum; an unnamed value
        /// restarts at Maximum.
        /// </summary>
        public static ValueMode GetNextMode(this ValueMode value)
        {
            switch (value)
            {
                case ValueMode.Maximum:
                    return ValueMode.Minimum;

                case ValueMode.Minimum:
                    return ValueMode.AreaUnderTheCurve;

                case ValueMode.AreaUnderTheCurve:
                default:
                    return ValueMode.Maximum;
            }
        }
    }
}
