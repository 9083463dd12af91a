/*
 * Supplies the physics contact callbacks and fixture data for level geometry and action areas in a
 * TrueSync/Farseer world. LevelBodyData decides for each player contact whether a level fixture
 * stays solid or becomes a sensor: platforms let players pass from below or the side and mark them
 * grounded, and the sensor flag is cleared again when the contact ends. AreaBodyData makes every
 * contact with an area a sensor, swings bushes entered by a feet fixture and makes a player
 * leaving a bush area leave that haystack. LevelFixtureData carries the collision type and
 * material that both callbacks read from fixtures.
 */
using System;
using FarseerPhysics.Factories;
using FarseerPhysics;
using FarseerPhysics.Common;
using UnityEngine;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics;
using TrueSync;


public class LevelBodyData : IBodyUserData
{
    public LevelBodyData()
    {
    }
    #region IBodyUserData implementation
	public void OnContactPreSolve (Contact contact, IBodyUserData other)
	{

	}
	
	#endregion
    #region IBodyUserData implementation
	/// <summary>
	/// Handles body parts and grenade bullets; for a grenade there is no owner, so only the
	/// contact's sensor flag is changed.
	/// </summary>
	public void OnContactEnd (Contact contact, IBodyUserData other)
	{
        ActorBodyPart actorData = other as ActorBodyPart;
        GrenadeBullet bulletData = other as GrenadeBullet;
        

        if (actorData != null || bulletData != null)
        {
            Actor args = actorData != null ? actorData.Owner : null;
            // The level fixture data is taken from fixture B first, then from A.
            LevelFixtureData fixtureData = (contact.FixtureB.UserData as LevelFixtureData) ?? (contact.FixtureA.UserData as LevelFixtureData);
            var tag = contact.FixtureB.UserData as LevelFixtureData != null ? contact.FixtureA.UserTag : contact.FixtureB.UserTag;
            if (fixtureData != null)
            {
                LevelCollisionTypes collisionType = fixtureData.fixtrueCollisionTypes;
                switch (collisionType)
                {
                    case LevelCollisionTypes.BoxBorder:
                        break;
                    // Leaving a platform clears the owner's grounded flag and makes the contact
                    // solid again, undoing what OnContactBegin set.
                    case LevelCollisionTypes.Platform:
                        if (args != null)
                        {
                            args.IsInGround = false;
                        }
                        contact.IsSensor = false;
                        break;
                }
            }
        }
	}
    /// <summary>
    /// Only player body parts touching a fixture with LevelFixtureData are considered; every other
    /// contact, including box borders, ends as a solid contact.
    /// </summary>
    public bool OnContactBegin(Contact contact, IBodyUserData other)
    {
        ActorBodyPart actorData = other as ActorBodyPart;
        if (actorData != null)
        {
            Player player = actorData.Owner as Player;

            LevelFixtureData fixtureData = null;
            string tag = null;
            if (contact.FixtureB.UserData is LevelFixtureData)
            {
                fixtureData = contact.FixtureB.UserData as LevelFixtureData;
                tag = contact.FixtureA.UserTag;
            }
            else if (contact.FixtureA.UserData is LevelFixtureData)
            {
                fixtureData = contact.FixtureA.UserData as LevelFixtureData;
                tag = contact.FixtureB.UserTag;
            }


            
            if (fixtureData != null && player != null)
            {
                LevelCollisionTypes collisionType = fixtureData.fixtrueCollisionTypes;
                switch (collisionType)
                {
                    case LevelCollisionTypes.BoxBorder:
                        break;
                    default:
                        TSVector2 normal;
#pragma warning disable 0219
                        FixedArray2<TSVector2> worldPoints;
#pragma warning restore 0219
                        contact.GetWorldManifold(out normal,out worldPoints);

                        // With a zero manifold normal the direction can't be judged, so the player
                        // is marked grounded and passes through.
                        if (normal == TSVector2.Zero)
                        {
                            player.IsInGround = true;
                            contact.IsSensor = true;
                            return true;
                        }

                        if (fixtureData.fixtrueCollisionTypes == LevelCollisionTypes.Platform)
                        {
                            // While a player is already grounded, further platform contacts become
                            // sensors.
                            if (player.IsInGround)
                            {
                                player.IsInGround = true;
                                contact.IsSensor = true;
                                return true;
                            }

                            // Angle of the normal from the x axis, folded into 0 to 180 degrees:
                            // (1,0) gives 0 and passes through, (0,1) gives 90 and stays solid,
                            // (0.6,0.8) gives about 53 and stays solid, and (0,-1) passes through
                            // because Y is negative.
                            FP angle = TSMath.Abs(TSMath.Atan2(normal.Y, normal.X)) * TSMath.Rad2Deg;
                            // 碰撞点在侧面或下面，则禁用碰撞，人物从下面穿越
                            if (normal.Y < 0 || angle < 45 || angle > 135)//fue la colision lateral izquierda o derecha
                            {
                                player.IsInGround = true;
                                contact.IsSensor = true;
                                return true;
                            }
                        }

                        break;
                }
            }
        }
        // Returning true with IsSensor false keeps the contact solid.
        contact.IsSensor = false;
        return true;
    }
    public void PostUpdate()
    {

    }
	public void OnContactPostSolve (Contact contact, IBodyUserData other)
	{

	}
	
	#endregion
}
public class FeetFixtureData
{
    public TSVector2 position;
    /// <summary>
    /// Only the position is stored.
    /// </summary>
    public FeetFixtureData(LevelMaterialTypes Type, TSVector2 pos)
    {
        position = pos;
    }
}
/// <summary>
/// Attached as fixture user data on level geometry; fixtrueCollisionTypes drives the platform and
/// box border cases in LevelBodyData.
/// </summary>
public class LevelFixtureData
{
    public LevelCollisionTypes fixtrueCollisionTypes;
    public TSVector2 position;
    public LevelMaterialTypes fixtureMaterialType;
    public LevelFixtureData(LevelCollisionTypes collisionType, LevelMaterialTypes materialType)
    {
        fixtrueCollisionTypes = collisionType;
        fixtureMaterialType = materialType;
    }

    public LevelFixtureData(LevelCollisionTypes collisionType, LevelMaterialTypes materialType, TSVector2 pos)
    {
        fixtrueCollisionTypes = collisionType;
        fixtureMaterialType = materialType;
        position = pos;
    }


}

/// <summary>
/// Attached to action area bodies; the fixture that is part of the area carries the tag
/// "ActionArea", and its user data is a bush or an action area.
/// </summary>
public class AreaBodyData : IBodyUserData
{
    public AreaBodyData()
    {
    }
    #region IBodyUserData implementation
	public void OnContactPreSolve (Contact contact, IBodyUserData other)
	{

	}
	
	#endregion
    #region IBodyUserData implementation
	/// <summary>
	/// Ends an area contact. Only a body part's contact with the area's fixture counts, and only
	/// when that part is a feet fixture; any other part makes the contact a sensor and stops.
	/// </summary>
	public void OnContactEnd (Contact contact, IBodyUserData other)
	{
        ActorBodyPart actorData = other as ActorBodyPart;
        if (actorData != null)
        {
            Fixture fixture = null;
            string tag = null;
            if (contact.FixtureB.UserTag == "ActionArea")
            {
                fixture = contact.FixtureB;
                tag = contact.FixtureA.UserTag;
            }
            else if (contact.FixtureA.UserTag == "ActionArea")
            {
                fixture = contact.FixtureA;
                tag = contact.FixtureB.UserTag;
            }

            // When neither fixture is tagged "ActionArea", tag stays null and this returns, so
            // fixture is set in the code below.
            if (tag != "feetFixture")
            {
                contact.IsSensor = true;
                return;
            }

            if (fixture.UserData is LevelItemBush)
            {
                // The speed is rounded to a whole number before clamping, so it is -0.5, 0 or 0.5:
                // a velocity of 12 gives 0.6, rounds to 1 and is clamped to 0.5, while 8 gives 0.4
                // and rounds to 0.
                float speed = (float)TSMath.Round(actorData.PartBody.LinearVelocity.X * 0.05f);

                if (speed > 0.5f)
                {
                    speed = 0.5f;
                }
                else if (speed < -0.5f)
                {
                    speed = -0.5f;
                }
                LevelItemBush bush = fixture.UserData as LevelItemBush;
            }
            else if (fixture.UserData is LevelActionArea)
            {
                LevelActionArea actionArea = fixture.UserData as LevelActionArea;
                LevelActionArea.Type type = actionArea.areaType;
                ActionAreaBush bush;
                bool containsArea = false;
                if (actionArea.removeOnTouch)
                {
                    containsArea = true;
                }
                else
                {
                }
                switch (type)
                {
                    case LevelActionArea.Type.ACTION_AREA_TYPE_LEVEL_ESCAPE_AREA:
                        if (actorData.Owner is Player)
                        {
                        }
                        break;
                    case LevelActionArea.Type.ACTION_AREA_TYPE_BUSH:
                        bush = actionArea as ActionAreaBush;
                        // Only a Player leaving a bush area is told to leave the haystack with
                        // that area's id.
                        Player player = actorData.Owner as Player;
                        if (player != null)
                        {
                            player.LeaveHaystack(bush.areaId);
						}
                        break;
                    case LevelActionArea.Type.ACTION_AREA_TYPE_CLIFF:
                        break;
                    case LevelActionArea.Type.ACTION_AREA_TYPE_ROOF_AREA:
                        break;
                    default:
                        break;
                }

                if (containsArea)
                {
                }
            }

        }
	}
    /// <summary>检测到碰撞开始</summary>
    public bool OnContactBegin(Contact contact, IBodyUserData other)
    {
        //碰撞体数据接触开始
        ActorBodyPart actorData = other as ActorBodyPart;
        //碰撞体的数据
        if (actorData != null)
        {
            // Same fixture and tag lookup as OnContactEnd: the "ActionArea" fixture and the tag of
            // the other fixture.
            Fixture fixture = null;
            string tag = null;
            if (contact.FixtureB.UserTag == "ActionArea")
            {
                fixture = contact.FixtureB;
                tag = contact.FixtureA.UserTag;
            }
            else if (contact.FixtureA.UserTag == "ActionArea")
            {
                fixture = contact.FixtureA;
                tag = contact.FixtureB.UserTag;
            }

            // Non-feet parts turn the contact into a sensor; a null tag also returns here, so
            // fixture is set below.
            if (tag != "feetFixture")
            {
                contact.IsSensor = true;
                return true;
            }

            if (fixture.UserData is LevelItemBush)
            {
                float speed = (float)TSMath.Round(actorData.PartBody.LinearVelocity.X * 0.05f);

                if (speed > 0.5f)
                {
                    speed = 0.5f;
                }
                else if (speed < -0.5f)
                {
                    speed = -0.5f;
                }
                LevelItemBush bush = fixture.UserData as LevelItemBush;
                // A bush is swung with the rounded and clamped speed, -0.5, 0 or 0.5, when feet
                // enter it.
                bush.swingWithSpeed(speed);
            }
            //检测到的碰撞体视野范围
            else if (fixture.UserData is LevelActionArea)
            {
                LevelActionArea actionArea = fixture.UserData as LevelActionArea;
                LevelActionArea.Type type = actionArea.areaType;
                ActionAreaBush bush;
                float speed;
                bool containsArea = false;
                if (actionArea.removeOnTouch)
                {
                    containsArea = true;
                }
                else
                {
                }
                switch (type)
                {
                    case LevelActionArea.Type.ACTION_AREA_TYPE_LEVEL_ESCAPE_AREA:
                        if (actorData.Owner is Player)
                        {
                        }
                        break;
                    case LevelActionArea.Type.ACTION_AREA_TYPE_BUSH:
                        bush = actionArea as ActionAreaBush;
                        if (actorData.Owner is Player)
                        {
                            Player player = actorData.Owner as Player;
                        }
                        break;
                    case LevelActionArea.Type.ACTION_AREA_TYPE_CLIFF:
                        break;
                    case LevelActionArea.Type.ACTION_AREA_TYPE_ROOF_AREA:
                        break;
                    default:
                        break;
                }

                if (containsArea)
                {
                }
            }
        }

        // Every area contact ends as a sensor, so areas never push actors.
        contact.IsSensor = true;

        return true;
    }
    public void PostUpdate()
    {

    }
	public void OnContactPostSolve (Contact contact, IBodyUserData other)
	{

	}
	
	#endregion
}
