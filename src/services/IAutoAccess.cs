/*
 * Contract for the phone's automatic-access feature, which AutoAccessService fetches from
 * DependencyService.
 */
using System;

namespace dorlaro.services
{
    public interface IAutoAccess
    {
        bool IsAvailableTouchID { get; }
        string Encrypt(string text, bool flag);
        void ShowActivationAlert();
        void TouchIdAccess(Func<bool> nativeAccess, Action other);
    }
}
