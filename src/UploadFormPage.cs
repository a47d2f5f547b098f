/*
 * Builds in code a page with name, surname and email panels, a description, and buttons to go
 * back, pick a picture or take a photo. Picking or taking an image fills the preview and only then
 * reveals the upload button. The Set methods return the page, so a caller can relabel the panels
 * and description in a chain after construction. Colours are read from the configuration once, at
 * the end of the constructor.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using dorlaro.components;
using dorlaro.models;
using dorlaro.res;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaro
{
    public class UploadFormPage : PwContentPage
    {
        /// <summary>
        /// These are get-only, so each control is created once in the constructor. ImagePreview
        /// alone has a setter.
        /// </summary>
        PanelLabelText Name { get; }
        PanelLabelText SurName { get; }
        PanelLabelText Email { get; }
        Label Description { get; }
        Button PhotoButton { get; }
        Button BackButton { get; }
        Button PickButton { get; }
        Button UploadButton { get; }
        Image ImagePreview { get; set; }

        public UploadFormPage()
        {
            // Each panel starts with an empty entry and a resource label and placeholder. The
            // email panel also gets the email keyboard.
            Name = new PanelLabelText().SetLabel(AppResources.Upload_Label_Name).SetEntry("", AppResources.Upload_Label_PH_Name);
            SurName = new PanelLabelText().SetLabel(AppResources.Upload_Label_SurName).SetEntry("", AppResources.Upload_Label_PH_SurName);
            Email = new PanelLabelText().SetEntryType(Keyboard.Email).SetLabel(AppResources.Upload_Label_Email).SetEntry("", AppResources.Upload_Label_PH_Email);
            Description = new Label { HorizontalOptions =  LayoutOptions.FillAndExpand, Text = AppResources.Upload_Label_Description };

            // Hidden until an image has been picked or taken.
            UploadButton = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, Text = AppResources.Upload_Label_Upload, IsVisible = false};

            BackButton = new Button { HorizontalOptions = LayoutOptions.Start, Text = AppResources.Button_Back, WidthRequest = 150 };
            BackButton.Clicked += async (sender, args) =>
            {
                // Closes by popping the top modal page of the start page's Detail. The cast
                // expects MainPage to be a StartAppPage.
                await ((StartAppPage)Xamarin.Forms.Application.Current.MainPage).Detail.Navigation.PopModalAsync();
            };
            
            PickButton = new Button { HorizontalOptions = LayoutOptions.FillAndExpand, Text = AppResources.Upload_Label_Pick };

            // Clicked needs a void handler, so async lambdas wrap the Task-returning methods.
            PickButton.Clicked += async (sender, args) => {
                await PickButton_Clicked(sender, args);
            };

            PhotoButton = new Button                {                 HorizontalOptions = LayoutOptions.FillAndExpand,                 Text = AppResources.Upload_Label_TakePhoto            };
            PhotoButton.Clicked += async (sender, args) => {
                await PhotoButton_Clicked(sender, args);
            };

            // Hidden, like the upload button, until an image is chosen.
            ImagePreview = new Image { HorizontalOptions = LayoutOptions.Center, IsVisible = false, VerticalOptions = LayoutOptions.EndAndExpand };

            Title = AppResources.Upload_Title;

            var scrollView = new ScrollView();
            var stackLayout = new StackLayout
            {
                Margin = new Thickness(7.5, 12.5, 7.5, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation =  StackOrientation.Vertical,
                Children = {
                    BackButton,
                    Description,
                    Name,
                    SurName,
                    Email,
                    PickButton,
                    PhotoButton,
                    UploadButton,
                    ImagePreview
                }
            };
            // Content must be set before SetTheme runs, because SetTheme colours Content's
            // background.
            scrollView.Content = stackLayout;
            this.Content = scrollView;

            Configuration configuration = AppSettings.GetConfiguration(false);
            this.SetTheme(configuration);
        }

        async Task PickButton_Clicked(object sender, EventArgs e)
        {
            // The plugin is initialized before its support flags are read. When picking is
            // unsupported, the camera alert is shown and nothing else changes.
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert(AppResources.Upload_Label_NoCamera, AppResources.Upload_Label_NoCamera_Text, "OK");
                return;
            }
                                
            MediaFile photo = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions());
            // A cancelled pick yields null and leaves the previous preview and button state as
            // they were.
            if (photo == null) return;
            
                // The factory calls GetStream each time the image loads, so each load gets a fresh
                // stream.
                ImagePreview.Source = ImageSource.FromStream(() =>
                {
                    return photo.GetStream();
                });
                ImagePreview.IsVisible = true;
                UploadButton.IsVisible = true;

            
        }

        async Task PhotoButton_Clicked(object sender, EventArgs e)
        {
            await CrossMedia.Current.Initialize();
            // The camera and photo-taking must both be available. Either one missing gives the
            // same alert as an unsupported pick.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert(AppResources.Upload_Label_NoCamera, AppResources.Upload_Label_NoCamera_Text, "OK");
                return;
            }
                        
            // The photo is saved under the ToUpload directory as upload.jpg.
            var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "ToUpload",
                Name = "upload.jpg"
            });
            if (photo == null) return; 
                ImagePreview.Source = ImageSource.FromStream(() =>
                {
                    return photo.GetStream();
                });
                ImagePreview.IsVisible = true;
                UploadButton.IsVisible = true;

        }

        public override bool ConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            // Reads the current Connectivity state rather than the event argument. Internet makes
            // the start page reload its items, and the result is true only when internet is
            // absent.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                ((StartAppPage)Xamarin.Forms.Application.Current.MainPage).ReloadItems();
            }
            return Connectivity.NetworkAccess != NetworkAccess.Internet;
        }

        /// <summary>
        /// Replaces the label and placeholder and resets the entry to empty, so any typed text is
        /// lost. The page is returned for chaining.
        /// </summary>
        public UploadFormPage SetNamePanel(string label, string placeholder)
        {
            Name.SetLabel(label).SetEntry("", placeholder);
            return this;
        }

        public UploadFormPage SetSurNamePanel(string label, string placeholder)
        {
            SurName.SetLabel(label).SetEntry("", placeholder);
            return this;
        }

        public UploadFormPage SetEmailPanel(string label, string placeholder)
        {
            Email.SetLabel(label).SetEntry("", placeholder);
            return this;
        }

        public UploadFormPage SetDescription(string description)
        {
            Description.Text = description;
            return this;
        }

        private void SetTheme(Configuration configuration)
        {
            BackgroundColor = configuration.appearence.navpage.GetBackGroundColor();
            Content.BackgroundColor = configuration.appearence.page.GetBackGroundColor();
            // The four buttons share background, text and border colours. The three panels then
            // theme themselves from the same configuration.
            BackButton.BackgroundColor = PickButton.BackgroundColor = PhotoButton.BackgroundColor = UploadButton.BackgroundColor = configuration.appearence.page.GetButtonBackGroundColor();
            BackButton.TextColor = PickButton.TextColor = PhotoButton.TextColor = UploadButton.TextColor = configuration.appearence.page.GetButtonTextColor();
            BackButton.BorderColor = PickButton.BorderColor = PhotoButton.BorderColor = UploadButton.BorderColor = configuration.appearence.page.GetButtonBorderColor();

            Description.BackgroundColor = configuration.appearence.page.GetLabelBackGroundColor();
            Description.TextColor = configuration.appearence.page.GetLabelTextColor();

            Name.SetTheme(configuration);
            Email.SetTheme(configuration);
            SurName.SetTheme(configuration);
        }
    }
}
