/*
 * Adds nothing to PropertyGUI; gives PanelIOCMode its own property type.
 */
namespace Robo2DataDisplay
{
    public class PropertyGUIMode : PropertyGUI
    {
        public PropertyGUIMode()
        {

        }
    }
}
