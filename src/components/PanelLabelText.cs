/*
 * Wraps a label and a text entry, stacked vertically, into one view. The setters return the same
 * instance, so a caller can set the label, entry text, keyboard and visibility in one chained
 * expression. SetTheme colors every part from the page section of a configuration.
 */
using dorlaro.models;
using Xamarin.Forms;

namespace dorlaro.components
{
    public class PanelLabelText : ContentView
    {
        StackLayout Panel { get; }
        Label PanelLabel { get; }
        Entry PanelEntry { get; }

        public PanelLabelText() : base()
        {
            this.PanelLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            this.PanelEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            this.Panel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            Panel.Children.Add(PanelLabel);
            Panel.Children.Add(PanelEntry);
            this.Content = Panel;
        }

        internal PanelLabelText SetVisible(bool visible)
        {
            IsVisible = visible;
            // A height request of -1 restores automatic sizing when the view is shown; 0 collapses
            // it so it takes no space when hidden.
            HeightRequest = visible ? -1 : 0;
            return this;
        }

        internal PanelLabelText SetLabel(string text)
        {
            this.PanelLabel.Text = text;
            return this;
        }
        /// <summary>
        /// Sets both the current text and the hint shown while the entry is empty.
        /// </summary>
        internal PanelLabelText SetEntry(string text, string placeholder)
        {
            this.PanelEntry.Text = text;
            this.PanelEntry.Placeholder = placeholder;
            return this;
        }

        internal PanelLabelText SetEntryType(Keyboard keyboard)
        {
            this.PanelEntry.Keyboard = keyboard;
            return this;
        }

        internal void SetTheme(Configuration configuration)
        {
            this.BackgroundColor = configuration.appearence.page.GetBackGroundColor();

            this.Panel.BackgroundColor = configuration.appearence.page.GetBackGroundColor();

            // The chained assignment gives the entry and the label the same background, and the
            // one below gives them the same text color.
            this.PanelEntry.BackgroundColor =
                this.PanelLabel.BackgroundColor = configuration.appearence.page.GetLabelBackGroundColor();

            this.PanelEntry.TextColor =
            this.PanelLabel.TextColor = configuration.appearence.page.GetLabelTextColor();

            // Only the entry has a placeholder, so only it gets a placeholder color.
            this.PanelEntry.PlaceholderColor = configuration.appearence.page.GetLabelPlaceHolderTextColor();
        }
    }
}
