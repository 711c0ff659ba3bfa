// Stand-in for Syncfusion's SfComboBox for Xamarin.Forms: a list of items and the selected index;
// selecting an item raises SelectionChanged with its value. Draws nothing.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// Raises SelectionChanged whenever SelectedIndex changes, passing the source item at that
    /// index, or null when the index is out of range or there is no source.
    /// </summary>
    public class SfComboBox : View
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfComboBox), -1,
            propertyChanged: (bindable, oldValue, newValue) => ((SfComboBox)bindable).OnSelectedIndexChanged((int)newValue));

        public IList ComboBoxSource { get; set; }
        public bool IsEditableMode { get; set; }
        public string Watermark { get; set; }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        void OnSelectedIndexChanged(int index)
        {
            var value = index >= 0 && ComboBoxSource != null && index < ComboBoxSource.Count ? ComboBoxSource[index] : null;
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Value = value });
        }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public object Value { get; set; }
    }
}
