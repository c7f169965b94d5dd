/*
 * Holds an immutable decimal temperature with its unit, and compares temperatures across units by
 * converting the right operand into the left operand's unit through UnitConversion, rounded to
 * five places. A NaN sentinel, decimal.MinValue in Celsius, passes through Convert unchanged and
 * prints as "--.--". The equality operators back both Equals overloads.
 */
using System;

namespace DirecTemp.Model
{
    /// <summary>
    /// Represents a temperature measurement
    /// </summary>
    
    public struct Temperature
    {
        private readonly decimal value;
        private readonly TemperatureUnit unit;

        public static readonly Temperature Freezing = new Temperature(0, TemperatureUnit.Celsius);
        public static readonly Temperature Boiling = new Temperature(100, TemperatureUnit.Celsius);
        /// <summary>
        /// Because Convert returns decimal.MinValue unchanged, this compares equal to any
        /// temperature holding decimal.MinValue, whatever its unit.
        /// </summary>
        public static readonly Temperature NaN = new Temperature(decimal.MinValue, TemperatureUnit.Celsius);

        /// <summary>
        /// A value
        /// </summary>
        public decimal Value { get { return value; } }

        /// <summary>
        /// The temperature measurement unit
        /// </summary>
        public TemperatureUnit Unit { get { return unit; } }

        public Temperature(decimal value, TemperatureUnit unit)
        {
            this.value = value;
            this.unit = unit;
            // Unknown is the only unit rejected here; any other unit value is accepted.
            if (unit == TemperatureUnit.Unknown)
            {
                throw new ArgumentOutOfRangeException("unit", "Temperature Unit cannot be Unknown");
            }
        }

        /// <summary>
        /// Converts this Temperature to another Temperature.
        /// </summary>
        /// <param name="toUnit">The temperature unit to convert to</param>
        /// <returns>A new Temperature</returns>
        public Temperature Convert(TemperatureUnit toUnit)
        {
            // The sentinel is returned before any conversion, so decimal.MinValue is never passed
            // to UnitConversion.
            if (value == decimal.MinValue) return this;
            if (toUnit == Unit) return this;

            // Converted results are rounded to five decimal places, so the comparison operators
            // compare values at that precision.
            decimal convertedValue = Math.Round(UnitConversion.ConvertTemperature(unit, toUnit, value), 5);
       
            return new Temperature(convertedValue, toUnit);
        }

        public override string ToString()
        {
            if (this == NaN) return "--.--";
            // "###.00" always prints two decimals and drops a zero integer part: 21.456 gives
            // "21.46" and 0.5 gives ".50".
            return value.ToString("###.00");
        }

        public static bool operator <(Temperature left, Temperature right)
        {
            // The NaN checks run first, right before left, and only then is right converted into
            // left's unit for the value comparison.
            if (right == Temperature.NaN) return true;
            if (left == Temperature.NaN) return false;
            return left.Value < right.Convert(left.Unit).Value;
        }

        public static bool operator >(Temperature left, Temperature right)
        {
            if (right == Temperature.NaN) return true;
            if (left == Temperature.NaN) return false;
            return left.Value > right.Convert(left.Unit).Value;
        }

        /// <summary>
        /// Only values are compared, after right is converted to left's unit, so a difference in
        /// unit alone never makes two temperatures unequal.
        /// </summary>
        public static bool operator ==(Temperature left, Temperature right)
        {
            return left.Value == right.Convert(left.Unit).Value;
        }

        public static bool operator !=(Temperature left, Temperature right)
        {
            return left.Value != right.Convert(left.Unit).Value;
        }

        public bool Equals(Temperature other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // The exact type check runs before the cast, so an object of any other type returns
            // false instead of throwing.
            return obj.GetType() == typeof(Temperature) && Equals((Temperature)obj);
        }

        public override int GetHashCode()
        {
            // Taken in Celsius, so equal temperatures in different units hash alike.
            return Convert(TemperatureUnit.Celsius).Value.GetHashCode();
        }
    }
}
