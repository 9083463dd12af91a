// Stand-in for the MNF networking library (MNF.Singleton<T>): one shared instance a type, made at first use.
namespace MNF
{
    public class Singleton<T> where T : class, new()
    {
        private static readonly object gate = new object();
        private static T instance;

        public static T Instance
        {
            get
            {
                lock (gate)
                {
                    if (instance == null)
                    {
                        instance = new T();
                    }
                    return instance;
                }
            }
        }
    }
}
