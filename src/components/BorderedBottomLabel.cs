/*
 * Draws a centred label with a thin line under it. It is a vertical stack holding the Label, a
 * transparent 1-unit spacer and a 1-unit BoxView coloured with the border colour. Text and
 * BorderColor are bindable, and each property's change callback runs the matching CLR setter, so
 * the inner Label and BoxView follow values that bindings or styles set. SetColors applies
 * background, text and border colours in one call.
 */
using Xamarin.Forms;

namespace dorlaro.components
{
    public class BorderedBottomLabel : StackLayout
    {
        /// <summary>
        /// Inside the callback the setter's SetValue gets the value already stored, so it raises no
        /// further change and the loop ends after one pass.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BorderedBottomLabel), default(string), BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((BorderedBottomLabel)bindable).Text = (string)newValue);
        /// <summary>
        /// Bindings call SetValue directly and skip this setter; the property's change callback
        /// runs it, so Label.Text follows every value.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                Label.Text = value;
            }
        }
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(BorderedBottomLabel), Color.Black, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((BorderedBottomLabel)bindable).BorderColor = (Color)newValue);
        /// <summary>
        /// Like Text, the box colour follows every value. On Android the box background is also
        /// painted to show the line.
        /// </summary>
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set
            {
                SetValue(BorderColorProperty, value);
                BoxView.Color = value;
                if (Device.RuntimePlatform == Device.Android)
                {
                    BoxView.BackgroundColor = value;
                }
            }
        }
        /// <summary>
        /// The border colour goes through the BorderColor property, so on Android the line's
        /// background changes as well.
        /// </summary>
        internal void SetColors(Color bgcolor, Color textcolor, Color bordercolor)
        {
            this.BackgroundColor = this.Label.BackgroundColor = bgcolor;
            this.BorderColor = bordercolor;
            this.Label.TextColor = textcolor;
        }
        public Label Label { get; }
        BoxView BoxView { get; }
        BoxView SpaceView { get; }
        /// <summary>
        /// The line starts black to match the BorderColorProperty default, because no change
        /// callback runs for a default value.
        /// </summary>
        public BorderedBottomLabel()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Label = new Label();
            Label.HorizontalOptions = LayoutOptions.FillAndExpand;
            Label.VerticalOptions = LayoutOptions.Start;
            Label.HorizontalTextAlignment = TextAlignment.Center;
            Label.VerticalTextAlignment = TextAlignment.Center;
            // space
            SpaceView = new BoxView();
            SpaceView.HorizontalOptions = LayoutOptions.FillAndExpand;
            SpaceView.HeightRequest = 1;
            SpaceView.Color = Color.Transparent;

            BoxView = new BoxView();
            BoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
            BoxView.HeightRequest = 1;
            BoxView.Color = Color.Black;
            
            Children.Add(Label);
            // Android also gets a black background on the line, which the BorderColor setter keeps
            // in step for later colours.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    BoxView.BackgroundColor = Color.Black;
                    break;
                case Device.iOS:
                    break;
            }
            Children.Add(SpaceView);
            Children.Add(BoxView);
        }
    }
}
