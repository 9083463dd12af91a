/*
 * A thrown weapon with a dynamic four-vertex body that only touches the ground. Its behaviour each
 * update depends on weaponType. Dynamite slides its cord down as its lifetime grows and stops once
 * lifeTime passes explosionTime. Meanwhile a smoke timer hides the cord and re-arms, and the first
 * spark position is recorded. For mines, explosionTime is a countdown that triggers explosion when
 * it goes below zero. Dynamite and mines skip the base ground-hit handling. The factory here
 * returns null.
 */
using UnityEngine;
using PelvoNia;
using ZCVector = TrueSync.TSVector2;
using tsfloat = TrueSync.FP;

public class ThrownWeapon : GraphicItem
{
    protected float _dynamiteCordOffset;
    protected GameObject _dynamiteCord;
    protected GameObject _dynamiteSpark;

    protected float _smokeDelay;
    protected Vector2 _oldSparkPosition = Vector2.zero;

    public bool hasHitPlayer;

    public ThrownWeaponTypes weaponType;

    /// <summary>
    /// Dynamite compares lifeTime against this. Mines count it down toward zero.
    /// </summary>
    public int explosionTime;

	public override FarseerPhysics.Dynamics.Body _b2BodyToWorld (GameObject sizeFromSprite, Vector2 bodyScale, tsfloat friction, int bodyType, bool bodyIsRound, bool isPickable)
	{
		FarseerPhysics.Dynamics.Body body = FarseerPhysics.Factories.BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);
		body.BodyType = FarseerPhysics.Dynamics.BodyType.Dynamic;
		
		// Vertex offsets are in pixels and are divided by the PTM ratio into physics units.
		ZCVector[] points = {new ZCVector((float) -24 / ZCPhysicHelper.PTM_RATIO_FP,(float) 4.5f / ZCPhysicHelper.PTM_RATIO_FP), 	/*0*/
            new ZCVector((float) -14.5f / ZCPhysicHelper.PTM_RATIO_FP,(float) 18f / ZCPhysicHelper.PTM_RATIO_FP),  	/*1*/
            new ZCVector((float) 22.5f / ZCPhysicHelper.PTM_RATIO_FP,(float) -0.5f / ZCPhysicHelper.PTM_RATIO_FP),    	/*2*/
            new ZCVector((float) 16.5f / ZCPhysicHelper.PTM_RATIO_FP,(float) -14.5f / ZCPhysicHelper.PTM_RATIO_FP)     	/*3*/ };
		
        // Uses the ground-only category and mask, so the weapon rests on terrain without hitting
        // actors.
        ZCPhysicHelper.createShapeWithVerts(points, body, true, friction, ZCPhysicHelper.CATEGORY_ONLY_TOUCHES_GROUND, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
		
		return body;
	}
	
    /// <summary>
    /// Runs the base init with the default friction and body type 1, then records the weapon type.
    /// </summary>
    private bool initWithWorld(ThrownWeaponTypes weaponType, GameObject tempSprite, ZCVector spawnPoint, tsfloat initialAngleInRads, ZCVector throwSpeed, tsfloat angularVelocity)
	{
		initWithWorld(tempSprite, new Vector2(1f,1f), spawnPoint, initialAngleInRads, throwSpeed, 
		              angularVelocity, DEFAULT_GRAPHIC_ITEM_FRICTION, 1, false, false, false, 0f);
        this.weaponType = weaponType;
		return true;
	}
	
    public static ThrownWeapon createWithWorld(ThrownWeaponTypes weaponType,string graphicname, ZCVector spawnPoint, tsfloat initialAngleInRads, ZCVector throwSpeed, tsfloat angularVelocity)
	{
        return null;
	}
	
    /// <summary>
    /// Only sets hasStopped; nothing else in this class acts on the explosion.
    /// </summary>
    public void explosion()
	{
        hasStopped = true;
    }

	public override void groundHit()
	{
        // For dynamite and mines, the base ground-hit reaction is skipped.
        if (weaponType != ThrownWeaponTypes.kThrownWeaponTypeDynamite&&weaponType!= ThrownWeaponTypes.kThrownWeaponTypeMines)
        {
            base.groundHit();
        }
	}

	public override void update (float dt)
	{
		base.update(dt);
		
		if (weaponType == ThrownWeaponTypes.kThrownWeaponTypeDynamite)
 		{
            // The ratio is the share of the fuse used up. lifeTime 60 against explosionTime 120
            // gives 0.5, which places the cord 5.5 below its offset.
            float dynamiteLifeRatio = lifeTime/(float)explosionTime;
            ZCUtility.SetPosition(_dynamiteCord, new Vector2(ZCUtility.GetPosition(_dynamiteCord).x, _dynamiteCordOffset - dynamiteLifeRatio * 11f));

            if (lifeTime > explosionTime)
            {
                hasStopped = true;
            }
            else
            {
                _smokeDelay -= FPSManager.sharedManager.LFPSRatio;
                if (_smokeDelay <= 0)
                {
                    _dynamiteCord.SetActive(false);

                    // Re-arms to a random whole value from 10 to 15.
                    _smokeDelay = (int)Mathf.Round(Random.Range(0, 1f) * 5 + 10);
                    Vector2 tempPos = ZCUtility.ConvertToWorldSpace(_dynamiteSpark.transform, Vector2.zero);
                    // A zero vector means not yet set, so only the first spark position is kept.
                    if (_oldSparkPosition.x == 0 && _oldSparkPosition.y == 0)
                        _oldSparkPosition = tempPos;
                }
            }
		}
        else if (weaponType == ThrownWeaponTypes.kThrownWeaponTypeMines)
        {
            explosionTime-=FPSManager.sharedManager.LFPSRatioTS;
            if(explosionTime< 0)
                explosion();
        }
	}
}
