/*
 * Stand-in for the Java payment SDK tw.com.mycard.paymentsdk.unity.MyCardSDK (billing, not
 * rebuilt): no payment can be made here, so every payment answers unpaid, through PayCancel on the
 * game object named in the call.
 */
using com.unity3d.player;

namespace tw.com.mycard.paymentsdk.unity
{
    public class MyCardSDK
    {
        public static void StartPayment(string gameObjectName, bool sandBoxMode, string authCode)
        {
            UnityPlayer.UnitySendMessage(gameObjectName, "PayCancel", "{\"ReturnCode\":\"0\",\"ReturnMsg\":\"unpaid\"}");
        }
    }
}
