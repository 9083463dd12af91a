// Stand-in for the physics engine (FarseerPhysics.Collision.Shapes): shapes hold their geometry and density;
// the world only uses their bounding box (and their area for the body's mass).
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using TrueSync;

namespace FarseerPhysics.Collision.Shapes
{
    public abstract class Shape
    {
        public FP Density { get; set; }

        internal abstract FP Area { get; }

        /// <summary>The world box of this shape on the given body.</summary>
        internal abstract AABB ComputeAABB(Body body);

        internal Shape Clone()
        {
            return (Shape)MemberwiseClone();
        }

        internal static AABB Bounds(Body body, List<TSVector2> points)
        {
            TSVector2 first = body.GetWorldPoint(points[0]);
            AABB box = new AABB(first, first);
            for (int i = 1; i < points.Count; i++)
            {
                TSVector2 p = body.GetWorldPoint(points[i]);
                box.LowerBound = new TSVector2(p.x < box.LowerBound.x ? p.x : box.LowerBound.x, p.y < box.LowerBound.y ? p.y : box.LowerBound.y);
                box.UpperBound = new TSVector2(p.x > box.UpperBound.x ? p.x : box.UpperBound.x, p.y > box.UpperBound.y ? p.y : box.UpperBound.y);
            }
            return box;
        }
    }

    public class CircleShape : Shape
    {
        internal FP Radius { get; set; }

        /// <summary>Centre in body coordinates.</summary>
        public TSVector2 Position { get; set; }

        public CircleShape(FP radius, FP density)
        {
            Radius = radius;
            Density = density;
        }

        internal override FP Area
        {
            get { return TSMath.Pi * Radius * Radius; }
        }

        internal override AABB ComputeAABB(Body body)
        {
            TSVector2 c = body.GetWorldPoint(Position);
            TSVector2 r = new TSVector2(Radius, Radius);
            return new AABB(c - r, c + r);
        }
    }

    public class PolygonShape : Shape
    {
        internal Vertices Vertices { get; private set; }

        public PolygonShape() : this(FP.Zero)
        {
        }

        public PolygonShape(FP density)
        {
            Density = density;
            Vertices = new Vertices();
        }

        public PolygonShape(Vertices vertices, FP density)
        {
            Density = density;
            Set(vertices);
        }

        /// <summary>
        /// Here the list is only copied; Farseer's Set also checks the vertex count and computes
        /// the centroid and edge normals.
        /// </summary>
        public void Set(Vertices vertices)
        {
            Vertices = new Vertices(vertices);
        }

        public void SetAsBox(FP halfWidth, FP halfHeight)
        {
            Vertices = new Vertices(new[]
            {
                new TSVector2(-halfWidth, -halfHeight),
                new TSVector2(halfWidth, -halfHeight),
                new TSVector2(halfWidth, halfHeight),
                new TSVector2(-halfWidth, halfHeight)
            });
        }

        /// <summary>A box turned by angle about its own centre, placed at center (body coordinates).</summary>
        public void SetAsBox(FP halfWidth, FP halfHeight, TSVector2 center, FP angle)
        {
            SetAsBox(halfWidth, halfHeight);
            FP cos = TSMath.Cos(angle);
            FP sin = TSMath.Sin(angle);
            for (int i = 0; i < Vertices.Count; i++)
            {
                TSVector2 v = Vertices[i];
                Vertices[i] = new TSVector2(v.x * cos - v.y * sin + center.x, v.x * sin + v.y * cos + center.y);
            }
        }

        internal override FP Area
        {
            get
            {
                FP twice = FP.Zero;
                for (int i = 0; i < Vertices.Count; i++)
                {
                    TSVector2 a = Vertices[i];
                    TSVector2 b = Vertices[(i + 1) % Vertices.Count];
                    twice += a.x * b.y - a.y * b.x;
                }
                return TSMath.Abs(twice) / 2;
            }
        }

        /// <summary>
        /// The result is the tight bound of the placed vertices; Farseer widens a polygon's box by
        /// its small skin radius, so boxes here touch slightly later.
        /// </summary>
        internal override AABB ComputeAABB(Body body)
        {
            return Bounds(body, Vertices);
        }
    }

    public class EdgeShape : Shape
    {
        internal TSVector2 Vertex1 { get; set; }
        internal TSVector2 Vertex2 { get; set; }

        public EdgeShape(TSVector2 start, TSVector2 end)
        {
            Vertex1 = start;
            Vertex2 = end;
        }

        internal override FP Area
        {
            get { return FP.Zero; }
        }

        internal override AABB ComputeAABB(Body body)
        {
            return Bounds(body, new List<TSVector2> { Vertex1, Vertex2 });
        }
    }

    public class ChainShape : Shape
    {
        internal Vertices Vertices { get; private set; }

        public ChainShape(Vertices vertices)
        {
            Vertices = new Vertices(vertices);
        }

        internal override FP Area
        {
            get { return FP.Zero; }
        }

        internal override AABB ComputeAABB(Body body)
        {
            return Bounds(body, Vertices);
        }
    }
}
