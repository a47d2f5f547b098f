/*
 * Builds a dashboard Grid in one of two shapes: a tile grid of menu buttons from a list of
 * start-page menu items, or a single-column stack of notification cards from a notification list.
 * The constructor applies the shared sizing from DashboardMetrics. Either Create overload then
 * sets the background from the configuration's dashboard appearance, adds column and row
 * definitions, places the children and calls Refresh. It returns the same instance, so it can be
 * chained straight after construction. Create adds definitions to any already present, so calling
 * it again on one instance adds further columns and rows rather than replacing them.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using dorlaro.models;
using dorlaro.res;

namespace dorlaro.components
{
    public class DashBoardGrid: Grid
	{
        /// <summary>
        /// Returns NamedSize.Medium for every idiom other than Phone (tablet, desktop, TV and so
        /// on) and NamedSize.Default on phones.
        /// </summary>
        public static NamedSize GetFontSize()
        {
            if (Device.Idiom != TargetIdiom.Phone)
                return NamedSize.Medium;
            else
                return NamedSize.Default;
        }

        public DashBoardGrid()
        {
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.Margin = DashboardMetrics.Margin;
            this.Padding = DashboardMetrics.Padding;
            this.ColumnSpacing = DashboardMetrics.ColumnSpacing;
            this.RowSpacing = DashboardMetrics.RowSpacing;
        }

        /// <summary>
        /// Places items left to right, row by row. col wraps to 0 and row advances once col reaches
        /// DashboardMetrics.Columns. For example, with Columns = 2 and five items, the buttons land
        /// at (0,0), (1,0), (0,1), (1,1) and (0,2), giving three rows with the last half filled. An
        /// empty list leaves the two columns and no rows.
        /// </summary>
        public DashBoardGrid Create(Configuration conf,System.Collections.Generic.List<StartAppPageMenuItem> items)
		{
			this.BackgroundColor = conf.appearence.dashboard.GetBgColor();
            
            this.ColumnDefinitions.Add(new ColumnDefinition());
            this.ColumnDefinitions.Add(new ColumnDefinition());

			int row = 0;
			int col = 0;
			foreach(StartAppPageMenuItem item in items)
			{
				// A row definition is added only when a new row starts, so the row count always
				// matches the rows actually used.
				if (col == 0)
                    this.RowDefinitions.Add(new RowDefinition());
                
                DashboardMenuButton b = new DashboardMenuButton().SetAction(conf, item);
				// col++ passes the current column and then increments, so the check below tests
				// the column the next item would take.
				this.Children.Add(b, col++, row);
				if (col == DashboardMetrics.Columns)
				{
					col = 0;
					row++;
				}
			}

			this.Refresh();
			return this;
		}

        /// <summary>
        /// Uses one star-width column and one Auto-height row per notification, so each card is as
        /// tall as its content. col stays 0 and only row advances.
        /// </summary>
        public DashBoardGrid Create(Configuration conf, NotificationList items)
        {
            this.BackgroundColor = conf.appearence.dashboard.GetBgColor();

            this.ColumnDefinitions.Add(new ColumnDefinition { Width=GridLength.Star});
            

            int row = 0;
            int col = 0;
            foreach (NotificationListItem item in items)
            {
                this.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); 
                // The outer StackLayout, with 1-unit padding in the border colour, shows as a thin
                // frame around the inner background layout.
                StackLayout border = new StackLayout();
                // On a fresh grid the row count is 1 only for the first card, so that card gets no
                // top gap. Later cards get 5 above and 5 below, which gives 10 between consecutive
                // cards.
                border.Margin = new Thickness(0, (this.RowDefinitions.Count == 1 ? 0 : 5), 0, 5);
                border.Padding = new Thickness(1);
                border.BackgroundColor = conf.appearence.dashboard.GetButtonBorderColor();
                border.HorizontalOptions = LayoutOptions.FillAndExpand;

                StackLayout background = new StackLayout();
                background.Padding = new Thickness(25, 10);
                background.BackgroundColor = conf.appearence.dashboard.GetButtonBgColor();
                background.Orientation = StackOrientation.Vertical;
                background.HorizontalOptions = LayoutOptions.FillAndExpand;

                // Optional parts are added only when their field is non-blank. The stack order is
                // date (right-aligned, Micro), title (always added), image, description, long
                // description, then the link button.
                if (!string.IsNullOrWhiteSpace(item.date))
                {

                    background.Children.Add(new Label
                    {
                        BackgroundColor = conf.appearence.dashboard.GetButtonBgColor(),
                        TextColor = conf.appearence.dashboard.GetButtonTextColor(),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.End,
                        Margin = new Thickness(0),
                        Text = item.date,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                    });
                }
                
                background.Children.Add(new Label
                {
                    BackgroundColor = conf.appearence.dashboard.GetButtonBgColor(),
                    TextColor = conf.appearence.dashboard.GetButtonTextColor(),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Text = item.title
                });

                 if (!string.IsNullOrWhiteSpace(item.img))
                {
                    // new Uri(item.img) needs an absolute URI string and throws UriFormatException
                    // for anything else, which aborts building the whole grid.
                    background.Children.Add(new Image
                    {
                        BackgroundColor = conf.appearence.dashboard.GetButtonBgColor(),
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(0),
                        Source=ImageSource.FromUri(new Uri(item.img)),
                        Aspect = Aspect.AspectFill
                    });
                }
                if (!string.IsNullOrWhiteSpace(item.description))
                {
                    // The description is passed through StripTagsCharArray before it is shown. The
                    // long description below gets the same treatment in Micro size.
                    background.Children.Add(new Label
                    {
                        BackgroundColor = conf.appearence.dashboard.GetButtonBgColor(),
                        TextColor = conf.appearence.dashboard.GetButtonTextColor(),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(0),
                        Text = item.description.StripTagsCharArray()
                    });
                }
                if (!string.IsNullOrWhiteSpace(item.longDescription))
                {
                    background.Children.Add(new Label
                    {
                        BackgroundColor = conf.appearence.dashboard.GetButtonBgColor(),
                        TextColor = conf.appearence.dashboard.GetButtonTextColor(),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(0),
                        Text = item.longDescription.StripTagsCharArray(),
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label))
                    });
                }

                if (!string.IsNullOrWhiteSpace(item.url))
                {
                        // The url is carried in CommandParameter rather than in a Command, and
                        // GoToLink reads it back from the clicked button.
                        Button link = new Button
                        {
                            BackgroundColor = conf.appearence.dashboard.GetButtonBgColor(),
                            TextColor = conf.appearence.dashboard.GetButtonTextColor(),
                            Text = AppResources.DashBoard_GoToNews,
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Margin = 0,
                            BorderWidth = 1,
                            BorderColor = conf.appearence.dashboard.GetButtonBorderColor(),
                            CommandParameter=  item.url,
                            WidthRequest = 200
                        };
                        link.Clicked += GoToLink;
                        background.Children.Add(link);
                    
                }

                border.Children.Add(background);

                this.Children.Add(border,col,row);

                row++;
            }

            this.Refresh();
            return this;
        }

        /// <summary>
        /// Casts the sender to Button and Application.Current to App, then hands the stored url to
        /// App.LoadPage with an empty first argument and true as the third.
        /// </summary>
        void GoToLink(object sender, EventArgs e)
            {
                Button link = (Button)sender;
                ((App)Application.Current).LoadPage("", link.CommandParameter.ToString(), true);
            }

		
		/// <summary>
		/// Called at the end of both Create overloads so that the children just added are measured
		/// and arranged straight away.
		/// </summary>
		public void Refresh()
		{
			this.ForceLayout();
            this.UpdateChildrenLayout();
		}
	}
}
