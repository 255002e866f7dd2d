/*
 * Lists the three measured values a plot can show, each carrying a menu description and the
 * matching Y-axis label with units.
 */
namespace Robo2DataDisplay
{
    enum ValueMode
    {
        [ValueMode(Description = "Select Maximum Value for Current (I)", YAxisLabel = "Current [nA]")]
        Maximum,
        [ValueMode(Description = "Select Minimum Value for Current (I)", YAxisLabel = "Current [nA]")]
        Minimum,
        [ValueMode(Description = "Select the Area under the Current (I) Curve", YAxisLabel = "Area [nAs]")]
        AreaUnderTheCurve
    }
}
