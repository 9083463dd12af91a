/*
 * A timed bomb with a kinematic four-vertex body that only touches the ground. The factory loads
 * the prefab, and init then sets restitution 0.5, angular damping 0.6, mass 0.5 and an initial
 * smoke delay of 90, and marks it to explode after removal. Each update it stops once lifeTime
 * passes explosionTime. Before that, the cord slides down in proportion to elapsed lifetime, and a
 * smoke timer periodically shows the cord and records the first spark position.
 */
using UnityEngine;
using PelvoNia;
using ZCVector = TrueSync.TSVector2;
using tsfloat = TrueSync.FP;

public class TimeBomb : GraphicItem
{
    protected float _dynamiteCordOffset;
    public GameObject _dynamiteCord;
    public GameObject _dynamiteSpark;

    protected float _smokeDelay;
    protected Vector2 _oldSparkPosition = Vector2.zero;

    public bool hasHitPlayer;


    public int explosionTime;
    public override FarseerPhysics.Dynamics.Body _b2BodyToWorld(GameObject sizeFromSprite, Vector2 bodyScale, tsfloat friction, int bodyType, bool bodyIsRound, bool isPickable)
    {
        FarseerPhysics.Dynamics.Body body = FarseerPhysics.Factories.BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);
        body.BodyType = FarseerPhysics.Dynamics.BodyType.Kinematic;

        // Vertex offsets are in pixels and are divided by the PTM ratio into physics units.
        ZCVector[] points = {new ZCVector((float) -24 / ZCPhysicHelper.PTM_RATIO_FP,(float) 4.5f / ZCPhysicHelper.PTM_RATIO_FP), 	/*0*/
            new ZCVector((float) -14.5f / ZCPhysicHelper.PTM_RATIO_FP,(float) 18f / ZCPhysicHelper.PTM_RATIO_FP),  	/*1*/
            new ZCVector((float) 22.5f / ZCPhysicHelper.PTM_RATIO_FP,(float) -0.5f / ZCPhysicHelper.PTM_RATIO_FP),    	/*2*/
            new ZCVector((float) 16.5f / ZCPhysicHelper.PTM_RATIO_FP,(float) -14.5f / ZCPhysicHelper.PTM_RATIO_FP)     	/*3*/ };

        ZCPhysicHelper.createShapeWithVerts(points, body, true, friction, ZCPhysicHelper.CATEGORY_ONLY_TOUCHES_GROUND, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);

        return body;
    }

    private bool initWithWorld(ZCVector spawnPoint, tsfloat initialAngleInRads, ZCVector throwSpeed, tsfloat angularVelocity)
    {
        // Uses the base item's sprite as the size source.
        initWithWorld(sprite, new Vector2(1f, 1f), spawnPoint, initialAngleInRads, throwSpeed,
                      angularVelocity, DEFAULT_GRAPHIC_ITEM_FRICTION, 1, false, false, false, 0f);
        // Set so that removing the bomb leads to an explosion.
        explodeAfterRemoving = true;
        ZCPhysicHelper.changeBodyRestitution(this.body, 0.5f);
        this.body.AngularDamping = 0.6f;
        ZCPhysicHelper.changeBodyMass(this.body, 0.5f);
        // The first smoke tick comes after 90 frame-ratio units; later ones come every 10 to 15.
        _smokeDelay = 90f;
        return true;
    }

    public static TimeBomb createWithWorld(ZCVector spawnPoint, tsfloat initialAngleInRads, ZCVector throwSpeed, tsfloat angularVelocity)
    {

        // Loads the prefab from Resources at Bullets/TimeBomb and instantiates a copy.
        TimeBomb asteroid = Resources.Load<TimeBomb>("Bullets/TimeBomb");
        TimeBomb _asteroid = (TimeBomb)GameObject.Instantiate(asteroid);
        _asteroid.initWithWorld(spawnPoint, initialAngleInRads, throwSpeed, angularVelocity);
        return _asteroid;
    }

    public void explosion()
    {
        hasStopped = true;
    }

    public override void groundHit()
    {

        base.groundHit();

    }

    public override void update(float dt)
    {
        base.update(dt);

        // Stops the bomb once lifeTime passes explosionTime, and from then on the cord and smoke
        // updates stop.
        if (lifeTime > explosionTime)
        {
            hasStopped = true;
        }
        else
        {
            // lifeTime 30 against explosionTime 60 gives 0.5, which places the cord 5.5 below
            // _dynamiteCordOffset.
            float dynamiteLifeRatio = lifeTime / (float)explosionTime;
            ZCUtility.SetPosition(_dynamiteCord, new Vector2(ZCUtility.GetPosition(_dynamiteCord).x, _dynamiteCordOffset - dynamiteLifeRatio * 11f));

            _smokeDelay -= FPSManager.sharedManager.LFPSRatio;
            if (_smokeDelay <= 0)
            {
                // Shows the cord on each smoke tick.
                _dynamiteCord.SetActive(true);

                _smokeDelay = (int)Mathf.Round(Random.Range(0, 1f) * 5 + 10);
                Vector2 tempPos = ZCUtility.ConvertToWorldSpace(_dynamiteSpark.transform, new Vector2(0, 0));
                // A zero vector means not yet set, so only the first spark position is kept.
                if (_oldSparkPosition.x == 0 && _oldSparkPosition.y == 0)
                    _oldSparkPosition = tempPos;
            }
        }
    }
}
