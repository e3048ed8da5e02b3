using System;
using System.ComponentModel;

namespace Norremex.Jupiter.JM1.Struct
{
    /// <summary>
    /// A parameter's value: the raw short the board holds, and the UI value it stands for.
    /// </summary>
    public class Property : INotifyPropertyChanged
    {
        private short value;
        public readonly short defaultValue;
        public readonly short minValue;
        public readonly short maxValue;
        public readonly double zoom;
        public readonly double offset;

        public event PropertyChangedEventHandler PropertyChanged;

        public Property(short minValue, short maxValue, short defaultValue, double zoom, double offset)
        {
            this.value = defaultValue;
            this.defaultValue = defaultValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.zoom = zoom;
            this.offset = offset;
        }

        public short Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
                }
            }
        }

        /// <summary>
        /// (raw - offset) / zoom; setting it writes the nearest raw value back.
        /// </summary>
        public double UIValue
        {
            get { return (value - offset) / zoom; }
            set { Value = (short)Math.Round(value * zoom + offset); }
        }

        /// <summary>
        /// A negative zoom reverses the scale, as in RadioProperty.
        /// </summary>
        public double UIMaxValue
        {
            get { return (((zoom >= 0) ? maxValue : minValue) - offset) / zoom; }
        }
        public double UIMinValue
        {
            get { return (((zoom >= 0) ? minValue : maxValue) - offset) / zoom; }
        }
        public void Clear()
        {
            Value = defaultValue;
        }
    }
}
