/*
 * Builds one off-canvas menu button as a vertical stack, with an icon above a text label inside an
 * inner panel and the action image hidden. The Customize overrides set sizes and alignment on the
 * controls they receive. Add nests the icon and label in the inner panel and keeps references to
 * them. OnBindingContextChanged later uses those references to show or hide each part and split
 * the height between them, according to the bound menu item.
 */
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class OffCanvasButtonsLayout : OffCanvasLayout
    {
        private Image _Image;
        private Label _Label;

        public OffCanvasButtonsLayout() : base() { }

        protected override void CustomizeAction(Image imgAction)
        {
            // The action image is hidden here, so the button shows only its icon and label.
            imgAction.IsVisible = false;
            imgAction.HorizontalOptions = LayoutOptions.End;
            imgAction.Margin = OffCanvasButtonsMetrics.ButtonMargin;
        }

        protected override void CustomizeLabel(Label lbl)
        {
            lbl.HorizontalOptions = LayoutOptions.Center;
            lbl.VerticalOptions = LayoutOptions.FillAndExpand;
            lbl.HeightRequest = OffCanvasButtonsMetrics.ButtonHeight;
            lbl.Margin = OffCanvasButtonsMetrics.ButtonMargin;
        }

        protected override void CustomizeImage(Image img)
        {
            img.HeightRequest = OffCanvasButtonsMetrics.ButtonHeight;
            img.HorizontalOptions = LayoutOptions.Center;
            img.VerticalOptions = LayoutOptions.FillAndExpand;
        }

        protected override void Add(Image img, Label lbl, Image imgAction)
        {
            this.Orientation = StackOrientation.Vertical;
            var configuration = AppSettings.GetConfiguration();

            // The outer layout takes the border color and this inner panel takes the item color;
            // the padding of 1 lets the outer color show as a one-unit frame around the item.
            var layout = new StackLayout
            {
                BackgroundColor = configuration.appearence.offcanvas.GetItemBackGroundColor(),
                Padding = new Thickness(1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            BackgroundColor = configuration.appearence.offcanvas.GetBorderColor();
            Children.Add(layout);
            layout.Children.Add(img);
            layout.Children.Add(lbl);
            // These references must be set before a menu item is bound, because
            // OnBindingContextChanged reads them without a null check.
            _Image = img;
            _Label = lbl;
        }

        internal override void CustomizeSize(OffCanvasLayout grid)
        {
            // Applies to the layout passed in, not to this instance.
            grid.Padding = OffCanvasButtonsMetrics.GridPadding;
            grid.Margin = OffCanvasButtonsMetrics.GridMargin;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null binding context hides the whole button.
            IsVisible = this.BindingContext != null;
            if (IsVisible && this.BindingContext is StartAppPageMenuItem)
            {
                var menuItem = (StartAppPageMenuItem)this.BindingContext;

                _Image.IsVisible = menuItem.ocShowIcon;
                _Label.IsVisible = menuItem.ocShowText;
                // When both parts show, the heights add up to twice ButtonHeight: with
                // ButtonHeight 40 the icon gets 60 and the label 20. When only one part shows,
                // that part gets 80 on its own.
                _Image.HeightRequest = menuItem.ocShowText ? OffCanvasButtonsMetrics.ButtonHeight * 1.5 : OffCanvasButtonsMetrics.ButtonHeight * 2;
                _Label.HeightRequest = menuItem.ocShowIcon ? OffCanvasButtonsMetrics.ButtonHeight * .5 : OffCanvasButtonsMetrics.ButtonHeight * 2;
                _Image.VerticalOptions = menuItem.ocShowText ? LayoutOptions.End : LayoutOptions.Center;
                _Label.VerticalOptions = LayoutOptions.End;
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

    }
}
