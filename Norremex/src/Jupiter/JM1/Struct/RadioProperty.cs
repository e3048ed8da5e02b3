/*
 * Holds one raw short setting with a fixed range, a default and a linear display scale. It raises
 * change notifications so bound UI refreshes, and converts the raw value for display as (value -
 * offset) / zoom.
 */
using System;
using System.ComponentModel;

namespace Norremex.Jupiter.JM1.Struct
{   
    public class RadioProperty: INotifyPropertyChanged
    {
        private short value;      
        public readonly short defaultValue;
        public readonly short minValue;
        public readonly short maxValue;
        public readonly double zoom;
        public readonly double offset;

        public event PropertyChangedEventHandler PropertyChanged;

        public RadioProperty(short minValue, short maxValue, short defaultValue, double zoom, double offset)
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
            get { return value;}
            set 
            { 
                // There is no clamping to minValue or maxValue, and every set raises both Value
                // and UIValue, even when the value is unchanged.
                this.value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
                }
            }
        }
        public double UIValue
        {
            get 
            {
                // A raw 0 always shows as 0 instead of being scaled: with zoom 2 and offset 10,
                // raw 30 gives 10, but raw 0 gives 0, not -5.
                if(value == 0)
                {
                    return 0;
                }
                return (value - offset) / zoom; 
            }
        }
        
        public double UIMaxValue
        {
            // With a negative zoom the division reverses order, so the bounds swap; for example
            // min 0, max 100, zoom -1 and offset 0 give UIMaxValue 0 and UIMinValue -100.
            get { return (((zoom >= 0) ? maxValue : minValue) - offset) / zoom; }
        }
        public double UIMinValue
        {
            get { return (((zoom >= 0) ? minValue : maxValue) - offset) / zoom; }
        }
        public void Clear()
        {
            // Goes through the Value setter so that listeners are notified.
            Value = defaultValue;
        }
        public bool Equals(Property p)
        {
            if (p == null)
            {
                return false;
            }
            else
            {
                // Only the raw values are compared.
                return this.Value.Equals(p.Value);
            }
        }
    }
}
