/*
 * A Label that shows a localized email caption followed by the address, hides itself when the
 * address is blank, and opens a mailto link when tapped. Bindings set EmailProperty without
 * calling the Email setter, so OnPropertyChanged repeats the setter's update of visibility and
 * text.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class EmailLabel : Label
    {
        public static readonly BindableProperty EmailProperty = BindableProperty.Create(nameof(Email), typeof(string), typeof(EmailLabel), default(string), BindingMode.TwoWay);
        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set
            {
                SetValue(EmailProperty, value);
                // A blank address hides the label and leaves only the caption and a trailing
                // space.
                IsVisible = !String.IsNullOrWhiteSpace(value);
                Text = $"{LabelText} {(!String.IsNullOrWhiteSpace(value) ? value : "")}";
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == EmailProperty.PropertyName)
            {
                IsVisible = !String.IsNullOrWhiteSpace(Email);
                Text = $"{LabelText} {(!String.IsNullOrWhiteSpace(Email) ? Email : "")}";
            }
        }

        protected string LabelText { get { return res.AppResources.Label_Email; } }
        public EmailLabel()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += Tap_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }
        async void Tap_Tapped(object sender, EventArgs e)
        {
            // Nothing is launched for a blank address.
            if (!String.IsNullOrWhiteSpace(Email))
            {
                await Launcher.OpenAsync(new Uri("mailto:" + Email));
            }
        }
    }
}
