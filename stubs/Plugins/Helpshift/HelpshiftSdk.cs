// Stand-in for the Helpshift support SDK (Helpshift.HelpshiftSdk): it accepts the calls and sends nothing; the FAQ
// screen it would open is only logged, and no unread-message count ever comes back.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk _instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return _instance;
        }

        public void install()
        {
        }

        public void registerForPush(string senderId)
        {
        }

        public void login(string identifier, string name)
        {
        }

        public void showFAQs(Dictionary<string, object> config)
        {
            UnityEngine.Debug.Log("Helpshift: FAQs shown");
        }

        public void requestUnreadMessagesCount(bool isAsync)
        {
        }
    }
}
