using System;
using System.Collections.Generic;

namespace NetworkMessage
{
    /// <summary>
    /// Message pool: one free list per message type. A freed message goes back to its type's list
    /// and keeps its field values (and its pre-sized arrays) until it is filled again.
    /// </summary>
    public static class MsgAllocator
    {
        public static class Allocator<T> where T : NetworkMsg, new()
        {
            public static T Alloc()
            {
                NetworkMsg msg = Take(typeof(T));
                return msg != null ? (T)msg : new T();
            }
        }

        // The network library may deserialize on its own thread, so the lists are locked.
        private static readonly Dictionary<Type, Stack<NetworkMsg>> pools = new Dictionary<Type, Stack<NetworkMsg>>();

        public static NetworkMsg Alloc(int messageId, Type messageType)
        {
            NetworkMsg msg = Take(messageType);
            return msg ?? (NetworkMsg)Activator.CreateInstance(messageType);
        }

        public static void Free(NetworkMsg msg)
        {
            if (msg == null)
            {
                return;
            }

            lock (pools)
            {
                Stack<NetworkMsg> pool;
                if (!pools.TryGetValue(msg.GetType(), out pool))
                {
                    pool = new Stack<NetworkMsg>();
                    pools.Add(msg.GetType(), pool);
                }
                pool.Push(msg);
            }
        }

        private static NetworkMsg Take(Type messageType)
        {
            lock (pools)
            {
                Stack<NetworkMsg> pool;
                if (pools.TryGetValue(messageType, out pool) && pool.Count > 0)
                {
                    return pool.Pop();
                }
            }
            return null;
        }
    }
}
