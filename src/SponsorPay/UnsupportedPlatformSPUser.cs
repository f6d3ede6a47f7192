/*
 * Stands in for SPUser where no native backend exists: every native call only prints a warning,
 * and JSON lookups return a fixed failure reply.
 */
using UnityEngine;

namespace SponsorPay
{
    public class UnsupportedPlatformSPUser: SPUser
    {
        protected override void NativePut(string json)
        {
            SPUtils.printWarningMessage();
        }

        protected override void NativeReset()
        {
            SPUtils.printWarningMessage();
        }

        protected override string GetJsonMessage(string key)
        {
            SPUtils.printWarningMessage();
            // The requested key is echoed in the failure reply so it names which key was asked
            // for.
            return "{\"success\":false,\"error\":\"Unsupported platform\",\"key\":\"" + key + "\"}";
        }

    }
}
