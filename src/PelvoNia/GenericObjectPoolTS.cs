/*
 * Works like the plain queue pool, but alloc and free each hold one private lock so several
 * threads can take and return objects. Freed objects are kept as they are, with no reset.
 */
using System.Collections.Generic;
namespace PelvoNia
{
    public class GenericObjectPoolTS<T> where T: class, new()
    {
        private object poolLock;
        private Queue<T> pool;
        public GenericObjectPoolTS()
        {
            poolLock = new object();
            pool = new Queue<T> ();
        }
        public int Count
        {
            get
            {
                // Count is read outside the lock, so the value can already differ by the time the
                // caller uses it.
                return pool.Count;
            }
        }

        public T alloc()
        {
            T t = null;
            lock(poolLock)
            {
                if (pool.Count > 0)
                {
                    t = pool.Dequeue();
                }else {
                    t = new T();   
                }
            }
            
            return t;
        }

        public void free(T tObject)
        {
            lock (poolLock)
            {
                pool.Enqueue(tObject);
            }
        }

    }
}
