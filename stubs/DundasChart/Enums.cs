// Stand-in for the Dundas chart for Windows Forms (Dundas.Charting.WinControl), which cannot be had.
// The enumerations, with only the values the program's plots use.

namespace Dundas.Charting.WinControl
{
    public enum GradientType
    {
        TopBottom,
        DiagonalLeft
    }

    public enum ChartDashStyle
    {
        Solid
    }

    public enum ChartColorPalette
    {
        BrightPastel,
        SemiTransparent
    }

    public enum DateTimeIntervalType
    {
        Seconds
    }

    public enum ChartValueTypes
    {
        Time,
        DateTime
    }

    public enum SeriesChartType
    {
        Spline,
        SplineArea
    }

    public enum MarkerStyle
    {
        None,
        Diamond,
        Circle
    }

    public enum ChartElementType
    {
        DataPoint
    }
}
