/*
 * Tests the store map page reached from the side menu. The geolocator's position is set before the
 * page opens, because the lists are ordered by distance from it; with no position the page gives
 * up and returns. Stores and customers arrive after the page shows, so the lists are polled with
 * Until.
 */
using System.Linq;
using dorlaro;
using dorlaro.components;
using dorlaro.res;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    public class StoreMapTests : AppTest
    {
        public StoreMapTests(SiteFixture fixture) : base(fixture) { }

        StoreMapDetail OpenMap()
        {
            OpenWeb("Offerte");
            Choose("Punti vendita");
            WaitShown("page: Punti vendita (StoreMapDetail)");
            // The map page is the last StoreMapDetail on the detail page's navigation stack.
            return Run(() => ((NavigationPage)Start.Detail).Navigation.NavigationStack.OfType<StoreMapDetail>().LastOrDefault());
        }

        static string[] Labels(ListView list)
        {
            // ItemsSource is null until the data arrives; that gives an empty array, so Until
            // keeps polling.
            return Run(() => list.ItemsSource?.Cast<PinMarkerCollection>().Select(x => x.Label).ToArray() ?? new string[0]);
        }

        [Fact]
        public void StoresAreOrderedByDistanceFilteredAndChosenOnTheMap()
        {
            // Distances are measured from this position, which puts the Milan store first and the
            // Naples one last.
            CrossGeolocator.Position = new Position(45.4642, 9.19);
            var page = OpenMap();
            var stores = Find<ListView>(page, "listStores");
            Until(() => Labels(stores).Length == 5, "the stores");
            Assert.Equal(new[] { "Enoteca Milano Duomo", "Bottega Torino", "Cantina Firenze", "Enoteca Roma Centro", "Pizzeria e Vini Napoli" }, Labels(stores));

            // The header search bar filters without regard to case, so "ROMA" matches "Enoteca
            // Roma Centro".
            Run(() => ((SearchBar)stores.Header).Text = "ROMA");
            Assert.Equal(new[] { "Enoteca Roma Centro" }, Labels(stores));

            var map = All<RouteMap>(page).Single();
            // Choosing a store opens its pin on the map and swaps the list for the map.
            Run(() => stores.SelectedItem = stores.ItemsSource.Cast<PinMarkerCollection>().Single());
            Assert.Equal("Enoteca Roma Centro", Run(() => map.OpenPin.Label));
            Assert.True(Run(() => map.IsVisible && !stores.IsVisible));
        }

        [Fact]
        public void ACustomerIsFoundOnTheMapByItsAddress()
        {
            CrossGeolocator.Position = new Position(45.4642, 9.19);
            var page = OpenMap();
            var customers = Find<ListView>(page, "listCustomers");
            // The customer's pin comes from its address, so the customer is awaited in the list
            // first.
            Until(() => Labels(customers).Contains("Ristorante Da Mario"), "the customers");
            var map = All<RouteMap>(page).Single();
            Run(() => customers.SelectedItem = customers.ItemsSource.Cast<PinMarkerCollection>().First(x => x.Label == "Ristorante Da Mario"));
            Until(() => map.OpenPin?.Label == "Ristorante Da Mario", "the customer's pin");
            // Compared to 4 decimal places.
            Assert.Equal(45.4668, Run(() => map.OpenPin.Position.Latitude), 4);
            // The pin and the list row show the same distance text.
            Assert.Equal(Run(() => ((PinMarker)map.OpenPin).DistanceString), Run(() => customers.ItemsSource.Cast<PinMarkerCollection>().First(x => x.Label == "Ristorante Da Mario").Distance));
        }

        [Fact]
        public void WithoutAPositionTheMapIsLeft()
        {
            // No position is set here, so the page shows the location toast and goes back to the
            // page before it.
            OpenMap();
            WaitShown("toast: " + AppResources.Permission_Location_CantContinue);
            WaitPage<WebPageDetail>(() => Current);
            Assert.Equal("Offerte", Current.Title);
        }
    }
}
