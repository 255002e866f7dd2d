/*
 * Holds plot panel settings with an x axis time span chosen from a list of range strings. Each
 * selection is turned into the inherited axis minimum, span and unit factor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Iocomp.Classes;
using RoboTools;

namespace Robo2DataDisplay
{
    #region Class PropertyGUI2Y

    /// <summary>
    /// Panel properties with a selectable X axis time span.
    /// </summary>
    public class PropertyGUI2Y : PropertyGUI
    {
        public string[] XRanges
        {
            get { return xRanges; }
        }

        public string XSelection
        {
            get
            {
                return xSelection;
            }
            set
            {
                xSelection = value;
                // The span comes from UnitConvert.Time, and the factor is picked by unit suffix;
                // if none of " ms", " s" or " min" appears, the previous factor stays. Example:
                // "10 s" gives minimum 0, that span and factor 1E-6, and " min" divides the
                // seconds factor by 60.
                long xSpan = UnitConvert.Time(xSelection);
                PlotAxisXMin = 0;
                PlotAxisXSpan = xSpan;
                if (xSelection.Contains(" ms"))
                {
                    PlotAxisXUnitFactor = 1E-3;
                }
                if (xSelection.Contains(" s"))
                {
                    PlotAxisXUnitFactor = 1E-6;
                }
                if (xSelection.Contains(" min"))
                {
                    PlotAxisXUnitFactor = 1.0 / (1E6 * 60);
                }
            }
        }

        private string[] xRanges = new string[] { "5 s", "10 s", "20 s", "30 s", "60 s", "120 s", "180 s", "300 s" };
        private string xSelection = "10 s";

        /// <summary>
        /// Default constructor
        /// </summary>
        public PropertyGUI2Y()
            : base()
        {
            // Assigning the field through the setter derives the axis values for the default "10
            // s".
            this.XSelection = xSelection;
            this.ViewPadding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.PlotBackColor = Color.White;
        }

            public PropertyGUI2Y(string[] xRangesOverride, string xSelectionOverride)
            : base()
            {
                // The override selection is not checked against the override ranges.
                this.xRanges = xRangesOverride;
                this.XSelection = xSelectionOverride;
                this.ViewPadding = new System.Windows.Forms.Padding(0, 0, 0, 0);
                this.PlotBackColor = Color.White;
            }

    }

    #endregion class PropertyGUI2Y

}
