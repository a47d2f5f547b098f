/*
 * A Label that shows a localized telephone caption followed by the number, hides itself when the
 * number is blank, and opens a tel link through the platform launcher when tapped. Bindings set
 * TelProperty without calling the Tel setter, so OnPropertyChanged repeats the setter's update.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class TelLabel : Label
    {
        protected string LabelText { get { return res.AppResources.Label_Tel; } }
        public static readonly BindableProperty TelProperty = BindableProperty.Create(nameof(Tel), typeof(string), typeof(TelLabel), default(string), BindingMode.TwoWay);
        public string Tel
        {
            get { return (string)GetValue(TelProperty); }
            set
            {
                SetValue(TelProperty, value);
                // A blank number hides the label and leaves only the caption and a trailing space.
                IsVisible = !String.IsNullOrWhiteSpace(value);
                Text = $"{LabelText} {(!String.IsNullOrWhiteSpace(value) ? value : "")}";
            }
        }
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TelProperty.PropertyName)
            {
                IsVisible = !String.IsNullOrWhiteSpace(Tel);
                Text = $"{LabelText} {(!String.IsNullOrWhiteSpace(Tel) ? Tel : "")}";
            }
        }
        public TelLabel()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Tap_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }
        async void Tap_Tapped(object sender, EventArgs e)
        {
            // Nothing is launched for a blank number.
            if (!String.IsNullOrWhiteSpace(Tel))
            {
                await Launcher.OpenAsync(new Uri("tel:" + Tel));
            }
        }
    }
}
