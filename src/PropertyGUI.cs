/*
 * Holds the appearance settings for a plot display (view, grid, plot area, three axes and labels)
 * and hands out trace colours from a fixed fifteen-colour palette. The constructor gives every
 * setting a default, and callers change them through plain properties. GetNextUnusedColor claims
 * the first free slot in usedColor. The ResetUsedColor overloads free one slot or all of them, and
 * extraBlackCount covers Blacks given out once the palette is full. GetTraceColor is static and
 * maps an ID straight to a palette colour without touching the per-instance usage flags.
 */
using System.Drawing;
using System.Windows.Forms;

using Iocomp.Instrumentation;

namespace Robo2DataDisplay
{
    public class PropertyGUI
    {
        public enum ScaleType
        {
            Linear,
            Log10
        }

        /// <summary>
        /// One flag per palette entry, index-matched to plotTraceColors, so both arrays must stay
        /// the same length; each instance tracks its own usage.
        /// </summary>
        private bool[] usedColor = new bool[15];
        /// <summary>Blacks handed out while every palette colour was taken.</summary>
        private int extraBlackCount;

        /// <summary>
        /// Defaults are Control-coloured view and grid, a white plot area, black borders, axes and
        /// labels with borders turned off, zero padding, empty labels, zero minimums and spans, and
        /// unit factors of 1.0.
        /// </summary>
        public PropertyGUI()
        {
            this.ViewBackColor = SystemColors.Control;
            this.ViewPadding = new Padding(0, 0, 0, 0);
            this.ViewBorder = false;
            this.ViewBorderColor = Color.Black;

            this.GridBackColor = SystemColors.Control;
            this.GridPadding = new Padding(0);
            this.GridBorder = false;
            this.GridBorderColor = Color.Black;

            this.PlotBackColor = Color.White;
            this.PlotGridLineColor = SystemColors.Control;
            this.PlotPadding = new Padding(0);
            this.PlotBorder = false;
            this.PlotBorderColor = Color.Black;

            // X-Axis
            this.PlotAxisXScaleType = ScaleType.Linear;
            this.PlotAxisXLabel = "";
            this.PlotAxisXMin = 0;
            this.PlotAxisXSpan = 0;
            this.PlotAxisXUnitFactor = 1.0;
            this.PlotAxisYLabel = "";
            this.PlotAxisXColor = Color.Black;
            this.PlotAxisXTitleMarginSpacing = 0;

            // Y-Axis
            this.PlotAxisYMin = 0;
            this.PlotAxisYSpan = 0;
            this.PlotAxisYUnitFactor = 1.0;            
            this.PlotAxisYColor = Color.Black;

            // Y2-Axis
            this.PlotAxisY2Label = "";
            this.PlotAxisY2Min = 0;
            this.PlotAxisY2Span = 0;
            this.PlotAxisY2UnitFactor = 1.0;
            this.PlotAxisY2Color = Color.Black;

            //Labels
            this.PlotLabelColor = Color.Black;
        }

        public Color ViewBackColor{ get; set; }
        public Padding ViewPadding { get; set; }
        public bool ViewBorder { get; set; }
        public Color ViewBorderColor { get; set; }

        public Color GridBackColor{ get; set; }
        public Padding GridPadding { get; set; }
        public bool GridBorder { get; set; }
        public Color GridBorderColor { get; set; }

        public Color PlotBackColor{ get; set; }
        public Color PlotGridLineColor { get; set; }
        public Padding PlotPadding { get; set; }
        public bool PlotBorder { get; set; }
        public Color PlotBorderColor { get; set; }

        public ScaleType PlotAxisXScaleType { get; set; }
        public string PlotAxisXLabel { get; set; }
        /// <summary>
        /// X bounds are whole numbers (long), while the Y and Y2 bounds are doubles.
        /// </summary>
        public long PlotAxisXMin { get; set; }
        public long PlotAxisXSpan { get; set; }
        public double PlotAxisXUnitFactor { get; set; }
        public Color PlotAxisXColor { get; set; }
        public int PlotAxisXTitleMarginSpacing { get; set; }

        public string PlotAxisYLabel { get; set; }
        public double PlotAxisYMin { get; set; }
        public double PlotAxisYSpan { get; set; }
        public double PlotAxisYUnitFactor { get; set; }
        public Color PlotAxisYColor{ get; set; }
        
        public string PlotAxisY2Label { get; set; }
        public double PlotAxisY2Min { get; set; }
        public double PlotAxisY2Span { get; set; }
        public double PlotAxisY2UnitFactor { get; set; }
        public Color PlotAxisY2Color{ get; set; }
        
        public Color PlotLabelColor { get; set; }

        /// <summary>
        /// Order matters here: it fixes which colour GetNextUnusedColor hands out first and which
        /// colour GetTraceColor returns for each ID; the array is static and shared, while the
        /// usage flags are per instance.
        /// </summary>
        private static Color[] plotTraceColors = new Color[] { Color.Black, Color.Red, Color.Green, Color.Blue, Color.Orange, Color.YellowGreen, Color.Aqua, Color.Violet, Color.Yellow, Color.Crimson, Color.MediumPurple, Color.Salmon, Color.Chocolate, Color.Olive, Color.Magenta };

        /// <summary>
        /// Returns the lowest-index free colour, so freed gaps are refilled first; for example,
        /// with Black, Red and Green taken and Red then freed, the next call returns Red again.
        /// </summary>
        public Color GetNextUnusedColor()
        {
            for(int i = 0; i < usedColor.Length; i++)
            {
                if(usedColor[i] == false)
                {
                    usedColor[i] = true;
                    return plotTraceColors[i];
                }
            }
            // When all 15 colours are taken, Black is returned and counted, so freeing it later
            // does not clear the flag of the first trace that really got Black.
            extraBlackCount++;
            return Color.Black;
        }

        /// <summary>
        /// Frees an extra Black first, else only the first palette slot whose colour equals the
        /// argument. A colour not in the palette is ignored. Color equality also compares named
        /// state, so an ARGB-built black does not match Color.Black.
        /// </summary>
        public void ResetUsedColor(Color color)
        {
            if (color == Color.Black && extraBlackCount > 0)
            {
                extraBlackCount--;
                return;
            }
            for (int i = 0; i < plotTraceColors.Length; i++)
            {
                if (plotTraceColors[i] == color)
                {
                    usedColor[i] = false;
                    return;
                }
            }            
        }

        /// <summary>
        /// Clears every slot and the extra-Black count, so the next GetNextUnusedColor call starts
        /// again at Black.
        /// </summary>
        public void ResetUsedColor()
        {
            extraBlackCount = 0;
            for (int i = 0; i < usedColor.Length; i++)
            {
                usedColor[i] = false;
            }
        }

        public static Color GetTraceColor(int ID)
        {
            // ID must be non-negative, because % keeps the sign of the dividend and a negative
            // index throws; ID 17 gives 17 % 15 = 2, which is Green.
            int index = ID % plotTraceColors.Length;
            return plotTraceColors[index];
        }
    }
}
