using System;
using System.Windows.Forms;
using Robo2DataDisplay;

namespace Example
{
    /// <summary>
    /// The host's part: a form with a long-term panel and a recording panel, each with a channel fed
    /// with a few computed data segments.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var longTerm = new PanelIOC2YLongTerm(new PropertyGUI2Y()) { Dock = DockStyle.Top, Height = 300 };
            var recording = new PanelIOCModeRecordingAnnotation(new PropertyGUIMode()) { Dock = DockStyle.Fill };
            longTerm.AddChannel(1);
            recording.AddChannel(1);
            for (int segment = 0; segment < 5; segment++)
            {
                // 100 samples of a sine, 1 ms apart, each segment starting 100 ms after the last.
                var data = new int[100];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = (int)(500 * Math.Sin((segment * 100 + i) / 50.0));
                }
                longTerm.AddRawDataSegment(1, segment * 100000, data, 1000);
                recording.AddRawDataSegment(1, 1, 1, segment * 100000, data, 1000);
            }
            recording.AddValveAnnotation(200, 1);
            recording.ZoomToFitX();
            recording.ZoomToFitY();

            var form = new Form { Text = "Robo2DataDisplay example", Width = 800, Height = 600 };
            form.Controls.Add(recording);
            form.Controls.Add(longTerm);
            Application.Run(form);
        }
    }
}
