using Xamarin.Forms;

namespace dorlaro.services
{
    /// <summary>
    /// The phone's IMessage, as DependencyService holds it.
    /// </summary>
    public static class MessageService
    {
        public static IMessage Current
        {
            get { return DependencyService.Get<IMessage>(); }
        }
    }
}
