/*
 * Places the parallax background layers and builds the collision outlines for one level variant of
 * CatchLevel. updateLayerPositionsWithRatio scales a ratio vector by fixed per-layer factors to
 * position each background container, and it also advances a fog scroll offset that persists
 * between calls. The two add methods pick a hard-coded outline by the element's fileName. They
 * convert its points with ZCPhysicHelper.toMeters into TSVector2 arrays and pass each polygon or
 * segment, with a collision type and material, to createGroundShapeWithVerts or
 * createPlatformShapeWithVerts. addBoxWallToPosition creates nothing.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// Derives from CatchLevel and overrides its layer-positioning and shape-building hooks. Element
/// data arrives as Levelinfo.ElementInfo, and only its position, flipped and fileName fields are
/// read here.
/// </summary>
public class CatchSwamp : CatchLevel
{
	#region Variables


	// For level layers no need to be placed exactly at position when viewport and background ratio equal to one
	// But for progress level, it is necessary because level parrallax ratio changed according with progress level
	[SerializeField]
	private GameObject skyContainer;
	[SerializeField]
	private GameObject treeContainer;
	[SerializeField]
	private GameObject hillContainer;
	[SerializeField]
	private GameObject groundPatternContainer;
	[SerializeField]
	private GameObject groundGradientContainer;
	[SerializeField]
	private GameObject grassContainer;
	[SerializeField]
	private GameObject detailContainer;
	[SerializeField]
	private GameObject fogContainer;
	[SerializeField]
	private GameObject bgHouseContainer;

	/// <summary>
	/// Horizontal fog scroll offset. It keeps its value between calls of
	/// updateLayerPositionsWithRatio, so it drifts however the ratio changes. It starts at 0, and
	/// after each wrap check it lies in [-512, 0].
	/// </summary>
	private float _fogPosition = 0;
	#endregion

	#region Public Methods
	/// <summary>
	/// Each layer's position is ratio times a per-layer factor, plus a fixed vertical lift on most
	/// layers. Layers with larger factors shift more for the same change in ratio, which gives the
	/// parallax depth. The fog gets an extra time-like offset on top.
	/// </summary>
	public override void updateLayerPositionsWithRatio (Vector2 ratio, Vector2 cameraPosition)
	{
		// Worked example: ratio (0.5, 0.5) puts the sky at (95, 25), the trees at (65, 60) and the
		// hills at (50, 114). The added constants (50, 110, 35, 25, 10) are applied even when the
		// ratio is zero.
		ZCUtility.SetPosition(skyContainer, new Vector2(ratio.x * 190 , ratio.y * 50));
		ZCUtility.SetPosition(treeContainer, new Vector2(ratio.x * 130, ratio.y * 20 + 50));
		ZCUtility.SetPosition(hillContainer, new Vector2(ratio.x * 100, ratio.y * 8 + 110));
		// Detail and background-house layers use a vertical factor of 1, so they barely move
		// vertically. They still track the ratio horizontally at 70 and 50.
		ZCUtility.SetPosition(detailContainer, new Vector2(ratio.x * 70, ratio.y * 1 + 35));
		ZCUtility.SetPosition(bgHouseContainer, new Vector2(ratio.x * 50, ratio.y * 1 + 25));
		// The fog x uses the offset from before this call's decrement. On the first call it is 0
		// plus ratio.x * 70, and only the next call sees -0.5.
		ZCUtility.SetPosition(fogContainer, new Vector2(_fogPosition + ratio.x * 70, ratio.y * 10 + 10));
		// The decrement is per call, not scaled by elapsed time. The fog's drift speed therefore
		// depends on how often the caller runs this method.
		_fogPosition -= 0.5f;
		var fogWidth = 512f;
		// Trace: after 1024 calls the offset is -512, which is not below -fogWidth, so it stays.
		// The next call makes it -512.5, and adding 512 gives -0.5. The jump is exactly one fog
		// width, so the offset keeps cycling instead of growing without bound.
		if (_fogPosition < -fogWidth)
		{
			_fogPosition += fogWidth;
		}
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Matches fileName against fixed names with case-sensitive string equality. A name that
	/// matches no branch creates no shape and raises no error. Each branch sets object_size and
	/// builds one or more outlines. Points are written in the same units as the sprite coordinates
	/// and converted by ZCPhysicHelper.toMeters. Every outline is then handed to
	/// createGroundShapeWithVerts together with the element's position, size and flipped flag.
	/// </summary>
	protected override void addBoxGameElementWithType (Levelinfo.ElementInfo levelElementinfo)
	{
		// Only position, flipped and fileName are read from the element info. All shapes of one
		// element share the same position, size and flip, so their points must stay in one common
		// local frame.
		var position = levelElementinfo.position;
		var flipped = levelElementinfo.flipped;
		int vertCount = 0;
		var fileName = levelElementinfo.fileName;
		var object_size = new Vector2(0, 0);

		// The points run from the lower right over the crest to the lower left. When editing an
		// outline, keep the same winding and point order style as the neighbouring entries.
		if (fileName == "swamp_game_hill_1")
		{
			object_size = new Vector2(240f, 26f);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(272, -82)),
				ZCPhysicHelper.toMeters(new Vector2(118, 19)),
				ZCPhysicHelper.toMeters(new Vector2(86, 37)),
				ZCPhysicHelper.toMeters(new Vector2(40, 47)),
				ZCPhysicHelper.toMeters(new Vector2(-31, 47)),
				ZCPhysicHelper.toMeters(new Vector2(-76, 37)),
				ZCPhysicHelper.toMeters(new Vector2(-132, 10)),
				ZCPhysicHelper.toMeters(new Vector2(-271, -81)),
			};
			// In this method vertCount always equals the length of the array passed with it. When
			// adding or removing a point, update the count in step.
			vertCount = 8;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_hill_2")
		{
			// The hill is split into two polygons that share the edge from (-170,-30) to
			// (-170,-107). Together they form one continuous slope down to x = -288.
			object_size = new Vector2(230f, 52f);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(296, -107)),
				ZCPhysicHelper.toMeters(new Vector2(72, 52)),
				ZCPhysicHelper.toMeters(new Vector2(-28, 68)),
				ZCPhysicHelper.toMeters(new Vector2(-80, 61)),
				ZCPhysicHelper.toMeters(new Vector2(-125, 33)),
				ZCPhysicHelper.toMeters(new Vector2(-170, -30)),
				ZCPhysicHelper.toMeters(new Vector2(-170, -107)),
			};
			vertCount = 7;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);

			// This triangle extends the left flank: it runs from the shared edge at x = -170 out
			// to (-288,-107) on the base line.
			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-170, -30)),
				ZCPhysicHelper.toMeters(new Vector2(-288, -107)),
				ZCPhysicHelper.toMeters(new Vector2(-170, -107)),
			};
			vertCount = 3;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_trailer_house")
		{
			object_size = new Vector2(180f, 96f);
			// The trailer's chassis is a trapezoid 321 units wide at its base (x from -158 to 163)
			// with ground material. The body above it is built separately.
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(163, -122)),
				ZCPhysicHelper.toMeters(new Vector2(121, -32)),
				ZCPhysicHelper.toMeters(new Vector2(-114, -26)),
				ZCPhysicHelper.toMeters(new Vector2(-158, -122)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(122, -66)),
				ZCPhysicHelper.toMeters(new Vector2(122, -34)),
				ZCPhysicHelper.toMeters(new Vector2(90, 56)),
				ZCPhysicHelper.toMeters(new Vector2(12, 67)),
				ZCPhysicHelper.toMeters(new Vector2(-72, 63)),
				ZCPhysicHelper.toMeters(new Vector2(-113, -24)),
				ZCPhysicHelper.toMeters(new Vector2(-113, -66)),
			};
			vertCount = 7;
			// The upper body uses Metal while the chassis below uses Ground. Anything reading the
			// material of a contact will see different values on the two pieces of the same
			// element.
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Metal, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_hill_house")
		{
			// Four pieces make up this element: the peak in Ground, a right-hand ramp triangle in
			// Wood, the main mound and a left-hand ramp triangle. They meet at the shared points
			// (162,-24) and (-182,-85).
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(78, -17)),
				ZCPhysicHelper.toMeters(new Vector2(-12, 82)),
				ZCPhysicHelper.toMeters(new Vector2(-24, 85)),
				ZCPhysicHelper.toMeters(new Vector2(-33, 81)),
				ZCPhysicHelper.toMeters(new Vector2(-104, -17)),
			};
			vertCount = 5;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);

			// A triangle from (162,-24) down to x = 261 forms a right-hand slope. It is the only
			// Wood piece of this element.
			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(261, -127)),
				ZCPhysicHelper.toMeters(new Vector2(162, -24)),
				ZCPhysicHelper.toMeters(new Vector2(162, -127)),
			};
			vertCount = 3;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc3 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(162, -24)),
				ZCPhysicHelper.toMeters(new Vector2(20, 15)),
				ZCPhysicHelper.toMeters(new Vector2(-66, 21)),
				ZCPhysicHelper.toMeters(new Vector2(-124, -12)),
				ZCPhysicHelper.toMeters(new Vector2(-182, -85)),
				ZCPhysicHelper.toMeters(new Vector2(-182, -126)),
				ZCPhysicHelper.toMeters(new Vector2(162, -127)),
			};
			vertCount = 7;
			createGroundShapeWithVerts(vSrc3, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);

			TSVector2[] vSrc4 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-182, -85)),
				ZCPhysicHelper.toMeters(new Vector2(-243, -126)),
				ZCPhysicHelper.toMeters(new Vector2(-182, -126)),
			};
			vertCount = 3;
			createGroundShapeWithVerts(vSrc4, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_pottery_1")
		{
			// The coordinates form a hollow vessel. One slanted wall sits at x 12 to 33, another
			// at x -32 to -9, and a floor bar spans x -17 to 19 at y -40 to -30. The space between
			// the walls stays open.
			object_size = new Vector2(32f, 30f);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(22, -44)),
				ZCPhysicHelper.toMeters(new Vector2(33, 23)),
				ZCPhysicHelper.toMeters(new Vector2(23, 17)),
				ZCPhysicHelper.toMeters(new Vector2(12, -44)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-21, 17)),
				ZCPhysicHelper.toMeters(new Vector2(-32, 23)),
				ZCPhysicHelper.toMeters(new Vector2(-19, -44)),
				ZCPhysicHelper.toMeters(new Vector2(-9, -44))
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc3 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(19, -30)),
				ZCPhysicHelper.toMeters(new Vector2(-17, -30)),
				ZCPhysicHelper.toMeters(new Vector2(-17, -40)),
				ZCPhysicHelper.toMeters(new Vector2(19, -40)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc3, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_grill")
		{
			object_size = new Vector2(84f, 52f);
			// The base box is Rock and 137 units wide (x -72 to 65). The top piece and the post on
			// the right (x 36 to 59, rising to y 42) are Metal.
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(65, -73)),
				ZCPhysicHelper.toMeters(new Vector2(65, -3)),
				ZCPhysicHelper.toMeters(new Vector2(-72, -6)),
				ZCPhysicHelper.toMeters(new Vector2(-72, -73)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(47, -11)),
				ZCPhysicHelper.toMeters(new Vector2(42, 23)),
				ZCPhysicHelper.toMeters(new Vector2(-52, 20)),
				ZCPhysicHelper.toMeters(new Vector2(-58, -11))
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Metal, position, object_size, flipped);

			TSVector2[] vSrc3 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(59, -14)),
				ZCPhysicHelper.toMeters(new Vector2(57, 42)),
				ZCPhysicHelper.toMeters(new Vector2(48, 42)),
				ZCPhysicHelper.toMeters(new Vector2(36, 17)),
				ZCPhysicHelper.toMeters(new Vector2(36, -14)),
			};
			vertCount = 5;
			createGroundShapeWithVerts(vSrc3, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Metal, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_log_1")
		{
			object_size = new Vector2(146f, 56f);
			// Both Wood polygons share the base line y = -82 and overlap horizontally between x 70
			// and 85. Together they cover x -143 to 137.
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(134, -82)),
				ZCPhysicHelper.toMeters(new Vector2(137, 7)),
				ZCPhysicHelper.toMeters(new Vector2(132, 25)),
				ZCPhysicHelper.toMeters(new Vector2(88, 30)),
				ZCPhysicHelper.toMeters(new Vector2(70, 20)),
				ZCPhysicHelper.toMeters(new Vector2(70, -82)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(85, 22)),
				ZCPhysicHelper.toMeters(new Vector2(8, 30)),
				ZCPhysicHelper.toMeters(new Vector2(-133, 25)),
				ZCPhysicHelper.toMeters(new Vector2(-143, -9)),
				ZCPhysicHelper.toMeters(new Vector2(-143, -82)),
				ZCPhysicHelper.toMeters(new Vector2(85, -82)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_3")
		{
			object_size = new Vector2(163f, 59f);
			// Three Rock pieces: a right block, a left block that overlaps it between x -16 and
			// -6, and a small triangle from x 142 out to 178 that slopes the right end.
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(142, -87)),
				ZCPhysicHelper.toMeters(new Vector2(150, 11)),
				ZCPhysicHelper.toMeters(new Vector2(133, 21)),
				ZCPhysicHelper.toMeters(new Vector2(12, 25)),
				ZCPhysicHelper.toMeters(new Vector2(-16, 11)),
				ZCPhysicHelper.toMeters(new Vector2(-16, -87)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-6, -87)),
				ZCPhysicHelper.toMeters(new Vector2(-6, 5)),
				ZCPhysicHelper.toMeters(new Vector2(-22, 22)),
				ZCPhysicHelper.toMeters(new Vector2(-129, 17)),
				ZCPhysicHelper.toMeters(new Vector2(-147, -5)),
				ZCPhysicHelper.toMeters(new Vector2(-163, -87)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc3 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(178, -87)),
				ZCPhysicHelper.toMeters(new Vector2(143, -22)),
				ZCPhysicHelper.toMeters(new Vector2(142, -87)),
			};
			vertCount = 3;
			createGroundShapeWithVerts(vSrc3, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_4")
		{
			// Each of rock_4 through rock_9 is a single Rock outline. rock_4 and rock_5 share the
			// size (57, 34), although their outlines differ.
			object_size = new Vector2(57, 34);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(58, -64)),
				ZCPhysicHelper.toMeters(new Vector2(53, -5)),
				ZCPhysicHelper.toMeters(new Vector2(30, 42)),
				ZCPhysicHelper.toMeters(new Vector2(-22, 40)),
				ZCPhysicHelper.toMeters(new Vector2(-51, -3)),
				ZCPhysicHelper.toMeters(new Vector2(-57, -64)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_5")
		{
			object_size = new Vector2(57, 34);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(63, -57)),
				ZCPhysicHelper.toMeters(new Vector2(63, -46)),
				ZCPhysicHelper.toMeters(new Vector2(32, 41)),
				ZCPhysicHelper.toMeters(new Vector2(-31, 41)),
				ZCPhysicHelper.toMeters(new Vector2(-60, -44)),
				ZCPhysicHelper.toMeters(new Vector2(-60, -57))
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_6")
		{
			object_size = new Vector2(50, 35);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(54, -53)),
				ZCPhysicHelper.toMeters(new Vector2(54, -42)),
				ZCPhysicHelper.toMeters(new Vector2(27, 40)),
				ZCPhysicHelper.toMeters(new Vector2(-24, 40)),
				ZCPhysicHelper.toMeters(new Vector2(-32, 30)),
				ZCPhysicHelper.toMeters(new Vector2(-53, -43)),
				ZCPhysicHelper.toMeters(new Vector2(-53, -53)),
			};
			vertCount = 7;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_7")
		{
			object_size = new Vector2(68, 37);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(68, -59)),
				ZCPhysicHelper.toMeters(new Vector2(68, -47)),
				ZCPhysicHelper.toMeters(new Vector2(51, 34)),
				ZCPhysicHelper.toMeters(new Vector2(-8, 42)),
				ZCPhysicHelper.toMeters(new Vector2(-49, 35)),
				ZCPhysicHelper.toMeters(new Vector2(-64, -22)),
				ZCPhysicHelper.toMeters(new Vector2(-70, -59)),
			};
			vertCount = 7;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_8")
		{
			object_size = new Vector2(84, 47);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(88, -60)),
				ZCPhysicHelper.toMeters(new Vector2(88, 0)),
				ZCPhysicHelper.toMeters(new Vector2(78, 33)),
				ZCPhysicHelper.toMeters(new Vector2(52, 47)),
				ZCPhysicHelper.toMeters(new Vector2(16, 48)),
				ZCPhysicHelper.toMeters(new Vector2(-70, 34)),
				ZCPhysicHelper.toMeters(new Vector2(-82, -8)),
				ZCPhysicHelper.toMeters(new Vector2(-89, -60)),
			};
			vertCount = 8;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_rock_9")
		{
			object_size = new Vector2(78, 30);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(80, -51)),
				ZCPhysicHelper.toMeters(new Vector2(49, 32)),
				ZCPhysicHelper.toMeters(new Vector2(-51, 32)),
				ZCPhysicHelper.toMeters(new Vector2(-79, -51)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_shroom_1")
		{
			// A single hexagon in Ground material. It narrows to 36 units at the bottom (x -15 to
			// 21) and widens to 156 units near y -22.
			object_size = new Vector2(77, 52);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(21, -86)),
				ZCPhysicHelper.toMeters(new Vector2(79, -24)),
				ZCPhysicHelper.toMeters(new Vector2(40, 65)),
				ZCPhysicHelper.toMeters(new Vector2(-35, 64)),
				ZCPhysicHelper.toMeters(new Vector2(-77, -22)),
				ZCPhysicHelper.toMeters(new Vector2(-15, -86)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_tree_stump_2")
		{
			// The tree stumps are single Wood quadrilaterals that taper slightly toward the top.
			// For example, stump_2 is 82 units wide at y -71 and 67 units at y 22.
			object_size = new Vector2(46, 42);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(43, -71)),
				ZCPhysicHelper.toMeters(new Vector2(35, 22)),
				ZCPhysicHelper.toMeters(new Vector2(-32, 22)),
				ZCPhysicHelper.toMeters(new Vector2(-39, -71)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_tree_stump_3")
		{
			object_size = new Vector2(46, 34);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(41, -53)),
				ZCPhysicHelper.toMeters(new Vector2(31, 34)),
				ZCPhysicHelper.toMeters(new Vector2(-32, 34)),
				ZCPhysicHelper.toMeters(new Vector2(-37, -53)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_tree_stump_4")
		{
			object_size = new Vector2(46, 34);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(21, -54)),
				ZCPhysicHelper.toMeters(new Vector2(13, 39)),
				ZCPhysicHelper.toMeters(new Vector2(-32, 33)),
				ZCPhysicHelper.toMeters(new Vector2(-41, -54)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_tree_stump_5")
		{
			object_size = new Vector2(54, 35);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(38, -52)),
			 	ZCPhysicHelper.toMeters(new Vector2(36, 36)),
			 	ZCPhysicHelper.toMeters(new Vector2(-45, 35)),
			 	ZCPhysicHelper.toMeters(new Vector2(-46, -52))
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_tree_stump_6")
		{
			object_size = new Vector2(62, 40);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(59, -63)),
				ZCPhysicHelper.toMeters(new Vector2(57, 26)),
				ZCPhysicHelper.toMeters(new Vector2(-48, 26)),
				ZCPhysicHelper.toMeters(new Vector2(-49, -63)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_tree_stump_huge_1")
		{
			// The huge stump is a trapezoid 278 units wide at its base and 169 units wide at y 44.
			object_size = new Vector2(142, 73);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(142, -91)),
				ZCPhysicHelper.toMeters(new Vector2(91, 44)),
				ZCPhysicHelper.toMeters(new Vector2(-78, 44)),
				ZCPhysicHelper.toMeters(new Vector2(-136, -90)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_pottery_pile_1")
		{
			// The second piece sits on top of the first. It shares the point (41, 6) and rises to
			// a peak at (4, 46).
			object_size = new Vector2(76, 46);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(72, -71)),
				ZCPhysicHelper.toMeters(new Vector2(41, 6)),
				ZCPhysicHelper.toMeters(new Vector2(-56, 10)),
				ZCPhysicHelper.toMeters(new Vector2(-82, -71)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(41, -14)),
				ZCPhysicHelper.toMeters(new Vector2(41, 6)),
				ZCPhysicHelper.toMeters(new Vector2(4, 46)),
				ZCPhysicHelper.toMeters(new Vector2(-29, 26)),
				ZCPhysicHelper.toMeters(new Vector2(-29, -14)),
			};
			vertCount = 5;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_trunk_and_rocks")
		{
			// The first piece is a low Rock base 271 units wide. The second piece, a Wood trunk,
			// lies on it with a slanted top from (73, 28) down to (-83, -13).
			object_size = new Vector2(130, 48);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(132, -69)),
				ZCPhysicHelper.toMeters(new Vector2(96, -6)),
				ZCPhysicHelper.toMeters(new Vector2(87, -2)),
				ZCPhysicHelper.toMeters(new Vector2(-91, -28)),
				ZCPhysicHelper.toMeters(new Vector2(-106, -32)),
				ZCPhysicHelper.toMeters(new Vector2(-139, -69)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(73, 28)),
				ZCPhysicHelper.toMeters(new Vector2(63, 31)),
				ZCPhysicHelper.toMeters(new Vector2(-5, 12)),
				ZCPhysicHelper.toMeters(new Vector2(-83, -13)),
				ZCPhysicHelper.toMeters(new Vector2(-115, -69)),
				ZCPhysicHelper.toMeters(new Vector2(120, -69)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_house_1")
		{
			// house_1 gets only a thin floor slab, about 18 to 20 units thick and 256 units wide.
			// No walls or roof have collision.
			object_size = new Vector2(120f, 136f);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-127, -18)),
				ZCPhysicHelper.toMeters(new Vector2(-127, -36)),
				ZCPhysicHelper.toMeters(new Vector2(129, -32)),
				ZCPhysicHelper.toMeters(new Vector2(129, -12)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_house")
		{
			// This slab tilts upward to the right: its top edge rises from y -69 at x -118 to y
			// -41 at x 132, a climb of 28 over 250 units.
			object_size = new Vector2(120f, 170f);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-118, -69)),
				ZCPhysicHelper.toMeters(new Vector2(-118, -89)),
				ZCPhysicHelper.toMeters(new Vector2(132, -61)),
				ZCPhysicHelper.toMeters(new Vector2(132, -41)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_house_2")
		{
			// Two slanted Rock slabs meet at the ridge points (0,132) and (0,87) to form the roof.
			// The third piece is a narrow upright near x 104 to 133.
			object_size = new Vector2(198, 139);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(200, -20)),
				ZCPhysicHelper.toMeters(new Vector2(0, 132)),
				ZCPhysicHelper.toMeters(new Vector2(0, 87)),
				ZCPhysicHelper.toMeters(new Vector2(195, -27)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(0, 132)),
				ZCPhysicHelper.toMeters(new Vector2(-199, -27)),
				ZCPhysicHelper.toMeters(new Vector2(-195, -34)),
				ZCPhysicHelper.toMeters(new Vector2(0, 87)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);

			TSVector2[] vSrc3 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(118, 29)),
				ZCPhysicHelper.toMeters(new Vector2(133, 88)),
				ZCPhysicHelper.toMeters(new Vector2(133, 136)),
				ZCPhysicHelper.toMeters(new Vector2(109, 146)),
				ZCPhysicHelper.toMeters(new Vector2(104, 35)),
			};
			vertCount = 5;
			createGroundShapeWithVerts(vSrc3, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Rock, position, object_size, flipped);
		}
		else if (fileName == "swamp_game_house_3")
		{
			// Six Wood pieces: a flat roof slab near y 151 to 177 and two eave pieces angled off
			// its ends. Below them are two supports, on the right and on the left, and a base bar
			// at y -41 to -26.
			object_size = new Vector2(190, 166);
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(138, 151)),
				ZCPhysicHelper.toMeters(new Vector2(114, 173)),
				ZCPhysicHelper.toMeters(new Vector2(-122, 177)),
				ZCPhysicHelper.toMeters(new Vector2(-148, 154)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc2 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-148, 154)),
				ZCPhysicHelper.toMeters(new Vector2(-168, 128)),
				ZCPhysicHelper.toMeters(new Vector2(-142, 130)),
				ZCPhysicHelper.toMeters(new Vector2(-106, 162)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc3 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(165, 124)),
				ZCPhysicHelper.toMeters(new Vector2(133, 156)),
				ZCPhysicHelper.toMeters(new Vector2(98, 157)),
				ZCPhysicHelper.toMeters(new Vector2(131, 128)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc3, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc4 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(152, -41)),
				ZCPhysicHelper.toMeters(new Vector2(139, -12)),
				ZCPhysicHelper.toMeters(new Vector2(98, 21)),
				ZCPhysicHelper.toMeters(new Vector2(90, 17)),
				ZCPhysicHelper.toMeters(new Vector2(62, -14)),
				ZCPhysicHelper.toMeters(new Vector2(51, -41)),
			};
			vertCount = 6;
			createGroundShapeWithVerts(vSrc4, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc5 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(-95, 17)),
				ZCPhysicHelper.toMeters(new Vector2(-105, 16)),
				ZCPhysicHelper.toMeters(new Vector2(-135, -12)),
				ZCPhysicHelper.toMeters(new Vector2(-149, -41)),
				ZCPhysicHelper.toMeters(new Vector2(-90, -41)),
			};
			vertCount = 5;
			createGroundShapeWithVerts(vSrc5, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);

			TSVector2[] vSrc6 = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(73, -26)),
				ZCPhysicHelper.toMeters(new Vector2(-105, -26)),
				ZCPhysicHelper.toMeters(new Vector2(-106, -41)),
				ZCPhysicHelper.toMeters(new Vector2(73, -41)),
			};
			vertCount = 4;
			createGroundShapeWithVerts(vSrc6, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Wood, position, object_size, flipped);
		}
	}

	/// <summary>
	/// Uses the same dispatch by fileName as addBoxGameElementWithType. Solid blocks go to
	/// createGroundShapeWithVerts, and the groundplat entries go to createPlatformShapeWithVerts as
	/// two-point segments. object_size stays Vector2.zero for every branch, and an unmatched name
	/// creates nothing.
	/// </summary>
	protected override void addBoxGroundBlockWithId (Levelinfo.ElementInfo levelElementinfo)
	{
		var position = levelElementinfo.position;
		var flipped = levelElementinfo.flipped;
		float offset_y = 0f;
		float offset_x = 0f;
		int vertCount = 0;
		var fileName = levelElementinfo.fileName;
		var object_size = Vector2.zero;
		var scale = 0f;
		var textureScale = 0f;
		var immutable = false;
		var angle = 0f;


		if (fileName == "swamp_ground_2x0_1") {
			
			immutable = true;
			angle = 0.8566667f;
			offset_x = 2f;
			offset_y = 1f;
			// A 220 by 210 box whose top corners are cut at 45 degrees by 10 units. The top edge
			// therefore runs from x -100 to 100 at y 108, and the sides reach up to y 98.
			TSVector2[] vSrc = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(  110, 98 )),
				ZCPhysicHelper.toMeters(new Vector2(  100, 108 )),
				ZCPhysicHelper.toMeters(new Vector2(  -100 , 108 )),
				ZCPhysicHelper.toMeters(new Vector2(  -110,   98)),
				ZCPhysicHelper.toMeters(new Vector2(-110 ,   -102) ),
				ZCPhysicHelper.toMeters(new Vector2(  110, -102 ))
			};
			vertCount = 6;
			// The trailing false is passed in every call in this method. addBoxGameElementWithType
			// leaves that parameter at its default.
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped, false);
		

		} else if (fileName == "swamp_ground_2x3_1") {
			
			angle = 0.8566667f;
			// The first piece spans x -26 to 135. Its upper-left edge steps down from (69,93) to
			// (-12,5), forming the top of a slope.
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(  135, 98 )),
				ZCPhysicHelper.toMeters(new Vector2(  125, 108 )),
				ZCPhysicHelper.toMeters(new Vector2(  92, 106) ),
				ZCPhysicHelper.toMeters(new Vector2(  69, 93)),
				ZCPhysicHelper.toMeters(new Vector2(-12, 5 )),
				ZCPhysicHelper.toMeters(new Vector2(  -26, -33)),
				ZCPhysicHelper.toMeters(new Vector2(-26 , -102)),
				ZCPhysicHelper.toMeters(new Vector2(135, -102))
			};
			vertCount = 8;
			createGroundShapeWithVerts(vSrc, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped, false);
		
			// The second piece covers the lower-left slope from x -92 to about x 12. It overlaps
			// the first piece's span, which begins at x -26, so together they leave no gap along
			// the base at y -102.
			TSVector2[] vSrc2  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2( 10, -102 )),
				ZCPhysicHelper.toMeters(new Vector2(  12,  20 )),
				ZCPhysicHelper.toMeters(new Vector2( -82, -39)),
				ZCPhysicHelper.toMeters(new Vector2( -92, -49)),
				ZCPhysicHelper.toMeters(new Vector2(-92 , -102))
			};
			vertCount = 5;
			createGroundShapeWithVerts(vSrc2, vertCount, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground, position, object_size, flipped, false);
		
	
		} else if (fileName == "swamp_groundplat_0") {
			
			// Platforms are two points at the same y of -7.5, giving a horizontal segment. For
			// groundplat_0 it runs from x 18.5 to -20.5, a length of 39.
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(18.5f, -7.5f)),
				ZCPhysicHelper.toMeters(new Vector2(-20.5f, -7.5f)),
			};
			// Uses collision type Platform rather than Ground, so whatever handles collisions can
			// tell these segments apart from solid blocks.
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);


		} else if (fileName == "swamp_groundplat_1") {

			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(53.5f, -7.5f)),
				ZCPhysicHelper.toMeters(new Vector2(-55f, -7.5f)),
			};
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);


		} else if (fileName == "swamp_groundplat_2") {

			// This entry lists the left point first. The other groundplat entries list the right
			// point first.
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2( -54.5f , -7.5f )),
				ZCPhysicHelper.toMeters(new Vector2(54f, -7.5f))
			};
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);


		} else if (fileName == "swamp_groundplat_3") {
			
			
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(52.5f , -7.5f )),
				ZCPhysicHelper.toMeters(new Vector2(-54,-7.5f ))
			};
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);


		} else if (fileName == "swamp_groundplat_4") {

			
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(  54, -7.5f )),
				ZCPhysicHelper.toMeters(new Vector2( -54 , -7.5f ))
			};
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);

		} else if (fileName == "swamp_groundplat_5") {
			
			
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(  52, -7.5f )),
				ZCPhysicHelper.toMeters(new Vector2( -54.5f , -7.5f ))
			};
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);

			
		} else if (fileName == "swamp_groundplat_6") {

			
			TSVector2[] vSrc  = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(new Vector2(  54, -7.5f ) ),
				ZCPhysicHelper.toMeters(new Vector2( -57, -7.5f ))
			};
			// groundplat_6 is the widest segment here, 111 units from x 54 to -57.
			createPlatformShapeWithVerts (vSrc, vertCount,LevelCollisionTypes.Platform,LevelMaterialTypes.Ground,position,object_size,flipped,false);
			
		}


	}

	/// <summary>
	/// With an empty override, calls here create no shapes, so any wall entries in this level's
	/// data get no collision from this class.
	/// </summary>
	public override void addBoxWallToPosition (Levelinfo.ElementInfo levelElementinfo)
	{
		// Do nothing
	}
	#endregion
}
