using UnityEngine;
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using TrueSync;

public class levels : MonoBehaviour {

    private World world;

	// Use this for initialization
	void Start () {
        // Solver iterations are global settings and must be set before the world steps; gravity
        // points down at 25 units.
        Settings.VelocityIterations = 12;
        Settings.PositionIterations = 6;
        world = new World(new TSVector2(0, -25));
	}
	
	// Update is called once per frame
	void Update () {

	       
	}
}
