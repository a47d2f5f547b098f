/*
 * Defines row templates for an off-canvas menu list. OffCanvasList is a ViewCell whose view is an
 * OffCanvasListLayout: a horizontal row of icon, title and action icon, each bound by name to
 * properties of the cell's binding context. OffCanvasLayout's constructor acts as a template. It
 * calls CustomizeSize, builds each child and passes it through its Customize hook, then calls Add,
 * so subclasses change the look without rebuilding the row. OffCanvasButtons is a cell with two
 * side-by-side tiles bound to item1 and item2, whose taps raise ItemSelected with the tapped
 * tile's StartAppPageMenuItem. OffCanvasButtonsMetrics supplies its spacing and a height derived
 * from the off-canvas width.
 */
using System;
using Xamarin.Forms;
using dorlaro.models;

namespace dorlaro.components
{
    public class OffCanvasList: ViewCell
    {
        public OffCanvasList()
        {
            this.View = new OffCanvasListLayout();
        }
    }

     public abstract class OffCanvasLayout : StackLayout
    {
        /// <summary>
        /// Called from the base constructor, so the override runs before any subclass constructor
        /// body. Overrides must not rely on state that body sets.
        /// </summary>
        internal abstract void CustomizeSize(OffCanvasLayout grid);
        public OffCanvasLayout()
        {
            this.CustomizeSize(this);

            this.Orientation = StackOrientation.Horizontal;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;

            // The binding paths here and below ("BackGroundColor", "Image", "title", "TextColor",
            // "ImageAction") must match the binding context's property names exactly, including
            // case.
            this.SetBinding(BackgroundColorProperty, "BackGroundColor");
           

            Image img = new Image();
            img.SetBinding(Image.SourceProperty, "Image");
            img.Aspect = Aspect.AspectFit;
            img.HorizontalOptions = LayoutOptions.Start;
            img.VerticalOptions = LayoutOptions.Center;
            CustomizeImage(img);
            
            Label lbl = new Label();
            lbl.SetBinding(Label.TextProperty, "title");
            lbl.HorizontalTextAlignment = TextAlignment.Start;
            lbl.SetBinding(Label.TextColorProperty, "TextColor");
            lbl.VerticalOptions = LayoutOptions.Center;
            CustomizeLabel(lbl);

            Image imgAction = new Image();
            imgAction.SetBinding(Image.SourceProperty, "ImageAction");
            imgAction.Aspect = Aspect.AspectFit;
            // EndAndExpand on the action icon takes the leftover width, which pushes the icon to
            // the right edge of the row.
            imgAction.HorizontalOptions = LayoutOptions.EndAndExpand;
            imgAction.VerticalOptions = LayoutOptions.Center;
            CustomizeAction(imgAction);

            Add(img, lbl, imgAction);
        }

        protected virtual void CustomizeImage(Image img)
        {

        }

        protected virtual void CustomizeLabel(Label lbl)
        {

        } 
        protected virtual void CustomizeAction(Image imgAction)
        {

        }

        /// <summary>
        /// Children are added in the order icon, label, action icon, which is also their
        /// left-to-right order in the horizontal stack.
        /// </summary>
        protected virtual void Add(Image img, Label lbl, Image imgAction)
        {
            Children.Add(img);
            Children.Add(lbl);
            Children.Add(imgAction);
        }
    }

     public class OffCanvasListLayout : OffCanvasLayout
    {
        protected override void Add(Image img, Label lbl, Image imgAction)
        {
            // HeightRequest is set on the row before the children are added. Together with the
            // 10-unit vertical padding from CustomizeSize, this fixes how tall each list row is.
            this.HeightRequest = 25;
            base.Add(img, lbl, imgAction);
        }
        internal override void CustomizeSize(OffCanvasLayout grid)
        {
            grid.Padding = new Thickness(15, 10);
            grid.Margin = 0;
        }
    }

     public class OffCanvasButtons: ViewCell
    {
        public OffCanvasButtons()
        {
            Grid grid = new Grid();
            grid.Padding = OffCanvasButtonsMetrics.GridPadding;
            grid.Margin = OffCanvasButtonsMetrics.GridMargin;
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            grid.RowDefinitions = new RowDefinitionCollection();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions = new ColumnDefinitionCollection();
            // Two equal star weights (50/50) split the cell width evenly between the two tiles.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            Configuration conf = AppSettings.GetConfiguration();
            grid.ColumnSpacing = OffCanvasButtonsMetrics.ColumnSpacing;
            grid.RowSpacing = OffCanvasButtonsMetrics.RowSpacing;
            var button = new OffCanvasButtonsLayout { };
            // Each tile's BindingContext is bound to item1 or item2 of the cell's context, so the
            // tile's own bindings and the tap handler see that menu item.
            button.SetBinding(BindingContextProperty, "item1");
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TappedLayout;
            button.GestureRecognizers.Add(tapGestureRecognizer);
            grid.Children.Add(button, 0, 0);

            button = new OffCanvasButtonsLayout { };
            button.SetBinding(BindingContextProperty, "item2");
            tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TappedLayout;
            button.GestureRecognizers.Add(tapGestureRecognizer);
            grid.Children.Add(button, 1, 0);

            this.View = grid;
        }

        /// <summary>
        /// The sender is the tapped tile. Its BindingContext is cast to StartAppPageMenuItem, which
        /// throws InvalidCastException for any other type. With no subscriber, the tap does
        /// nothing.
        /// </summary>
        void TappedLayout(object sender, EventArgs e)
        {
            OffCanvasButtonsLayout button = (OffCanvasButtonsLayout)sender;
            ItemSelected?.Invoke((StartAppPageMenuItem)button.BindingContext);

        }
        public Action<StartAppPageMenuItem> ItemSelected { get; set; }
    }

     public static class OffCanvasButtonsMetrics
    {
        public static Thickness GridMargin
        {
            get
            {
                return new Thickness(1);
            }
        }

        public static Thickness GridPadding
        {
            get { return new Thickness(1); }
        }
        /// <summary>
        /// Recomputed on every read from the current width of the main page's OffCanvas, which
        /// requires MainPage to be a StartAppPage. For example, a width of 201 gives (201 - 1 - 1)
        /// / 4 = 49.75.
        /// </summary>
        public static double ButtonHeight
        {
            get
            {
                var width = ((StartAppPage)Application.Current.MainPage).OffCanvas.Width;

                return (width - GridMargin.Left - ButtonMargin.Left) / 4;
            }
        }
        public static Thickness ButtonMargin
        {
            get
            {
                return new Thickness(1);
            }
        }

        public static double ColumnSpacing
        {
            get
            {
                return 1;
            }
        }

        public static double RowSpacing
        {
            get
            {
                return 1;
            }
        }
    }
}
