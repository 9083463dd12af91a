/*
 * Draws debug views of the physics world over a camera and provides vertex helpers for that
 * drawing. At Start the component looks up the Camera on its object, builds a ZCDebugViewUnity for
 * the world owned by PhysicWorld and turns on contact points, contact normals, centres of mass and
 * the debug panel. After each render it passes the camera's current projection and the material to
 * the debug view, and OnGUI draws the panel. FDVertex holds the two or three corner points of a
 * line or triangle, converted to Unity vectors, together with a colour.
 */
using FarseerPhysics;
using UnityEngine;

[AddComponentMenu("FarseerUnity/Camera/GL DebugDraw Component")]
public class ZCPhysicsDebug : MonoBehaviour
{
    public Material GLMaterial;
    protected ZCDebugViewUnity debugView;
    protected Camera cam;
    protected Matrix4x4 projection;

    private void Start()
    {
        cam = GetComponent<Camera>();
        // Without a Camera on the same object Start stops here and no debug view is created.
        if (cam == null)
            return;
        projection = cam.projectionMatrix;
		debugView = new ZCDebugViewUnity(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);
        debugView.AppendFlags(DebugViewFlags.ContactPoints);
        debugView.AppendFlags(DebugViewFlags.ContactNormals);
        debugView.AppendFlags(DebugViewFlags.CenterOfMass);
        debugView.AppendFlags(DebugViewFlags.DebugPanel);
    }

    private void OnPostRender()
    {
        // The projection is read again every frame, so changes to the camera since Start are used
        // when drawing.
        projection = cam.projectionMatrix;
        debugView.RenderDebugData(ref projection, GLMaterial);
    }

    private void OnGUI()
    {
        debugView.OnGUI(cam);
    }
}

/// <summary>
/// A line holds two positions and a triangle three, so Position's length tells which shape it is.
/// </summary>
public struct FDVertex {
    
	public Color Color;
	public Vector3[] Position;
    
	/// <summary>
	/// Converts TrueSync vectors with FSHelper so the points match Unity's coordinate types.
	/// </summary>
	public static FDVertex FromLine (TrueSync.TSVector begin, TrueSync.TSVector end, Color color)
	{
		FDVertex v = new FDVertex();
        v.Position = new Vector3[2];
		v.Position [0] = FSHelper.FVector3ToVector3(begin);
		v.Position [1] = FSHelper.FVector3ToVector3(end);
		v.Color = color;
        return v;
	}
    
	public static FDVertex FromTriangleList (TrueSync.TSVector p0, TrueSync.TSVector p1, TrueSync.TSVector p2, Color color)
	{
		FDVertex v = new FDVertex();
		v.Position = new Vector3[3];
		v.Position [0] = FSHelper.FVector3ToVector3(p0);
		v.Position [1] = FSHelper.FVector3ToVector3(p1);
		v.Position [2] = FSHelper.FVector3ToVector3(p2);
		v.Color = color;
		return v;
	}

    /// <summary>
    /// Same as the TSVector overload, but takes 2D FVector2 points and converts them to Vector3
    /// with FSHelper.
    /// </summary>
    public static FDVertex FromLine(Microsoft.Xna.Framework.FVector2 begin, Microsoft.Xna.Framework.FVector2 end, Color color)
    {
        FDVertex v = new FDVertex();
        v.Position = new Vector3[2];
        v.Position[0] = FSHelper.FVector2ToVector3(begin);
        v.Position[1] = FSHelper.FVector2ToVector3(end);
        v.Color = color;
        return v;
    }

    public static FDVertex FromTriangleList(Microsoft.Xna.Framework.FVector2 p0, Microsoft.Xna.Framework.FVector2 p1, Microsoft.Xna.Framework.FVector2 p2, Color color)
    {
        FDVertex v = new FDVertex();
        v.Position = new Vector3[3];
        v.Position[0] = FSHelper.FVector2ToVector3(p0);
        v.Position[1] = FSHelper.FVector2ToVector3(p1);
        v.Position[2] = FSHelper.FVector2ToVector3(p2);
        v.Color = color;
        return v;
    }
}
