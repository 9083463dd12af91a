// Stand-in for the MNF networking library (MNF.DispatchHelper, DefaultDispatchHelper<TSession>, DispatchInfo,
// onDispatch<TSession>, ParsingResult): routes each message id to its message class and its handler.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MNF
{
    public delegate int onDispatch<TSession>(TSession session, object message);

    public class DispatchInfo
    {
        /// <summary>The handler delegate (an onDispatch&lt;TSession&gt;), or null.</summary>
        public object dispatcher;
        public Type messageType;
    }

    public struct ParsingResult
    {
        public enum ParsingResultEnum
        {
            PARSING_COMPLETE,
            PARSING_INCOMPLETE,
            PARSING_ERROR,
        }

        public ParsingResultEnum parsingResultEnum;
        public object dispatcher;
        public object message;
        public int messageSize;
    }

    public abstract class DispatchHelper
    {
        private readonly Dictionary<int, DispatchInfo> dispatchInfos = new Dictionary<int, DispatchInfo>();

        /// <summary>Called once when a session is made; registers the classes and handlers.</summary>
        public virtual bool onInit()
        {
            return true;
        }

        /// <summary>The class and handler registered for the id, or null for an unknown id.</summary>
        public DispatchInfo tryGetMessageDispatch(int messageId)
        {
            DispatchInfo info;
            return dispatchInfos.TryGetValue(messageId, out info) ? info : null;
        }

        public void onPushDelegate(int messageId, Delegate dispatcher)
        {
            infoFor(messageId).dispatcher = dispatcher;
        }

        /// <summary>Maps each value NAME of TEnum to the nested class TClass+PACK_NAME; false if one is missing.</summary>
        public bool exportClassFromEnum<TClass, TEnum>()
        {
            Type owner = typeof(TClass);
            foreach (KeyValuePair<int, string> pair in Utility.EnumDictionary<TEnum>())
            {
                Type messageType = owner.Assembly.GetType(owner.FullName + "+PACK_" + pair.Value);
                if (messageType == null)
                {
                    Singleton<LogManager>.Instance.WriteError(string.Format("No message class {0}+PACK_{1}", owner.FullName, pair.Value));
                    return false;
                }
                infoFor(pair.Key).messageType = messageType;
            }
            return true;
        }

        /// <summary>Calls the handler delegate with the session and the message.</summary>
        internal abstract int dispatch(SessionBase session, object dispatcher, object message);

        private DispatchInfo infoFor(int messageId)
        {
            DispatchInfo info;
            if (!dispatchInfos.TryGetValue(messageId, out info))
            {
                info = new DispatchInfo();
                dispatchInfos.Add(messageId, info);
            }
            return info;
        }
    }

    public class DefaultDispatchHelper<TSession> : DispatchHelper where TSession : SessionBase
    {
        /// <summary>Binds each value NAME of TEnum to this dispatcher's method onNAME(TSession, object), where one exists.</summary>
        public bool exportFunctionFromEnum<TEnum>()
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (KeyValuePair<int, string> pair in Utility.EnumDictionary<TEnum>())
            {
                MethodInfo method = GetType().GetMethod("on" + pair.Value, flags, null, new Type[] { typeof(TSession), typeof(object) }, null);
                if (method != null)
                {
                    onPushDelegate(pair.Key, Delegate.CreateDelegate(typeof(onDispatch<TSession>), this, method));
                }
            }
            return true;
        }

        internal override int dispatch(SessionBase session, object dispatcher, object message)
        {
            return ((onDispatch<TSession>)dispatcher)((TSession)session, message);
        }
    }
}
