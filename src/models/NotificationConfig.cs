/*
 * Holds the notification mode from the configuration; when the JSON leaves it out, it is Basic.
 */
namespace dorlaro.models
{
    public class NotificationConfig
    {
        public enum NotificationMode { Basic, Advanced }

        public NotificationMode mode { get; set; }

        public NotificationMode GetMode()
        {
            return mode;
        }
    }
}
