/*
 * Builds a level's static physics scenery in a Farseer world and keeps the rectangular action
 * areas that a player can enter or leave. createWithWorld stores the world and the level info. It
 * then calls configureLevelWithWorld, which creates the action-area and ground bodies and the
 * border fixtures, and after that createWorld, which adds a wide ground slab. The ground and
 * platform helpers add polygon or chain fixtures to groundBody, moving caller vertices by a pixel
 * position converted to meters. Bush areas are grouped by id in addBushActionArea and turned into
 * rectangles and box fixtures by CreateHaystackActionArea, and levelAreasUpdete compares a
 * player's box with those rectangles to fire enter and leave events.
 */
using UnityEngine;
using System.Collections.Generic;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using TrueSync;


public class CatchLevel : MonoBehaviour {

    /// <summary>
    /// Static body created in configureLevelWithWorld; CreateHaystackActionArea hangs its per-bush
    /// box fixtures on it, so that method needs configureLevelWithWorld to have run first.
    /// </summary>
    protected Body actionAreaBody;	// each level has an action area body

    // level layers
    [SerializeField]
    protected GameObject _levelBackgroundBatchNode;
    [SerializeField]
    protected GameObject levelItemsBatchNode;

    // level Common data
    public Body groundBody { get; set; }				// each level has a ground body

    /// <summary>
    /// Set by createWithWorld; its leftBottomBorder and rightTopBorder corners, in pixels, define
    /// the border fixtures and the ground slab extent.
    /// </summary>
    protected Levelinfo levelinfo;
    protected World gameWorld;

    /// <summary>
    /// Each item is added to the physics world against groundBody by CreateBoxSceneryItem.
    /// </summary>
    public List<SceneryItem> SceneryItemLiat = new List<SceneryItem>();

    /// <summary>
    /// One entry per bush group id, created on first sight of that id by addBushActionArea and
    /// searched by id in the haystack methods.
    /// </summary>
    public List<ActionAreaBush> levelActionAreas = new List<ActionAreaBush>();
    /// <summary>
    /// Filled by the wall-bush and homeland-door builders; every entry gets areaId -1.
    /// </summary>
    public List<ActionAreaWallBush> wallBushAreas = new List<ActionAreaWallBush>();
    /// <summary>
    /// Horizontal reach of a wall-bush rectangle on the side the wall faces, in the same units as
    /// the points passed to the builders; Left is used for right-facing walls and Right for
    /// left-facing ones.
    /// </summary>
    public float wallBushAreaWidthLeft = 200.0f;
    public float wallBushAreaWidthRight = 200.0f;

    /// <summary>
    /// Overridable hook reached through addLevelBoxParts; empty here, like the ground-block and
    /// wall hooks below.
    /// </summary>
    protected virtual void addBoxGameElementWithType(Levelinfo.ElementInfo levelElementinfo)
    {

    }

    protected virtual void addBoxGroundBlockWithId(Levelinfo.ElementInfo levelElementinfo)
    {
    }

    public virtual void addBoxWallToPosition(Levelinfo.ElementInfo levelElementinfo)
    {
    }

    /// <summary>
    /// Order matters: configureLevelWithWorld creates groundBody, and createWorld adds its slab
    /// fixture to that body, so reversing the calls would use a null body.
    /// </summary>
    public void createWithWorld(World gworld, GameObject gameBatchnode, Levelinfo info) {
        gameWorld = gworld;
        levelinfo = info;

        configureLevelWithWorld();
        createWorld();
    }

    /// <summary>
    /// Dispatches on elementType to the virtual hooks; Haystack elements and any other type add
    /// nothing here.
    /// </summary>
    public void addLevelBoxParts(Levelinfo.ElementInfo levelElementinfo)
    {
        if (levelElementinfo.elementType == Levelinfo.ElementType.Element)
        {
            addBoxGameElementWithType(levelElementinfo);
        }
        else if (levelElementinfo.elementType == Levelinfo.ElementType.GroundBlock)
        {
            addBoxGroundBlockWithId(levelElementinfo);
        }
        else if (levelElementinfo.elementType == Levelinfo.ElementType.Haystack)
        {
        }
    }

    /// <summary>
    /// Makes the action-area and ground bodies static at the origin, then hangs four fixtures on
    /// groundBody around the level box: a bottom edge, a right edge, a tall block above the top
    /// border and a left edge, all in the scenery collision category.
    /// </summary>
    public void configureLevelWithWorld() {


        float topBorder = levelinfo.rightTopBorder.y;
        float bottomBorder = levelinfo.leftBottomBorder.y;
        float leftBorder = levelinfo.leftBottomBorder.x;
        float rightBorder = levelinfo.rightTopBorder.x;

        // create bodies
        actionAreaBody = FarseerPhysics.Factories.BodyFactory.CreateBody(gameWorld, TSVector2.Zero, this);
        actionAreaBody.BodyType = BodyType.Static;
        actionAreaBody.UserData = new AreaBodyData();

        groundBody = FarseerPhysics.Factories.BodyFactory.CreateBody(gameWorld, TSVector2.Zero, this);
        groundBody.BodyType = BodyType.Static;
        groundBody.UserData = new LevelBodyData();

        TSVector2 sourcePoint, destPoint;

        // Border corners are converted from pixels to meters once here; every shape below is built
        // from these four meter-space points.
        sourcePoint = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(leftBorder, bottomBorder));
        destPoint = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(rightBorder, bottomBorder));
        TSVector2 sourcePointTop = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(leftBorder, topBorder));
        TSVector2 destPointTop = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(rightBorder, topBorder));

        // Bottom edge, from the left-bottom corner to the right-bottom corner.
        EdgeShape edgeShape = new EdgeShape(sourcePoint, destPoint);
        edgeShape.Density = 0; //for Static Bodies, having mass probably doesn't make sense, you can use IsStatic = true once you've created the fixture;
        Fixture leftDeadZone = groundBody.CreateFixture(edgeShape);
        leftDeadZone.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
        leftDeadZone.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
        leftDeadZone.UserData = new LevelFixtureData(LevelCollisionTypes.BoxBorder, LevelMaterialTypes.Ground);


        // Right edge, running up from the bottom-right corner to the top-right corner.
        EdgeShape edgeShape2 = new EdgeShape(destPoint, destPointTop);
        edgeShape2.Density = 0;
        Fixture rightDeadZone = groundBody.CreateFixture(edgeShape2);
        rightDeadZone.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
        rightDeadZone.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
        rightDeadZone.UserData = new LevelFixtureData(LevelCollisionTypes.BoxBorder, LevelMaterialTypes.Ground);


        // A block resting on the top border and reaching 1000 meters higher, so bodies cannot pass
        // over the top; its fixture is tagged BoxBorderTop so contact code can tell it from the
        // side edges.
        PolygonShape polygonShape = new PolygonShape(new Vertices(new List<TSVector2>(){
            destPointTop, 
            destPointTop + new TSVector2(0, 1000), 
            sourcePointTop + new TSVector2(0, 1000), 
            sourcePointTop }),
                                                     0);

        Fixture ground = groundBody.CreateFixture(polygonShape);
        ground.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
        ground.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
        ground.UserData = new LevelFixtureData(LevelCollisionTypes.BoxBorderTop, LevelMaterialTypes.Ground);


        // Left edge, running down from the top-left corner to the bottom-left corner, which closes
        // the box.
        EdgeShape edgeShape4 = new EdgeShape(sourcePointTop, sourcePoint);
        edgeShape4.Density = 0;
        Fixture topDeadZone = groundBody.CreateFixture(edgeShape4);
        topDeadZone.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
        topDeadZone.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
        topDeadZone.UserData = new LevelFixtureData(LevelCollisionTypes.BoxBorder, LevelMaterialTypes.Ground);
    }

    /// <summary>
    /// Adds one solid slab 300 pixels deep just below y = 0, reaching 500 pixels past each side
    /// border. With borders at x = 0 and x = 2000, the slab spans x from -500 to 2500 and y from
    /// -300 to 0, each value divided by PTM_RATIO_FP to get meters.
    /// </summary>
    public void createWorld() {

        float footOffset = 0;

        TSVector2[] verts = new TSVector2[] {  
            new TSVector2((levelinfo.rightTopBorder.x+500) / ZCPhysicHelper.PTM_RATIO_FP, (footOffset / ZCPhysicHelper.PTM_RATIO_FP)), 
            new TSVector2((levelinfo.leftBottomBorder.x - 500) / ZCPhysicHelper.PTM_RATIO_FP , (footOffset / ZCPhysicHelper.PTM_RATIO_FP)),
            new TSVector2((levelinfo.leftBottomBorder.x - 500) / ZCPhysicHelper.PTM_RATIO_FP, (footOffset-300) / ZCPhysicHelper.PTM_RATIO_FP),
            new TSVector2((levelinfo.rightTopBorder.x+500) / ZCPhysicHelper.PTM_RATIO_FP , (footOffset-300) / ZCPhysicHelper.PTM_RATIO_FP)};
        int count = 4;

        createGroundShapeWithVerts(verts, count, LevelCollisionTypes.Ground, LevelMaterialTypes.Ground);

        if (levelinfo.levelHasCliffs)
        {

        }
    }



    public virtual void updateLayerPositionsWithRatio(Vector2 ratio, Vector2 cameraPosition)
    {
    }

    public void worldStepFinished() {

    }



    public void updateCameraPositionY(float positionY, float cameraScale)
    {
    }

    /// <summary>
    /// Convenience overloads forward to the full builder with a zero position and offset, no flip,
    /// not a ground block, and zero rotation.
    /// </summary>
    public Fixture createGroundShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial)
    {
        return createGroundShapeWithVerts(verts, vertCount, groundCollision, groundMaterial, Vector2.zero, Vector2.zero, false, false, FP.Zero);
    }

    public Fixture createGroundShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial
                                              , Vector2 position, Vector2 elementOffset, bool flipped)
    {
        return createGroundShapeWithVerts(verts, vertCount, groundCollision, groundMaterial, position, elementOffset, flipped, false, FP.Zero);
    }

    public Fixture createGroundShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial,
                                              Vector2 position, Vector2 elementOffset, bool flipped, bool isGroundBlock)
    {
        return createGroundShapeWithVerts(verts, vertCount, groundCollision, groundMaterial, position, elementOffset, flipped, isGroundBlock, FP.Zero);
    }

    /// <summary>
    /// Rotates self around point by angle. The zero-point branch is the same formula with the point
    /// terms left out. Example: self (2,1) around (1,1) by π/2 gives px1 = 1, py = 0, so the result
    /// is (1,2); self (1,0) around the origin by π/2 gives (0,1).
    /// </summary>
    public TSVector2 rotate(TSVector2 self, TSVector2 point, float angle)
    {
        FP sin = TSMath.Sin(angle);
        FP cos = TSMath.Cos(angle);
        if (point == TSVector2.Zero)
        {
            FP px = self.X * cos - self.Y * sin;
            self.Y = self.Y * cos + self.X * sin;
            self.X = px;
            return self;
        }
        FP px1 = self.X - point.X;
        FP py = self.Y - point.Y;
        self.X = px1 * cos - py * sin + point.X;
        self.Y = py * cos + px1 * sin + point.Y;
        return self;
    }

    /// <summary>
    /// Verts are expected in meters relative to the element, and position in pixels. Each vertex is
    /// moved by position / PTM_RATIO_FP and the result becomes a polygon fixture on groundBody with
    /// friction 0.95 and scenery filtering.
    /// </summary>
    public Fixture createGroundShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial
                                              , Vector2 position, Vector2 elementOffset, bool flipped, bool isGroundBlock, FP rotation)
    {
        TSVector2[] vertsRotated = new TSVector2[verts.Length];


        // Mirroring X reverses the winding of the outline, so the loop also walks the source
        // backwards. Input A, B, C becomes C', B', A', which keeps the polygon's winding after the
        // flip.
        if (flipped)
        {
            int ix = verts.Length - 1;
            int vx = 0;
            while (0 <= ix)
            {
                // This writes into the caller's array, so the passed verts stay mirrored after the
                // call returns.
                verts[ix].X *= -1;

                vertsRotated[vx] = new TSVector2(((verts[ix].X) + (FP)position.x / ZCPhysicHelper.PTM_RATIO_FP), (verts[ix].Y + (FP)(position.y) / ZCPhysicHelper.PTM_RATIO_FP));
                ix--;
                vx++;
            }
        }
        else
        {
            for (int i = 0; i < verts.Length; i++)
            {
                vertsRotated[i] = new TSVector2((verts[i].X + (FP)position.x / ZCPhysicHelper.PTM_RATIO_FP), (verts[i].Y + (FP)(position.y) / ZCPhysicHelper.PTM_RATIO_FP));
            }
        }



        Vertices vertices = new Vertices(vertsRotated);

        PolygonShape shape = new PolygonShape(vertices, 0);
        Fixture fixture = groundBody.CreateFixture(shape);
        fixture.Friction = 0.95f;
        fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
        fixture.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
        // The fixture's user data keeps the collision and material types plus the element position
        // in meters for contact handlers.
        fixture.UserData = new LevelFixtureData(groundCollision, groundMaterial, new TSVector2(position.x / ZCPhysicHelper.PTM_RATIO_FP, position.y / ZCPhysicHelper.PTM_RATIO_FP));

        return fixture;

    }


    /// <summary>
    /// Same overload chain as the ground builders, but these produce a ChainShape, an open run of
    /// edge segments with no interior, instead of a solid polygon.
    /// </summary>
    public Fixture createPlatformShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial)
    {
        return createPlatformShapeWithVerts(verts, vertCount, groundCollision, groundMaterial, Vector2.zero, Vector2.zero, false, false, FP.Zero);
    }

    public Fixture createPlatformShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial
                                                , Vector2 position, Vector2 elementOffset, bool flipped)
    {
        return createPlatformShapeWithVerts(verts, vertCount, groundCollision, groundMaterial, position, elementOffset, flipped, false, FP.Zero);
    }

    public Fixture createPlatformShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial, Vector2 position, Vector2 elementOffset, bool flipped, bool isGroundBlock)
    {
        return createPlatformShapeWithVerts(verts, vertCount, groundCollision, groundMaterial, position, elementOffset, flipped, isGroundBlock, FP.Zero);
    }

    /// <summary>
    /// Mirrors and translates vertices exactly like the ground builder, including the in-place X
    /// flip of the caller's array and the reversed order when flipped.
    /// </summary>
    public Fixture createPlatformShapeWithVerts(TSVector2[] verts, int vertCount, LevelCollisionTypes groundCollision, LevelMaterialTypes groundMaterial
                                                , Vector2 position, Vector2 elementOffset, bool flipped, bool isGroundBlock, FP rotation)
    {
        TSVector2[] vertsRotated = new TSVector2[verts.Length];


        if (flipped)
        {
            int ix = verts.Length - 1;
            int vx = 0;
            while (0 <= ix)
            {
                verts[ix].X *= -1;

                vertsRotated[vx] = new TSVector2(((verts[ix].X) + (FP)position.x / ZCPhysicHelper.PTM_RATIO_FP), (verts[ix].Y + (FP)(position.y) / ZCPhysicHelper.PTM_RATIO_FP));
                ix--;
                vx++;
            }
        }
        else
        {
            for (int i = 0; i < verts.Length; i++)
            {
                vertsRotated[i] = new TSVector2((verts[i].X + (FP)position.x / ZCPhysicHelper.PTM_RATIO_FP), (verts[i].Y + (FP)(position.y) / ZCPhysicHelper.PTM_RATIO_FP));
            }
        }



        Vertices vertices = new Vertices(vertsRotated);

        // Chain segments join consecutive vertices only; the last vertex is not joined back to the
        // first.
        ChainShape shape = new ChainShape(vertices);
        Fixture fixture = groundBody.CreateFixture(shape);
        fixture.Friction = 0.95f;
        fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
        fixture.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
        fixture.UserData = new LevelFixtureData(groundCollision, groundMaterial, new TSVector2(position.x / ZCPhysicHelper.PTM_RATIO_FP, position.y / ZCPhysicHelper.PTM_RATIO_FP));

        return fixture;

    }

    /// <summary>
    /// Looks up the bush group by id; an unknown id does nothing. Otherwise each bush linked to
    /// that group is switched to its translucent look.
    /// </summary>
    public void HaystackHalfTransparent(int gid)
    {
        ActionAreaBush actionArea = levelActionAreas.Find(user => user.areaId == gid);
        if (actionArea == null)
        {
            return;
        }
        foreach (LevelItemBush bush in actionArea.linkedBushList)
        {
            bush.SetTranslucent();
        }
    }

    /// <summary>
    /// The counterpart of HaystackHalfTransparent: it puts every bush in the group back to its
    /// masked look, and an unknown id is likewise ignored.
    /// </summary>
    public void HaystackOpaque(int gid)
    {
        ActionAreaBush actionArea = levelActionAreas.Find(user => user.areaId == gid);
        if (actionArea == null)
        {
            return;
        }
        foreach (LevelItemBush bush in actionArea.linkedBushList)
        {
            bush.SetMask();
        }
    }

    /// <summary>
    /// Needs gameWorld and groundBody, so it must run after createWithWorld.
    /// </summary>
    public void CreateBoxSceneryItem()
    {
        for (int i = 0; i < SceneryItemLiat.Count; i++)
        {
            SceneryItemLiat[i].createSceneryItemToWorld2(gameWorld, groundBody);
        }
    }

    /// <summary>
    /// Bounds are inclusive, so rectangles that only touch count as intersecting. Example:
    /// self.xMax = 10 and rect.xMin = 10 is not "less than", so the test reports an overlap.
    /// </summary>
    bool intersectsRect(Rect self, Rect rect)
    {
        return !(self.xMax < rect.xMin ||
                rect.xMax < self.xMin ||
                 self.yMax < rect.yMin ||
                 rect.yMax < self.yMin);
    }

    /// <summary>
    /// Builds the player's box in pixels and checks it against every bush area in list order. The
    /// method returns after the first enter or leave, so each call makes at most one transition. A
    /// player already inside one area is still tested for entering the others.
    /// </summary>
    public void levelAreasUpdete(Player actor)
    {
        Rect actorBoundingBox = actor.physicComponent.actorBoundingBox;
        // Body position is in meters, so it is scaled back to pixels with PTM_RATIO before the
        // bounding-box offset is added.
        float x = actor.Body.Position.X.AsFloat() * ZCPhysicHelper.PTM_RATIO + actorBoundingBox.x;
        float y = actor.Body.Position.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO + actorBoundingBox.y;
        Rect actorRect = new Rect(x,
                                        y,
                                        actorBoundingBox.width,
                                        actorBoundingBox.height);

        for (int areaIdx = 0; areaIdx < levelActionAreas.Count; ++areaIdx)
        {
            ActionAreaBush actionArea = levelActionAreas[areaIdx];
            if (actionArea == null)
            {
                continue;
            }

            Rect actionRect = actionArea.actionRectangle;

            // actor is already inside
            if (actor.HaystackGid != -1 && actor.HaystackGid == actionArea.areaId)
            {
                // check intersect end
                if (!intersectsRect(actorRect, actionRect))
                {
                    // A HaystackGid of -1 means the player is in no area; leaving is reported only
                    // for the area the player is recorded in, and the return ends the scan for
                    // this call.
                    actor.LeaveHaystack(actionArea.areaId);
                    return;
                }
            }

            // actor is not yet inside
            else
            {
                // check intersect begin
                if (intersectsRect(actorRect, actionRect))
                {
                    // The first area in list order that overlaps wins; returning here keeps a
                    // second area from also firing on the same call.
                    actor.EnterHaystack(actionArea.areaId);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Run only after every addBushActionArea call, since it reads each group's final min and max.
    /// Each group gets a trigger rectangle 80 high that starts at minpos.y and pads the x span by
    /// 40 on each side. With minpos (100,50) and Maxpos (300,60) the result is Rect(60, 50, 280,
    /// 80). Each call adds a new set of fixtures.
    /// </summary>
    public void CreateHaystackActionArea()
    {
        foreach (ActionAreaBush actionArea in levelActionAreas)
        {
            ActionAreaBush haystackArea = actionArea;
            if (haystackArea == null)
            {
                continue;
            }

            // actor immediately enters haystack area when overlapping with haystack items
            haystackArea.actionRectangle = new Rect(haystackArea.minpos.x - 40, haystackArea.minpos.y, haystackArea.Maxpos.x - haystackArea.minpos.x + 80, 80);

            // For each bush, an 80-pixel square box is added to actionAreaBody, centred 40 pixels
            // above the bush's front part and converted to meters.
            for (int hayIdx = 0; hayIdx < haystackArea.linkedBushList.Count; ++hayIdx)
            {
                LevelItemBush otherbush = haystackArea.linkedBushList[hayIdx];
                Vector2 areaSize = new Vector2(80, 80);
                Vector2 position = ZCUtility.GetPosition(otherbush.frontBush) + new Vector2(0, 40);

                PolygonShape polygonShape = new PolygonShape();
                // Both half-extents come from areaSize.x, so the box is always square even if
                // areaSize.y were changed.
                polygonShape.SetAsBox((FP)areaSize.x / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, (FP)(areaSize.x) / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, new TSVector2(position.x / ZCPhysicHelper.PTM_RATIO_FP, (position.y) / ZCPhysicHelper.PTM_RATIO_FP), 0);
                polygonShape.Density = 0; //Hack: make it static shape

                Fixture areaFixture = actionAreaBody.CreateFixture(polygonShape);
                areaFixture.Friction = 0;

                areaFixture.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
                areaFixture.CollidesWith = ZCPhysicHelper.MASK_SCENERY;

                // The bush object and the "ActionArea" tag let contact handling tell this fixture
                // apart and find its bush.
                areaFixture.UserData = otherbush;
                areaFixture.UserTag = "ActionArea";
            }
        }
    }

    public void addCustomActionAreaWithId(int areaId, Rect areaRect, bool affectsEnemies, bool continuousTesting, bool removeOnTouch)
    {
        // Fills a custom-type area from the given rectangle and flags, using the caller's area id.
        LevelActionArea actionArea = new LevelActionArea();
        actionArea.actionRectangle = areaRect;
        actionArea.affectsEnemies = affectsEnemies;
        actionArea.continuousTesting = continuousTesting;
        actionArea.removeOnTouch = removeOnTouch;
        actionArea.areaType = LevelActionArea.Type.ACTION_AREA_TYPE_CUSTOM;
        actionArea.areaId = areaId;

    }

    /// <summary>
    /// Groups bushes that share an id into one area. The first bush sets both corners to its
    /// position, and later ones widen the bounding box. Positions (100,50) then (300,60) give
    /// minpos (100,50) and Maxpos (300,60).
    /// </summary>
    public void addBushActionArea(int gid, Vector2 position, Vector2 areaSize, LevelItemBush bush, float bushMoveRatio)
    {
        ActionAreaBush actionArea = levelActionAreas.Find(user => user.areaId == gid);
        if (actionArea == null)
        {
            actionArea = new ActionAreaBush();
            actionArea.affectsEnemies = true;
            actionArea.continuousTesting = true;
            actionArea.removeOnTouch = false;
            actionArea.bushMoveRatio = bushMoveRatio;
            actionArea.areaType = LevelActionArea.Type.ACTION_AREA_TYPE_BUSH;
            actionArea.areaId = gid;
            levelActionAreas.Add(actionArea);

            actionArea.minpos = position;
            actionArea.Maxpos = position;
        }
        else
        {
            actionArea.minpos.x = Mathf.Min(actionArea.minpos.x, position.x);
            actionArea.minpos.y = Mathf.Min(actionArea.minpos.y, position.y);
            actionArea.Maxpos.x = Mathf.Max(actionArea.Maxpos.x, position.x);
            actionArea.Maxpos.y = Mathf.Max(actionArea.Maxpos.y, position.y);
        }

        // Each call appends the bush, so the same bush added twice is listed twice and is toggled
        // twice by the haystack methods.
        actionArea.linkedBushList.Add(bush);
    }

    /// <summary>
    /// Places a width by height box centred on position, converted to meters, on groundBody under
    /// the level-object collision category instead of scenery.
    /// </summary>
    public void addDoorActionArea(Vector2 position, float width, float height, LevelItemBush door)
    {
        TSVector2[] verts = new TSVector2[] {
            new TSVector2(width / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, -height/ZCPhysicHelper.PTM_RATIO_FP*0.5f), 
            new TSVector2((width) / ZCPhysicHelper.PTM_RATIO_FP*0.5f, height/ ZCPhysicHelper.PTM_RATIO_FP*0.5f),
            new TSVector2(-width / ZCPhysicHelper.PTM_RATIO_FP*0.5f, height / ZCPhysicHelper.PTM_RATIO_FP*0.5f),
            new TSVector2(-width / ZCPhysicHelper.PTM_RATIO_FP*0.5f, -height / ZCPhysicHelper.PTM_RATIO_FP*0.5f)


        };

        for (int i = 0; i < 4; i++)
        {
            // The centred corners are moved by the position, converted from pixels to meters.
            verts[i] = new TSVector2(verts[i].X + position.x / ZCPhysicHelper.PTM_RATIO_FP, verts[i].Y + position.y / ZCPhysicHelper.PTM_RATIO_FP);
        }

        PolygonShape shape = new PolygonShape(new Vertices(verts), 0);
        Fixture fixture = groundBody.CreateFixture(shape);
        fixture.Friction = 0.95f;
        fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_LEVEL_OBJECT;
        fixture.CollidesWith = ZCPhysicHelper.MASK_LEVEL_OBJECT;
    }

    /// <summary>
    /// Works like a right-facing wall bush that uses the left width. With the default 200, w2 is
    /// 300 and the rectangle spans x from point.x - 100 to point.x + 200, and y from point.y - 10
    /// up 100.
    /// </summary>
    public void addHomelandDoorActionAreaToPosition(Vector2 point)
    {
        ActionAreaWallBush actionArea = new ActionAreaWallBush();
        float w = wallBushAreaWidthLeft;
        float w2 = w + 100;
        float h2 = 100;
        actionArea.actionRectangle = new Rect(w + point.x - w2, point.y - 10, w2, h2);
        actionArea.affectsEnemies = true;
        actionArea.continuousTesting = true;
        actionArea.removeOnTouch = false;
        actionArea.wallFacingRight = true;
        actionArea.areaType = LevelActionArea.Type.ACTION_AREA_TYPE_WALL_BUSH;
        actionArea.areaId = -1;

        wallBushAreas.Add(actionArea);

    }

    /// <summary>
    /// Picks the width for the facing side, then places a rectangle 100 high starting 10 below the
    /// point. It reaches 100 behind the wall and w in front of it.
    /// </summary>
    public void addWallBushActionAreaToPosition(Vector2 point, bool facingRight)
    {
        ActionAreaWallBush actionArea = new ActionAreaWallBush();

        float w = 0;
        w = wallBushAreaWidthLeft;
        if (!facingRight) w = wallBushAreaWidthRight;

        float w2 = 0;

        w2 = w + 100;

        // After the sign flip, the left-facing x becomes point.x - w. With the defaults, a
        // right-facing area spans point.x - 100 to point.x + 200 and a left-facing one spans
        // point.x - 200 to point.x + 100, mirror images around the point.
        if (!facingRight) w *= -1;
        float h2 = 100;

        if (facingRight)
        {
            actionArea.actionRectangle = new Rect(w + point.x - w2, point.y - 10, w2, h2);
        }
        else
        {
            actionArea.actionRectangle = new Rect(w + point.x, point.y - 10, w2, h2);
        }

        actionArea.affectsEnemies = true;
        actionArea.continuousTesting = true;
        actionArea.removeOnTouch = false;
        actionArea.wallFacingRight = facingRight;
        actionArea.areaType = LevelActionArea.Type.ACTION_AREA_TYPE_WALL_BUSH;
        actionArea.areaId = -1;

        wallBushAreas.Add(actionArea);

    }

    public void addCliffActionAreaToPosition(Vector2 point, bool cliffFacingRight)
    {
        ActionAreaCliff actionArea = new ActionAreaCliff();

        float w = 40;
        float h = 40;
        float xOffset = 70;
        // A 40 by 40 box whose bottom is at point.y, centred 70 to the right of the point when the
        // cliff faces right and 70 to the left otherwise.
        if (cliffFacingRight)
        {
            actionArea.actionRectangle = new Rect(point.x - w * 0.5f + xOffset, point.y, w, h);
        }
        else
        {
            actionArea.actionRectangle = new Rect(point.x - w * 0.5f - xOffset, point.y, w, h);
        }

        actionArea.affectsEnemies = true;
        actionArea.continuousTesting = true;
        actionArea.removeOnTouch = false;
        actionArea.cliffFacingRight = cliffFacingRight;
        actionArea.areaType = LevelActionArea.Type.ACTION_AREA_TYPE_CLIFF;
        actionArea.areaId = -1;
    }

    public void addLevelEscapeActionAreaToPosition(Vector2 point, bool escapeFacingRight)
    {
        LevelActionArea actionArea = new LevelActionArea();

        float w = 2000;
        float h = 3000;
        float xOffset = 0;
        // A 2000 by 3000 rectangle from y = -1000 to y = 2000. When facing right it ends at
        // point.x; otherwise it starts there, since xOffset is 0.
        if (escapeFacingRight)
        {

            actionArea.actionRectangle = new Rect(point.x - w + xOffset, -1000, w, h);


        }
        else
        {

            actionArea.actionRectangle = new Rect(point.x - xOffset, -1000, w, h);
        }

        actionArea.affectsEnemies = true;
        actionArea.continuousTesting = true;
        actionArea.removeOnTouch = false;
        actionArea.areaType = LevelActionArea.Type.ACTION_AREA_TYPE_LEVEL_ESCAPE_AREA;
        actionArea.areaId = -1;

    }

};
