// Stand-in for the iOS LocalAuthentication binding (Xamarin.iOS, not available here): what
// src/SettingDetail.xaml.cs calls. The phone's biometrics are LAContext.BiometricsAvailable and
// LAContext.DeviceBiometryType.
using Foundation;

namespace LocalAuthentication
{
    public enum LAPolicy : long
    {
        DeviceOwnerAuthenticationWithBiometrics = 1,
        DeviceOwnerAuthentication = 2
    }

    public enum LABiometryType : long
    {
        None,
        TouchId,
        FaceId
    }

    public class LAContext
    {
        /// <summary>Whether the phone has biometrics enrolled and usable.</summary>
        public static bool BiometricsAvailable { get; set; } = true;

        /// <summary>The phone's biometric sensor.</summary>
        public static LABiometryType DeviceBiometryType { get; set; } = LABiometryType.TouchId;

        /// <summary>None until CanEvaluatePolicy has been called, as on iOS.</summary>
        public LABiometryType BiometryType { get; private set; }

        public bool CanEvaluatePolicy(LAPolicy policy, out NSError error)
        {
            BiometryType = DeviceBiometryType;
            bool can = policy == LAPolicy.DeviceOwnerAuthentication || (BiometricsAvailable && DeviceBiometryType != LABiometryType.None);
            error = can ? null : new NSError("com.apple.LocalAuthentication", -6, "Biometry is not available.");
            return can;
        }
    }
}
