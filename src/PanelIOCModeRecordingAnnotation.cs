/*
 * Puts valve markers on the recording plot inherited from PanelIOCModeRecording. Each marker is an
 * orange line and a red text label showing the valve number, both at the same x axis value and
 * both added to plot.Annotations. The pair is also kept in valveAnnotations, so
 * RemoveValveAnnotations takes back only these annotations and leaves any others on the plot.
 */
using System.Collections.Generic;
using System.Drawing;
using Iocomp.Classes;
using Iocomp.Types;

namespace Robo2DataDisplay
{
    /// <summary>
    /// Recording panel with valve annotations.
    /// </summary>
    public class PanelIOCModeRecordingAnnotation : PanelIOCModeRecording
    {

        private List<AnnotationIndex> valveAnnotations;
        /// <summary>
        /// Stores the plot indices returned by Annotations.Add along with the annotation objects
        /// themselves; removal works by object reference.
        /// </summary>
        private class AnnotationIndex
        {
            public int lineIndex;
            public int textIndex;
            public PlotAnnotationBase lineAnnotation;
            public PlotAnnotationBase textAnnotation;

            public AnnotationIndex(int lIndex, int tIndex, PlotAnnotationBase lAnn, PlotAnnotationBase tAnn)
            {
                lineIndex = lIndex;
                textIndex = tIndex;
                lineAnnotation = lAnn;
                textAnnotation = tAnn;
            }
        }

        #region Constructor

        public PanelIOCModeRecordingAnnotation(PropertyGUIMode propGUI): base(propGUI)
        {

            valveAnnotations = new List<AnnotationIndex>();
        }
        #endregion


        /// <summary>
        /// x is in axis units. Returns the pair's position in valveAnnotations, not a plot index:
        /// the first call after construction or after RemoveValveAnnotations returns 0, the next
        /// returns 1.
        /// </summary>
        public int AddValveAnnotation(int x, int valve)
        {
            PlotAnnotationLine valveLineAnnotation = new PlotAnnotationLine();
            PlotAnnotationText valveTextAnnotation = new PlotAnnotationText();

            // The shared styling is applied first; only X and the text differ from one valve to
            // the next.
            InitAnnotation(valveLineAnnotation, valveTextAnnotation);

            valveLineAnnotation.X = x;
            valveTextAnnotation.X = x;

            valveTextAnnotation.Text = valve.ToString();

            int valveLine = plot.Annotations.Add(valveLineAnnotation);
            int valveText = plot.Annotations.Add(valveTextAnnotation);

            // create a new annotation pair and add to the collection
            AnnotationIndex annIdx = new AnnotationIndex(valveLine, valveText, valveLineAnnotation, valveTextAnnotation);
            valveAnnotations.Add(annIdx);

            return this.valveAnnotations.Count - 1;  // return the index mark which can be used to edit it
        }

        /// <summary>
        /// The list is cleared after removal, so positions returned earlier no longer refer to
        /// anything and the next AddValveAnnotation starts again at 0.
        /// </summary>
        public void RemoveValveAnnotations()
        {
            foreach (AnnotationIndex annIndex in valveAnnotations)
            {
                plot.Annotations.Remove(annIndex.lineAnnotation);
                plot.Annotations.Remove(annIndex.textAnnotation);
            }
            valveAnnotations.Clear();
        }

        /// <summary>
        /// X is in axis units and Y in relative units, so markers follow the data along x but keep
        /// a fixed vertical place. With Width 0 and Height 0.05 the line is a short vertical tick
        /// at Y 0.97, and the label sits at Y 0.93.
        /// </summary>
        private void InitAnnotation(PlotAnnotationLine lineAnn, PlotAnnotationText textAnn)
        {

            lineAnn.Height = 0.05;
            lineAnn.UnitTypeX = PlotUnitType.Axis;
            lineAnn.UnitTypeY = PlotUnitType.Relative;
            lineAnn.Width = 0;
            lineAnn.Y = 0.97;
            lineAnn.Pen.Color = Color.Orange;

            textAnn.FixedSize = true;
            textAnn.Height = 200;
            textAnn.UnitTypeX = PlotUnitType.Axis;
            textAnn.UnitTypeY = PlotUnitType.Relative;
            textAnn.Y = 0.93;
            textAnn.ForeColor = Color.Red;
        }
    }
}
