/*
 * Contract for checking and requesting a permission; RequestAsync reports the resulting
 * PermissionStatus through its completion callback.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace dorlaro.services
{
    public interface IAppTrackingTransparencyService
    {
        /// <summary>Check permission.</summary>
        Task<PermissionStatus> CheckStatusAsync();

        /// <summary> Requests permission.</summary>
        Task RequestAsync(Action<PermissionStatus> completionAction);
    }
}
