/*
 * Contract for showing one notification or a list, each yielding a NotificationResult, and for
 * subscribing and unsubscribing.
 */
using dorlaro.models;
using System.Collections.Generic;

namespace dorlaro.services
{
    public interface INotifications
    {
        NotificationResult Show(string title, string message, string url, string idcontenuto);
        List<NotificationResult> SendList(NotificationList notifications);
        bool Unscribe();
        bool Subscribe(bool subscribeOnly);
    }
}
