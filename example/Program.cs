// The app's start: the phone's part of it. Starts the phone stand-in with its storage folder and
// device state from the environment, creates the app, sends it start and runs until stopped.
using System;
using System.Threading;
using dorlaro.Phone;

static string Env(string name, string fallback = null) => Environment.GetEnvironmentVariable(name) ?? fallback;

Phone.Start(Env("PHONE_FOLDER", "phone-data"));
if (Env("PHONE_NETWORK") == "off")
    Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
if (Env("PHONE_POSITION") is string position)
{
    var parts = position.Split(',');
    Plugin.Geolocator.CrossGeolocator.Position = new Plugin.Geolocator.Abstractions.Position(double.Parse(parts[0]), double.Parse(parts[1]));
}
Plugin.Media.CrossMedia.PictureFile = Env("PHONE_PICTURE");
ZXing.Mobile.MobileBarcodeScanner.ScannedText = Env("PHONE_SCAN");
LocalAuthentication.LAContext.BiometricsAvailable = Env("PHONE_BIOMETRICS") != "off";
Phone.Answer = Env("PHONE_ANSWER") != "no";
if (Env("PHONE_TOKEN") is string token)
    dorlaro.Helpers.Settings.CurrentFirebaseToken = token;

Phone.Launch();
Thread.Sleep(Timeout.Infinite);
