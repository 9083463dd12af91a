/*
 * Routes every incoming server-to-client message id to a single handler. onInit first exports the
 * message classes for both enum sets, then binds the onMessage method to every id of each set. Any
 * failing step makes onInit return false at once. onMessage drops the protocol version notice and
 * forwards all other messages to NetworkModule.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using MNF;
using NetworkMessage;

public class ClientMessageDispatcher : DefaultDispatchHelper<ClientSession>
{
    public override bool onInit()
    {
        if (!exportClassFromEnum<MessageDefinition, MessageDefinition.ENUM_SC_>()
            )
        {
            return false;
        }

        if (!exportClassFromEnum<DramevoMessage, DramevoMessage.ENUM_SC_>()
            )
        {
            return false;
        }

        if (!registerUniqueDispatchFuntion<MessageDefinition.ENUM_SC_>())
        {
            return false;
        }

        if (!registerUniqueDispatchFuntion<DramevoMessage.ENUM_SC_>())
        {
            return false;
        }

        return true;
    }

    bool registerUniqueDispatchFuntion<TEnum>()
    {
        String funcName = "onMessage";

        // FlattenHierarchy with NonPublic lets this lookup find the private onMessage declared
        // below; if that method is renamed, registration returns false.
        MethodInfo func = GetType().GetMethod(funcName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
        if (func == null)
        {
            return false;
        }

        Dictionary<int, string> enumDictionary = Utility.EnumDictionary<TEnum>();

        foreach (KeyValuePair<int, string> pair in enumDictionary)
        {
            try
            {
                // A fresh delegate bound to this instance is created for each id, and every one of
                // them points at the same method.
                Delegate d = Delegate.CreateDelegate(typeof(onDispatch<ClientSession>), this, func);
                if (d == null)
                {
                    throw new Exception(string.Format("{0} Dispatch Create Failed", funcName));
                }

                onPushDelegate(pair.Key, d);
            }
            catch (Exception e)
            {
                MNF.Singleton<LogManager>.Instance.WriteException(e, "Enum({0}) EnumValue({1}) Function({2}) Exception({3}) from {4}", typeof(TEnum).ToString(), pair.Value, funcName, e.ToString(), this.ToString());
                // Ids pushed before the failing one stay registered.
                return false;
            }
        }

        return true;
    }

    int onMessage(ClientSession session, object message)
    {
        NetworkMsg msg = (NetworkMsg)message;
        switch (msg.MsgId)
        {
            // This notice is consumed here and never reaches NetworkModule.
            case (int)DramevoMessage.ENUM_SC_.PROTOCOL_VERSION_NTF:
                return 0;
        }


        return NetworkModule.HandleMessage((NetworkMsg)message, true);
    }
}
