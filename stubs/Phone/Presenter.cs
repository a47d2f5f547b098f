// Stand-in for the phone's page renderers: it tells pages when they come on and go off screen,
// lays the screen out, answers alerts, and hands each web view that appears to its renderer.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace dorlaro.Phone
{
    class Presenter
    {
        Application _App;
        List<Page> _Visible = new List<Page>();
        readonly HashSet<Page> _Watched = new HashSet<Page>();
        bool _Pending;

        public Presenter()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, "Xamarin.SendAlert", (page, alert) =>
            {
                Phone.Show("alert: " + alert.Title + " | " + alert.Message);
                alert.SetResult(Phone.Answer);
            });
        }

        public void Attach(Application app)
        {
            _App = app;
            _Visible = new List<Page>();
            app.PropertyChanged += (sender, e) => { if (e.PropertyName == "MainPage") Schedule(); };
            app.ModalPushed += (sender, e) => Schedule();
            app.ModalPopped += (sender, e) => Schedule();
            Update();
        }

        void Schedule()
        {
            if (_Pending)
                return;
            _Pending = true;
            Device.BeginInvokeOnMainThread(Update);
        }

        void Watch(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout")
                Schedule();
        }

        static IEnumerable<Page> OnScreen(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            var children = page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }
                : page is NavigationPage navigation ? new[] { navigation.CurrentPage }
                : new Page[0];
            foreach (var child in children.SelectMany(OnScreen))
                yield return child;
        }

        /// <summary>
        /// Compares the pages now on screen (the top modal page or MainPage, with what they hold)
        /// with those before, and sends each its disappearing or appearing. A page that changes
        /// the screen while appearing is followed by what is on screen then.
        /// </summary>
        void Update()
        {
            _Pending = false;
            if (_App != Application.Current)
                return;
            while (true)
            {
                var root = _App.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _App.MainPage;
                var visible = OnScreen(root).ToList();
                foreach (var gone in _Visible.Except(visible).Reverse().ToList())
                {
                    _Visible.Remove(gone);
                    gone.SendDisappearing();
                }
                root?.Layout(new Rectangle(0, 0, 360, 640));
                var page = visible.Except(_Visible).FirstOrDefault();
                if (page == null)
                    return;
                _Visible.Add(page);
                page.IsPlatformEnabled = true;
                if ((page is FlyoutPage || page is NavigationPage) && _Watched.Add(page))
                    page.PropertyChanged += Watch;
                foreach (var web in Descendants(page).OfType<HybridWebView>())
                    WebViewRenderer.Attach(web);
                if (!(page is FlyoutPage || page is NavigationPage))
                    Phone.Show("page: " + page.Title + " (" + page.GetType().Name + ")");
                page.SendAppearing();
            }
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }
    }
}
