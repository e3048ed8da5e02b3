using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Norremex.Controls
{
    public class Button : System.Windows.Controls.Button
    {
    }

    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    /// <summary>
    /// A combo box whose text turns red while OnWarning is true.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        public static readonly DependencyProperty OnWarningProperty = DependencyProperty.Register("OnWarning", typeof(bool), typeof(ComboBox), new PropertyMetadata(false, OnWarningChanged));

        public bool OnWarning
        {
            get { return (bool)GetValue(OnWarningProperty); }
            set { SetValue(OnWarningProperty, value); }
        }

        private static void OnWarningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)d;
            if ((bool)e.NewValue)
                comboBox.Foreground = Brushes.Red;
            else
                comboBox.ClearValue(ForegroundProperty);
        }
    }

    /// <summary>
    /// A list box whose SelectedValue is the Value of the selected ListBoxItem.
    /// </summary>
    public class ListBox : System.Windows.Controls.ListBox
    {
        public ListBox()
        {
            SelectedValuePath = "Value";
        }
    }

    /// <summary>
    /// A list box that lays its items out evenly in one row.
    /// </summary>
    public class UniformListBox : ListBox
    {
        public UniformListBox()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(UniformGrid.RowsProperty, 1);
            ItemsPanel = new System.Windows.Controls.ItemsPanelTemplate(panel);
        }
    }

    public class ListBoxItem : System.Windows.Controls.ListBoxItem
    {
        public double Value { get; set; }
    }

    /// <summary>
    /// A label that is lit while Value lies in the switch position it stands for, from Minimum to
    /// Maximum. Source names the function whose "Channel" and "Dir" parameters give Value.
    /// </summary>
    public class FlagLabel : System.Windows.Controls.Label
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(FlagLabel), new PropertyMetadata(0d, OnValueChanged));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Source { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Light();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FlagLabel)d).Light();
        }

        private void Light()
        {
            Opacity = (Value >= Minimum && Value <= Maximum) ? 1 : 0.3;
        }
    }

    /// <summary>
    /// A box over the page, shown while IsOpen is true.
    /// </summary>
    public class FloatingBox : System.Windows.Controls.ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(FloatingBox), new PropertyMetadata(false, OnIsOpenChanged));

        public FloatingBox()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FloatingBox)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// A slider with the UI value it shows, the texts under the ends of its track, and the unit
    /// written behind a value.
    /// </summary>
    public class Slider : System.Windows.Controls.Slider
    {
        public static readonly DependencyProperty UIValueProperty = DependencyProperty.Register("UIValue", typeof(double), typeof(Slider));

        public double UIValue
        {
            get { return (double)GetValue(UIValueProperty); }
            set { SetValue(UIValueProperty, value); }
        }

        public string BottomLeftText { get; set; }
        public string BottomRightText { get; set; }
        public string BehindUIValueText { get; set; }
    }

    /// <summary>
    /// A slider that shows a radio reading, multiplied by its direction when HasDirection is set.
    /// </summary>
    public class SliderShow : Slider
    {
        public bool HasDirection { get; set; }
    }

    /// <summary>
    /// A slider that raises UserValueChanged when the user, with the mouse or the keys, has
    /// changed its value; a binding that changes it raises nothing.
    /// </summary>
    public class SliderModify : Slider
    {
        public static readonly RoutedEvent UserValueChangedEvent = EventManager.RegisterRoutedEvent("UserValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SliderModify));

        public event RoutedEventHandler UserValueChanged
        {
            add { AddHandler(UserValueChangedEvent, value); }
            remove { RemoveHandler(UserValueChangedEvent, value); }
        }

        private double valueBeforeInput;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            valueBeforeInput = Value;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            valueBeforeInput = Value;
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            RaiseIfChanged();
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            RaiseIfChanged();
        }

        private void RaiseIfChanged()
        {
            if (Value != valueBeforeInput)
                RaiseEvent(new RoutedEventArgs(UserValueChangedEvent, this));
        }
    }

    /// <summary>
    /// A text box for a number from Minimum to Maximum. ValueChanged is raised when the user
    /// commits another value, with Enter or by leaving the box; text that is no number is undone.
    /// </summary>
    public class NumericBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(NumericBox), new PropertyMetadata(0m, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NumericBox));

        public NumericBox()
        {
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
            Text = Value.ToString();
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal Minimum { get; set; }
        public decimal Maximum { get; set; }

        public event RoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericBox numericBox = (NumericBox)d;
            numericBox.Text = numericBox.Value.ToString();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
                Commit();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Commit();
        }

        private void Commit()
        {
            decimal value;
            if (!decimal.TryParse(Text, out value))
                value = Value;
            value = Math.Min(Maximum, Math.Max(Minimum, value));
            Text = value.ToString();
            if (value == Value)
                return;
            // SetCurrentValue keeps the binding to the parameter.
            SetCurrentValue(ValueProperty, value);
            RaiseEvent(new RoutedEventArgs(ValueChangedEvent, this));
        }
    }
}
