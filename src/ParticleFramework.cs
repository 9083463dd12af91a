/*
 * Simulates small sprite particles that move by their own per-tick velocity, bounce off physics
 * fixtures found by ray casts, and fade before going back to the object pool. InitWithWorld resets
 * state, picks a sprite, sets scale, rotation, velocity and position, and registers the particle
 * with the Scheduler. update moves the particle, tests the path against the PhysicWorld with the
 * two callback classes, reflects velocity on hits, and applies gravity and damping. Once the fade
 * delay runs out or the particle is nearly still, it calls FadeParticle. ParticleStopped and
 * RemoveSelf unschedule the particle and return it to ObjectSpawner, unless removeManually defers
 * this until shouldRemoveParticle is set.
 */
using UnityEngine;
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using TrueSync;

/// <summary>
/// Ray-cast callback that records the hit point and normal of an accepted fixture. Returning
/// fraction clips the ray, so each later report can only be nearer, and the fields end up
/// describing the nearest accepted hit.
/// </summary>
public class RayCastCallbackForParticles {
	public Fixture currentFixture;
	public bool touchedActor;
	public bool ignoreActor;

	public Vector2 point;
	public Vector2 normal;

	public RayCastCallbackForParticles(){
		currentFixture = null;
		touchedActor = false;
		ignoreActor = false;
		
		point = Vector2.zero;
		normal = Vector2.zero;
	}
	
	/// <summary>
	/// Only bodies whose UserData is ActorBodyPart or LevelBodyData count. Anything else returns 1,
	/// which lets the ray continue unclipped.
	/// </summary>
	public FP ReportFixture(Fixture fixture, TSVector2 point, TSVector2 normal, FP fraction)
	{
		Body body = fixture.Body;

		if (body.UserData != null)
		{
			IBodyUserData userData = body.UserData as IBodyUserData;
			// With ignoreActor set, actor parts fall through to the LevelBodyData test and are
			// skipped.
			if (!ignoreActor && userData is ActorBodyPart)
			{
				this.touchedActor = true;
				this.currentFixture = fixture;
				
				this.point = new Vector2(point.X.AsFloat(),point.Y.AsFloat());
				this.normal = new Vector2(normal.X.AsFloat(),normal.Y.AsFloat());
				
				return fraction;
			}
			else if (userData is LevelBodyData)
			{
				this.touchedActor = false;
				this.currentFixture = fixture;
				
				this.point = new Vector2(point.X.AsFloat(),point.Y.AsFloat());
				this.normal = new Vector2(normal.X.AsFloat(),normal.Y.AsFloat());
				
				return fraction;
			}
		}
		return 1f;
	}
}

public class QueryCallbackForParticle
{
	public Fixture currentFixture;
	public QueryCallbackForParticle()
	{
		currentFixture = null;
	}
	/// <summary>
	/// Returning false ends the AABB query at the first actor body part found; true keeps
	/// searching.
	/// </summary>
	public bool ReportFixture(Fixture fixture)
	{
		Body body = fixture.Body;
		if (body.UserData != null)
		{
			IBodyUserData userData = body.UserData as IBodyUserData;
			if (userData is ActorBodyPart)
			{
				this.currentFixture = fixture;
				return false;
			}
		}
		return true;
	}
}

public class Box2DParticle : MonoBehaviour, ISelectorProtocol {
	public SpriteRenderer particleSprite;
	public List<Sprite> particleSprites;
	
	protected ParticleFadeTypes fadeType;
	protected bool hasDefaultColor = true;
	
	public float defaultOpacity = 1;
	public float defaultOpacityFadeSpeed = 30f;
	
	/// <summary>
	/// Starts in 0–255 units and is divided by 255 in InitWithWorld. At 30 that gives about 0.118
	/// per call, so opacity 1 reaches 0 on the ninth FadeParticle call.
	/// </summary>
	protected float opacityFadeSpeed = 30f;
	
	protected bool stopped;
	/// <summary>
	/// Countdown before fading begins; update lowers it by Time.deltaTime each call.
	/// </summary>
	protected float fadeStartingTime;
	protected float velocityX;
	protected float velocityY;
	
	protected float gravitationX;
	protected float gravitationY;
	
	protected float opacityForFading;
	protected float scaleRatio;
	protected float lifeTime;
	protected float fadeAmount;
	
	protected float tintFadeInTime;
	
	protected float bounceRatio;
	protected float speedDecreaseX;
	protected float speedDecreaseY;
	public float anglularBounce;
	protected float anglularVelocity;
	public Color color=Color.white;
	public float defaultParticleScale = 0.75f;
	protected bool rotateToDirection;
	
	protected float frameFadeDelay;
	protected float fadeTime;
	
	protected float fadeInTime;
	protected float fadeInTimeTarget;
	
	/// <summary>
	/// When set, a finished particle stays alive until shouldRemoveParticle asks update to remove
	/// it.
	/// </summary>
	protected bool removeManually;
	public float fadeSpeed = 0.1f;
	public float scaleOutSpeed = 0.01f;
	protected List<Sprite> fadeFrames;
	protected int currentFadeFrame;
		
	public float anglularDamping = 1;
	
	/// <summary>
	/// When false, ray casts ignore actor body parts, and particles pass through them.
	/// </summary>
	public bool bounceOffActor;
	
	protected bool isSnowFlake;
	protected bool fadeIn;
	
	protected bool popWaterBubble;
	
	protected bool windFromLeft;
	protected float windRatio;
	protected float windPhase;
	protected bool windBlowing;
	
	/// <summary>
	/// Particles without a world skip ray casts and stop once their y reaches groundPositionY.
	/// </summary>
	protected bool isWithoutWorld;
	protected float groundPositionY;

	public bool shouldRemoveParticle;
	public bool hasParticleStopped;
	
	protected virtual ParticleTypes type { get { return ParticleTypes.kParticleTypeSwamp; } }
	
	public virtual bool InitWithWorld(Vector2 point1, Vector2 velocity, Vector2 gravitation, float fadeTime, float speedDecrease, float bounceRatio, bool isInitWithoutWorld = false){
		isWithoutWorld = isInitWithoutWorld;
		hasParticleStopped = false;
		stopped = false;
		this.fadeTime = 0;
		lifeTime = 0;

		float scale = Random.Range(0f, 1f);
		bool bRandRotation = false;
		ParticleFadeTypes fadeType = ParticleFadeTypes.kParticleFadeTypeFade;
		
		tintFadeInTime = 0.2f;
				
		// Reset on every init so that the division by 255 below runs only once for a pooled
		// particle that is reused.
		opacityFadeSpeed = 30f;
		
		particleSprite.sprite = particleSprites[Random.Range(0, particleSprites.Count-1)];
		ZCUtility.SetScale(this, GetDefaultScale());
		ZCUtility.SetColor(particleSprite, color);
		scaleRatio = GetDefaultScale();

		this.bounceRatio = bounceRatio;
		speedDecreaseX = speedDecrease;
		speedDecreaseY = speedDecrease;
		this.fadeType = fadeType;
		
		if (this.fadeType == ParticleFadeTypes.kParticleFadeTypeFade || this.fadeType == ParticleFadeTypes.kParticleFadeTypeFrameByFrameOut || this.fadeType == ParticleFadeTypes.kParticleFadeTypeFadeAndScale)
		{
			opacityFadeSpeed = opacityFadeSpeed/255;
			opacityForFading = defaultOpacity;
		}
		else
		{
			fadeAmount = 1;
		}         
		
		fadeStartingTime = fadeTime;
		gravitationX = gravitation.x;
		gravitationY = gravitation.y;
		
		if (bRandRotation)
		{
			anglularVelocity = 0;
			anglularBounce = 0;
		}
		else
		{
			// Starting rotation falls in [0, 360·anglularBounce) degrees and spin in
			// [-anglularBounce, anglularBounce], so an anglularBounce of 0 gives no rotation.
			ZCUtility.SetRotation(this, Random.Range(0f, 1f)*360*anglularBounce);
			anglularVelocity = Random.Range(-1f, 1f)*anglularBounce;
		}
		
		velocityX 	= velocity.x;
		velocityY 	= velocity.y;
		ZCUtility.SetPosition(this, point1);
		// Pairs with the Unschedule in RemoveSelf; a particle left scheduled would keep updating
		// after returning to the pool.
		Singleton<Scheduler>.Instance.Schedule(this);

		return true;
	}
	
	protected virtual float GetDefaultScale()
	{
		return defaultParticleScale;
	}
	
	/// <summary>
	/// Once hasParticleStopped is set, this returns at once, so a stopped particle is never faded
	/// twice.
	/// </summary>
	protected void FadeParticle(float dt)
	{
		if (hasParticleStopped)
		{
			return;
		}
		fadeTime += dt;
				
		if (fadeType == ParticleFadeTypes.kParticleFadeTypeFade  || fadeType == ParticleFadeTypes.kParticleFadeTypeFrameByFrameOut || fadeType == ParticleFadeTypes.kParticleFadeTypeFadeAndScale)
		{
			if (opacityForFading < opacityFadeSpeed)
			{
				opacityForFading = 0;
			}
			else
			{
				opacityForFading -= opacityFadeSpeed;
			}
			
			if (fadeType == ParticleFadeTypes.kParticleFadeTypeFrameByFrameOut)
			{
				ZCUtility.SetScale(this, ZCUtility.GetScaleX(this) + scaleOutSpeed);
				if (fadeFrames.Count != 0)
				{
					// Picks the fade frame from elapsed fade time, clamped to the last frame. For
					// example, fadeTime 0.25 with a delay of 0.1 gives frame 2.
					int frameIndex = Mathf.FloorToInt(fadeTime/frameFadeDelay);
					if (frameIndex > fadeFrames.Count-1)
					{
						frameIndex = fadeFrames.Count-1;
					}
					if (frameIndex != currentFadeFrame)
					{
						particleSprite.sprite = fadeFrames[frameIndex];
					}
				}
			}
			
			if (opacityForFading <= 0)
			{
				ParticleStopped();
			}
			else
			{
				ZCUtility.SetOpacity(particleSprite, opacityForFading);
			}
		}
		else if (fadeType == ParticleFadeTypes.kParticleFadeTypeScale)
		{
			if (fadeAmount < fadeSpeed)
			{
				fadeAmount = 0;
			}
			else
			{
				fadeAmount -= fadeSpeed;
			}
			
			if (fadeAmount <= 0)
			{
				ParticleStopped();
			}
			else
			{
				// Shrinks toward half size as fadeAmount falls; fadeAmount 0.5 gives a scale of
				// 0.75 times scaleRatio.
				ZCUtility.SetScale(this, ((1 - (1 - fadeAmount)*0.5f) * scaleRatio));
				ZCUtility.SetOpacity(particleSprite, fadeAmount);
			}
			
		}
		else
		{
			if (fadeAmount < fadeSpeed)
			{
				fadeAmount = 0;
			}
			else
			{
				fadeAmount -= fadeSpeed;
			}
			
			if (fadeAmount <= 0)
			{
				ParticleStopped();
			}
			else
			{
				// The remaining fade types squash only the height while lowering opacity.
				ZCUtility.SetScaleY(this, fadeAmount*(scaleRatio));
				ZCUtility.SetOpacity(particleSprite, fadeAmount);
			}
		}
	}
	
	protected void ParticleStopped()
	{
		this.hasParticleStopped = true;
		if (!this.removeManually)
		{
			this.RemoveSelf();
		}
	}
	
	/// <summary>
	/// A new gust is ignored while one is still blowing. windPhase restarts at 0 so the gust runs a
	/// full cycle.
	/// </summary>
	protected void AddWindWithRatio(float ratio, bool fromLeft)
	{
		if (windBlowing)
		{
			return;
		}
		windFromLeft = fromLeft;
		windRatio = ratio;
		windPhase = 0;
		windBlowing = true;
	}
	
	public void  update(float dt){
		// Frame-rate ratio used only to scale gravity. Fades use dt, and the timers use
		// Time.deltaTime.
		float l_deltaTime = FPSManager.sharedManager.LFPSRatioTS;
		
		if (removeManually)
		{
			if (shouldRemoveParticle)
			{
				this.RemoveSelf();
				return;
			}
			if (hasParticleStopped)
			{
				return;
			}
		}
		
		float threahold = 0.02f;
		// A particle whose velocity components are both within ±0.02 skips movement and gravity
		// and fades where it is.
		if (velocityX < threahold && velocityX > -threahold && velocityY < threahold && velocityY > -threahold)
		{
			FadeParticle(dt);
			return;
		}
		
		if (stopped)
		{
			fadeStartingTime -= dt;
			if (fadeStartingTime < 0)
			{
				FadeParticle(dt);
			}
			
			return;
		}
		
		// Velocity is in position units per call and is added directly, not scaled by time.
		float x = ZCUtility.GetPositionX(this) + velocityX;
		float y = ZCUtility.GetPositionY(this) + velocityY;
		
		
		if (isWithoutWorld)
		{
			if (!stopped)
			{
				ZCUtility.SetPosition(this, new Vector2(x, y));
				if (ZCUtility.GetPositionY(this) <= groundPositionY )
				{
					stopped = true;
					anglularVelocity = 0;
					if (fadeType == ParticleFadeTypes.kParticleFadeTypeScaleY)
					{
						fadeStartingTime = 0;
					}
				}
			}
		}
		else
		{
			// Casts from the current position to the next one, both converted to meters, to find a
			// surface crossed this tick.
			RayCastCallbackForParticles callbackClass = new RayCastCallbackForParticles();
			callbackClass.ignoreActor = !bounceOffActor;
			TSVector2 p1 = ZCPhysicHelper.toMeters(ZCUtility.GetPosition(this));
			TSVector2 p2 = ZCPhysicHelper.toMeters(new Vector2(x, y));
			World world = SceneSingletonRequireExisting<PhysicWorld>.Instance.World;
			world.RayCast(callbackClass.ReportFixture, p1, p2);
			if (callbackClass.currentFixture!=null	&& bounceOffActor && callbackClass.ignoreActor)
			{
				AABB aabb;
				TSVector2 aabbCenter = ZCPhysicHelper.toMeters(new Vector2(x, y));
				aabb.LowerBound = new TSVector2(-0.01f, -0.01f);
				aabb.UpperBound = new TSVector2(0.01f, 0.01f);
				aabb.LowerBound += aabbCenter;
				aabb.UpperBound += aabbCenter;
				QueryCallbackForParticle callback = new QueryCallbackForParticle();
				 
				world.QueryAABB(callback.ReportFixture, ref aabb);
				if (callback.currentFixture != null)
				{	
					float dy = aabbCenter.Y.AsFloat() - callback.currentFixture.Body.Position.Y.AsFloat();
					float dx = aabbCenter.X.AsFloat() - callback.currentFixture.Body.Position.X.AsFloat();
					
					float r = Mathf.Atan2(dy, dx);
					
					velocityX += Mathf.Cos(r)*1.5f;
					velocityY += Mathf.Sin(r)*1.5f;
				}
			}
			// Reflects the heading about the surface normal and scales speed by bounceRatio. A
			// normal pointing up (π/2) and a velocity pointing down (−π/2) give 2·π/2 + π/2 − π =
			// π/2, which is straight up.
			if (callbackClass.currentFixture != null)
			{			
				float collisionSurfaceAngle = Mathf.Atan2(callbackClass.normal.y, callbackClass.normal.x);
				float ballVelocityAngle	= Mathf.Atan2(velocityY, velocityX);
				float ballSpeed = Mathf.Sqrt(velocityX*velocityX + velocityY*velocityY)*bounceRatio;
				float ballReflectedAngle = 2 * collisionSurfaceAngle - ballVelocityAngle - Mathf.PI; 
				velocityX = (Mathf.Cos(ballReflectedAngle) * ballSpeed);
				velocityY = (Mathf.Sin(ballReflectedAngle) * ballSpeed);
				
				bool bounceByEnemy = false;
				// Hitting an actor adds a push of 3 along the reflected direction plus the body's
				// own velocity, and the new speed is recomputed from this.
				if (bounceOffActor && callbackClass.touchedActor)
				{				
					TSVector2 enemyVelocity = callbackClass.currentFixture.Body.LinearVelocity;

					bounceByEnemy = true;
					
					velocityX += Mathf.Cos(ballReflectedAngle)*3f + enemyVelocity.X.AsFloat();
					velocityY += Mathf.Sin(ballReflectedAngle)*3f + enemyVelocity.Y.AsFloat();
					ballSpeed = Mathf.Sqrt(velocityX*velocityX + velocityY*velocityY);
				}
				
				Vector2 point = ZCPhysicHelper.toPixels(callbackClass.point);
				
				// Moves the particle a tenth of its new velocity off the hit point, so the next
				// ray does not start on the surface.
				point.x += velocityX * 0.1f;
				point.y += velocityY * 0.1f;
				
				ZCUtility.SetPosition(this, point);
				
				// The particle stops when it has no bounce or its speed falls below 0.5, unless an
				// actor knocked it. ScaleY particles then start fading at once.
				if (!bounceByEnemy && (bounceRatio == 0 || ballSpeed < 0.5f))
				{
					stopped = true;
					anglularVelocity = 0;
					if (fadeType == ParticleFadeTypes.kParticleFadeTypeScaleY)
					{
						fadeStartingTime = 0;
					}
				}				
				else
				{
					anglularVelocity = Random.Range(-1f, 1f)*anglularBounce;
				}
			}
			else
			{
				ZCUtility.SetPosition(this, new Vector2(x, y));
			}
		}
		
		if (rotateToDirection)
		{
			float r = Mathf.Atan2(velocityY, velocityX);
			// Faces the direction of travel. The angle is negated because rotation here runs the
			// opposite way to atan2.
			ZCUtility.SetRotation(this, -Constants.RADIANS_TO_DEGREES*r);		
		}
		else
		{
			ZCUtility.SetRotation(this, ZCUtility.GetRotation(this) + anglularVelocity);
			anglularVelocity *= anglularDamping;
		}
		
		float grav = 1;
		float of = 1;
		
		
		velocityX += gravitationX*l_deltaTime*grav;
		velocityY += gravitationY*l_deltaTime * grav;
		
		// Damping multiplies the velocity each call; a speedDecrease of 0.9 removes 10% of the
		// speed per tick.
		velocityX *= speedDecreaseX*of;
		velocityY *= speedDecreaseY*of;
		
		fadeStartingTime -= Time.deltaTime;
		lifeTime += Time.deltaTime;
		
		if (fadeType == ParticleFadeTypes.kParticleFadeTypeFadeAndScale)
		{
			ZCUtility.SetScale(this, ZCUtility.GetScaleX(this) + scaleOutSpeed);
		}
		if (fadeType == ParticleFadeTypes.kParticleFadeTypeFrameByFrameOut)
		{
			float v = lifeTime/tintFadeInTime;
			if (v>1)
			{
				v = 1;
			}
			// Over tintFadeInTime (0.2 s) the tint goes from (1, 100/255, 0) at birth to white.
			ZCUtility.SetColor(particleSprite, new Color(1, (100 + (v*155))/255f, v));
		}
		
		if (fadeStartingTime < 0)
		{
			this.FadeParticle(dt);
			if (hasParticleStopped)
			{
				return;
			}
		}
		
		
		
		
		// Fade-in runs only before fading has started, raising opacity from 0 to 1 over
		// fadeInTimeTarget.
		if (fadeIn && fadeTime <= 0.001f)
		{
			fadeInTime += dt;
			float ratio = fadeInTime/fadeInTimeTarget;
			if (ratio<0)
			{
				ratio = 0;
			}
			else if (ratio>1)
			{
				ratio = 1f;
			}
			ZCUtility.SetOpacity(particleSprite,ratio);
			if (fadeInTime >= fadeInTimeTarget)
			{
				fadeIn = false;
			}
		}

	}
	/// <summary>
	/// Unschedules before returning the particle to the pool, so the scheduler never updates a
	/// pooled instance.
	/// </summary>
	protected void RemoveSelf (){
		Singleton<Scheduler>.Instance.Unschedule(this);
		Box2DParticle instance = this;
			ObjectSpawner.Instance.Return<Box2DParticle>(ref instance, true);
	}
}

public class ParticleSmoke : Box2DParticle {
}

public class ParticleSnowFlake : Box2DParticle{
	
	protected float snowFlakePhase;
	protected float snowFlakeSpeedRatio;

	/// <summary>
	/// Drift equals −cos(π·phase) times 0.1·(1 + speedRatio): a push to the left at phase 0 and to
	/// the right at phase 1. The phase grows by 0.005·(1 + speedRatio) each call.
	/// </summary>
	protected void UpdateSnowFlake()
	{
		this.snowFlakePhase += 0.005f + 0.005f*this.snowFlakeSpeedRatio;
		float cosSnow = -0.5f*(Mathf.Cos(3.1415927f * this.snowFlakePhase)-1f) * 2f -1;
		cosSnow *= 0.1f + 0.1f*this.snowFlakeSpeedRatio;
		
		this.velocityX += cosSnow;
		
		if (this.windBlowing)
		{
			// At 0.01 per call, a gust lasts about 100 calls before windPhase passes 1 and ends
			// it. Wind from the right flips the horizontal push.
			this.windPhase += 0.01f;
			float cosWind = Mathf.Cos(this.windPhase*3.1415927f*2);
			float sinWind = Mathf.Sin(this.windPhase*3.1415927f*2);
			if (!this.windFromLeft)
			{
				cosWind = -cosWind;
			}
			
			this.velocityX += cosWind*((0.25f + 0.25f*this.snowFlakeSpeedRatio)*this.windRatio);
			this.velocityY += sinWind*((0.35f + 0.25f*this.snowFlakeSpeedRatio)*this.windRatio);
			
			if (this.windPhase>1)
			{
				this.windBlowing = false;
			}
		}
	}
}

public class ParticlekParticleTypeSwamp : Box2DParticle {

	protected override float GetDefaultScale()
	{
		// Each call draws a new scale in [0.5, 1.0] and also stores it in defaultParticleScale.
		defaultParticleScale = Random.Range(0f, 1f)*0.5f + 0.5f;
		return defaultParticleScale;
	}	
}
