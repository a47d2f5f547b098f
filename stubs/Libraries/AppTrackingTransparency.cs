// Stand-in for the iOS AppTrackingTransparency binding (Xamarin.iOS, not available here): what
// src/Helpers/Settings.Stored.cs calls. The user's answer to the prompt is ATTrackingManager.Answer.
using System;

namespace AppTrackingTransparency
{
    public enum ATTrackingManagerAuthorizationStatus : ulong
    {
        NotDetermined,
        Restricted,
        Denied,
        Authorized
    }

    public static class ATTrackingManager
    {
        /// <summary>What the user answers when the app asks to track.</summary>
        public static ATTrackingManagerAuthorizationStatus Answer { get; set; } = ATTrackingManagerAuthorizationStatus.NotDetermined;

        public static void RequestTrackingAuthorization(Action<ATTrackingManagerAuthorizationStatus> completion)
        {
            completion?.Invoke(Answer);
        }
    }
}
