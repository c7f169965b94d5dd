using System.Windows.Forms;
using DirecTemp.Model;
using Dundas.Charting.WinControl;
using DirecTemp.Dialogs;

namespace DirecTemp.Controls
{
    /// <summary>
    /// Views and manages a log of temperature data.
    /// </summary>
    public partial class TemperaturePlot : UserControl
    {
    }
}
