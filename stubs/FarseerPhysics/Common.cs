// Stand-in for the physics engine (FarseerPhysics.Common): Vertices and FixedArray2.
using System.Collections.Generic;
using TrueSync;

namespace FarseerPhysics.Common
{
    /// <summary>
    /// Only the point list is kept; Farseer's Vertices also carries geometry helpers such as area
    /// and centroid.
    /// </summary>
    public class Vertices : List<TSVector2>
    {
        public Vertices()
        {
        }

        public Vertices(IEnumerable<TSVector2> vertices) : base(vertices)
        {
        }
    }

    public struct FixedArray2<T>
    {
        public T Value0;
        public T Value1;

        public T this[int index]
        {
            get { return index == 0 ? Value0 : index == 1 ? Value1 : throw new System.IndexOutOfRangeException(); }
            set
            {
                if (index == 0)
                {
                    Value0 = value;
                }
                else if (index == 1)
                {
                    Value1 = value;
                }
                else
                {
                    throw new System.IndexOutOfRangeException();
                }
            }
        }
    }
}
