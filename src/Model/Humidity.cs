/*
 * Holds one humidity value with its unit, and compares humidity values by number. decimal.MinValue
 * serves as the NaN marker: Convert passes it through unchanged, ToString shows it as dashes, and
 * the ordering operators test for it before comparing numbers. Every comparison converts the right
 * operand to the left operand's unit first.
 */
using System;

namespace DirecTemp.Model
{
    /// <summary>
    /// Represents a humidity measurement
    /// </summary>
    public struct Humidity
    {
        private readonly decimal value;
        private readonly HumidityUnit unit;

        public static readonly Humidity Zero = new Humidity(0, HumidityUnit.RH);
        public static readonly Humidity Rain = new Humidity(100, HumidityUnit.RH);
        /// <summary>
        /// Marks a missing reading, as Temperature.NaN does.
        /// </summary>
        public static readonly Humidity NaN = new Humidity(decimal.MinValue, HumidityUnit.RH);

        /// <summary>
        /// A value
        /// </summary>
        public decimal Value { get { return value; } }

        /// <summary>
        /// The humidity measurement unit
        /// </summary>
        public HumidityUnit Unit { get { return unit; } }

        public Humidity(decimal value, HumidityUnit unit)
        {
            this.value = value;
            this.unit = unit;
            // A unit of Unknown throws ArgumentOutOfRangeException, so every Humidity built by
            // this constructor carries a real unit.
            if (unit == HumidityUnit.Unknown)
            {
                throw new ArgumentOutOfRangeException("unit", "Humidity Unit cannot be Unknown");
            }
        }

        /// <summary>
        /// Converts this Humidity to another unit. %RH is the only unit, so the value stays.
        /// </summary>
        public Humidity Convert(HumidityUnit toUnit)
        {
            // The NaN marker is returned as it is, before any new Humidity is built.
            if (value == decimal.MinValue) return this;
            if (toUnit == Unit) return this;
            return new Humidity(value, toUnit);
        }

        public override string ToString()
        {
            if (this == NaN) return "--.--";
            // The pattern drops a leading zero and keeps two decimals, so 45.5 gives "45.50" and
            // 0.25 gives ".25". The decimal separator follows the current culture.
            return value.ToString("###.00");
        }

        /// <summary>
        /// A NaN right operand makes the result true whatever the left is, so x &lt; NaN and x &gt;
        /// NaN are both true. A NaN left operand against a real value gives false.
        /// </summary>
        public static bool operator <(Humidity left, Humidity right)
        {
            if (right == Humidity.NaN) return true;
            if (left == Humidity.NaN) return false;
            return left.Value < right.Convert(left.Unit).Value;
        }

        public static bool operator >(Humidity left, Humidity right)
        {
            if (right == Humidity.NaN) return true;
            if (left == Humidity.NaN) return false;
            return left.Value > right.Convert(left.Unit).Value;
        }

        /// <summary>
        /// Only the numbers are compared. This is also how NaN is detected: a value equal to
        /// decimal.MinValue.
        /// </summary>
        public static bool operator ==(Humidity left, Humidity right)
        {
            return left.Value == right.Convert(left.Unit).Value;
        }

        public static bool operator !=(Humidity left, Humidity right)
        {
            return left.Value != right.Convert(left.Unit).Value;
        }

        public bool Equals(Humidity other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj.GetType() == typeof(Humidity) && Equals((Humidity)obj);
        }

        /// <summary>
        /// Hashes only the value, which matches == because == ignores the unit.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
