/*
 * Collects the hit targets of a melee attack from a physics area query: ReportFixture is the
 * callback, and it sorts each reported fixture by its body's user data into distinct humanoid
 * actors or hazards. It returns true on every path, so the query never stops early and visits
 * every overlapping fixture.
 */
using UnityEngine;
using TrueSync;
using FarseerPhysics.Dynamics;
using System.Collections.Generic;

public class MeleeAttackQuaryCallBack
{
    public TSVector2 mPoint = TSVector2.Zero;     /// 要查询的点
    public FarseerPhysics.Dynamics.Fixture hitFixture;  /// 命中的fixture
    public Actor queryingActor;
    public List<Humanoid> actorList;
    public List<Hazard> hazardList; 

    public MeleeAttackQuaryCallBack(TSVector2 point,Actor queryActor)
    {
        mPoint = point;
        hitFixture = null;
        queryingActor = queryActor;
        actorList = new List<Humanoid>();
        hazardList = new List<Hazard>();
    }

    /// 查询一个包围盒的回调方法
    public bool ReportFixture(FarseerPhysics.Dynamics.Fixture fixture)
    {
        Body b = fixture.Body;
        if (b.UserData != null)
        {
            IBodyUserData ifs = b.UserData as IBodyUserData;
            if (ifs != null)
            {
                if (ifs is ActorBodyPart)
                {
                    ActorBodyPart abp = ifs as ActorBodyPart;
                    Actor actor = abp.Owner as Actor;

                    // The attacker's own body parts are ignored, as are non-player actors of the
                    // attacker's type and dead actors; two players are never filtered by the type
                    // check.
                    if (actor == queryingActor)
                    {
                        return true;
                    }
                    if (actor.actorType != ActorType.ACTOR_TYPE_PLAYER && actor.actorType == queryingActor.actorType)
                    {
                        return true;
                    }
                    if (actor.IsDead)
                    {
                        return true;
                    }

                    // hitFixture ends up holding the last accepted actor fixture, not the first.
                    hitFixture = fixture;
                    Humanoid act = (b.UserData as ActorBodyPart).Owner as Humanoid;
                    // One actor usually owns several body fixtures, so Contains keeps each actor
                    // in the list once.
                    if (!actorList.Contains(act))
                    {
                        actorList.Add(act);
                    }
                    return true;
                }
                else if (ifs is Hazard)
                {
                    Hazard baseHazard = b.UserData as Hazard;
                    // Same dedupe for hazards, which skip all of the actor filters above.
                    if (!hazardList.Contains(baseHazard))
                    {
                        hazardList.Add(baseHazard);
                    }

                    return true;
                }
            }
        }

        return true;
    }
}
