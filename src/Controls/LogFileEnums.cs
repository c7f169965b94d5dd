namespace DirecTemp.Controls
{
	/// <summary>
	/// Enumeration for specifying when to show the top of the chart
	/// </summary>
	public enum ReferencePointType : int
	{
        /// <summary> Show the temperature at the first point in the log</summary>
		First = 0, 
        /// <summary> Show the latest temperature at the last point in the log</summary>
		Last = 1 
	}
}

namespace DirecTemp.Model
{
 	/// <summary>
	/// Enumeration for Temperature unit System.
	/// </summary>
	public enum TemperatureUnit : int
	{
        /// <summary> Temperature unit is undetermined </summary>
		Unknown = 0,
        /// <summary> Temperature given in degrees Celsius</summary>
		Celsius = 1, 
        /// <summary> Temperature given in degrees Fahrenheit</summary>
		Fahrenheit = 2, 
        /// <summary> Temperature given in Kelvin</summary>
		Kelvin = 3
	}

    /// <summary>
    /// Enumeration for Humidity unit
    /// </summary>
    public enum HumidityUnit : int
    {
        /// <summary> Humidity unit is undetermined </summary>
        Unknown = 0,
        /// <summary> Humidity given in percent </summary>
        RH = 1
    }
}
