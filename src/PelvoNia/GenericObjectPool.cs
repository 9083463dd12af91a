/*
 * Reuses instances of a class: alloc takes the oldest freed object or constructs a new one. free
 * queues an object back without resetting it and without checking for null or duplicates.
 */
using System.Collections.Generic;
namespace PelvoNia
{
    public class GenericObjectPool<T> where T:class, new()
    {
        private Queue<T> pool;
        public GenericObjectPool()
        {
            pool = new Queue<T> ();
        }

        public int Count
        {
            get
            {
                return pool.Count;
            }
        }

        public T alloc()
        {
            T t = null;
            if (pool.Count > 0)
            {
                t = pool.Dequeue();
            }else {
                t = new T();   
            }
            return t;
        }

        public void free(T tObject)
        {
            pool.Enqueue(tObject);
        }
    }
}
