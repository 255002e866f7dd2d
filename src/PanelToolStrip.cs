using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Robo2DataDisplay
{
    /// <summary>
    /// Panel that holds tool strips docked on its sides; rectDisplay is the area left for the
    /// content.
    /// </summary>
    public class PanelToolStrip : Panel
    {
        private List<ToolStrip> toolStrips = new List<ToolStrip>();

        /// <summary>Size given to tool strip items added with a size, e.g. combo boxes.</summary>
        protected Size defaultComboboxSize = new Size(100, 21);

        /// <summary>Space kept free between the panel border and its content.</summary>
        public Padding PaddingControls { get; set; }

        /// <summary>
        /// The client area less PaddingControls and less the tool strips docked on it.
        /// </summary>
        protected Rectangle rectDisplay
        {
            get
            {
                Rectangle rect = new Rectangle(PaddingControls.Left, PaddingControls.Top,
                    ClientSize.Width - PaddingControls.Horizontal, ClientSize.Height - PaddingControls.Vertical);
                foreach (ToolStrip toolStrip in toolStrips)
                {
                    switch (toolStrip.Dock)
                    {
                        case DockStyle.Top:
                            rect.Y += toolStrip.Height;
                            rect.Height -= toolStrip.Height;
                            break;
                        case DockStyle.Bottom:
                            rect.Height -= toolStrip.Height;
                            break;
                        case DockStyle.Left:
                            rect.X += toolStrip.Width;
                            rect.Width -= toolStrip.Width;
                            break;
                        case DockStyle.Right:
                            rect.Width -= toolStrip.Width;
                            break;
                    }
                }
                return rect;
            }
        }

        /// <summary>Adds a tool strip docked on the given side.</summary>
        /// <param name="dock">Side of the panel.</param>
        /// <param name="showGrip">Whether the strip shows its move grip.</param>
        /// <returns>Index of the tool strip.</returns>
        public int AddToolStrip(DockStyle dock, bool showGrip)
        {
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Dock = dock;
            toolStrip.GripStyle = showGrip ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
            toolStrips.Add(toolStrip);
            Controls.Add(toolStrip);
            return toolStrips.Count - 1;
        }

        public void AddToolStripItem(int index, ToolStripItem item)
        {
            toolStrips[index].Items.Add(item);
        }

        public void AddToolStripItem(int index, ToolStripItem item, Size size)
        {
            item.Size = size;
            AddToolStripItem(index, item);
        }
    }
}
