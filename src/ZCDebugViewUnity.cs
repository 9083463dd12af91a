/*
 * A caller turns on the wanted flags with AppendFlags, then calls RenderDebugData to rebuild Lines
 * from the world's current bodies and contacts, and OnGUI to refresh PanelText. PanelText stays
 * null until OnGUI runs with DebugPanel set.
 */
using System.Collections.Generic;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using TrueSync;
using UnityEngine;

/// <summary>
/// Debug view of a physics world. There is no GL renderer here, so RenderDebugData records the
/// primitives it would draw in Lines (a cross on each body's centre of mass, each contact's points
/// and normals, as the flags ask) and OnGUI records the panel text in PanelText.
/// </summary>
public class ZCDebugViewUnity
{
    /// <summary>
    /// Half the arm length of each cross: FP.EN1 is 0.1, so a cross spans 0.2 units each way.
    /// </summary>
    private static readonly FP CrossSize = FP.EN1;
    private static readonly FP NormalLength = FP.Half;

    private readonly World world;
    private DebugViewFlags flags;

    public List<FDVertex> Lines { get; private set; }
    public string PanelText { get; private set; }

    public ZCDebugViewUnity(World world)
    {
        this.world = world;
        Lines = new List<FDVertex>();
    }

    public void AppendFlags(DebugViewFlags flag)
    {
        flags |= flag;
    }

    public void RenderDebugData(ref Matrix4x4 projection, Material material)
    {
        // Without this clear, the primitives of every call would pile up in Lines.
        Lines.Clear();
        if ((flags & DebugViewFlags.CenterOfMass) != 0)
        {
            foreach (Body body in world.BodyList)
            {
                TSVector2 c = body.WorldCenter;
                AddLine(c - new TSVector2(CrossSize, 0), c + new TSVector2(CrossSize, 0), new Color(1f, 0f, 1f));
                AddLine(c - new TSVector2(0, CrossSize), c + new TSVector2(0, CrossSize), new Color(1f, 0f, 1f));
            }
        }
        foreach (Contact contact in world.ContactManager.ContactList)
        {
            // A contact with no manifold points has nothing to draw.
            if (contact.Manifold.PointCount == 0)
            {
                continue;
            }
            TSVector2 normal;
            FarseerPhysics.Common.FixedArray2<TSVector2> points;
            // Every point of the contact shares this one normal.
            contact.GetWorldManifold(out normal, out points);
            for (int i = 0; i < contact.Manifold.PointCount; i++)
            {
                if ((flags & DebugViewFlags.ContactPoints) != 0)
                {
                    AddLine(points[i] - new TSVector2(CrossSize, 0), points[i] + new TSVector2(CrossSize, 0), new Color(1f, 0f, 0f));
                }
                if ((flags & DebugViewFlags.ContactNormals) != 0)
                {
                    // For a point at (1, 2) and normal (0, 1), the green line runs to (1, 2.5).
                    AddLine(points[i], points[i] + normal * NormalLength, Color.green);
                }
            }
        }
    }

    public void OnGUI(Camera camera)
    {
        if ((flags & DebugViewFlags.DebugPanel) != 0)
        {
            PanelText = "Bodies: " + world.BodyList.Count + "\nContacts: " + world.ContactManager.ContactList.Count + "\nJoints: " + world.JointList.Count;
        }
    }

    private void AddLine(TSVector2 begin, TSVector2 end, Color color)
    {
        // z is fixed at zero, so every line lies in the world's plane.
        Lines.Add(FDVertex.FromLine(new TSVector(begin.x, begin.y, FP.Zero), new TSVector(end.x, end.y, FP.Zero), color));
    }
}
