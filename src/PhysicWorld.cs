/*
 * Owns the scene's Farseer physics world. Init sets the solver iteration counts, gravity and
 * contact callbacks. One of the two update methods steps the world, chosen by
 * Settings.FixedUpdate. Each contact callback reads the IBodyUserData of both bodies and forwards
 * the event to each one that has it, passing the other side's data. Neither update path steps
 * until the wait counter has run out.
 */
using UnityEngine;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision;
using FarseerPhysics;

public class PhysicWorld : SceneSingletonRequireExisting<PhysicWorld>
{
    /// <summary>
    /// Both update paths share this counter, so together they skip two calls before the first step.
    /// </summary>
    protected int pwait = 2; // 物理运动的预计算时间不受时间的影响，FarseerPhysics的update循环里面带的是进行物理运动的预计算，而物理步骤实际是FarseerUpdate函数里面的，为了保证物理步骤需要先进行预计算再进行物理运动

    #region farseer physics
    public FarseerPhysics.Dynamics.World World { get; private set; }

    protected override void Init()
	{
        base.Init();
        Settings.VelocityIterations = 8; // 速度迭代次数
        Settings.PositionIterations = 3; // 位置迭代次数
        // Gravity is 25 downward along y. The callbacks are assigned after this because they live
        // on the new world's ContactManager.
        World = new FarseerPhysics.Dynamics.World(new TrueSync.TSVector2(0.0f, -25.0f));
        World.ContactManager.BeginContact = OnContactBegin;
        World.ContactManager.EndContact = OnContactEnd;
        World.ContactManager.PreSolve = OnContactPreSolve;
        World.ContactManager.PostSolve = OnContactPostSolve;
    }

    public void removeBodyDelegate(Body body)
    {
    }

    public void EditorFixedUpdate()
    {
        //如果不是游戏进程主动更新物理引擎就返回
        if (!Settings.FixedUpdate)
        {
            return;
        }
        //等待计算
        if (pwait > 0)
        {
            pwait--;
            return;
        }
        //物理模拟
        World.Step(UnityEngine.Time.fixedDeltaTime);
    }

    public void EditorUpdate() // 这里获得update中的deltatime比内部的判定速度慢，造成局部物理不同步
    {
        //如果是游戏进程主动更新物理引擎则返回
        if (Settings.FixedUpdate)
        {
            return;
        }
        //等待计算
        if (pwait > 0)
        {
            pwait--;
            return;
        }
        //物理模拟
        World.Step(UnityEngine.Time.deltaTime);
        // Only this path clears accumulated forces after stepping.
        World.ClearForces();
    }

    protected bool OnContactBegin(Contact contact)
    {
        var bodyA = contact.FixtureA.Body;
        var bodyB = contact.FixtureB.Body;
        var bodyDataA = bodyA.UserData as IBodyUserData;
        var bodyDataB = bodyB.UserData as IBodyUserData;
        // If neither body has user data, the contact is accepted by default.
        bool enabled = true;
        if (bodyDataA != null)
        {
            enabled = bodyDataA.OnContactBegin(contact, bodyDataB);
        }
        if (bodyDataB!=null&&enabled)//如果A的处理中拒绝接受碰撞，则直接判定碰撞不再进行
        {
            enabled=bodyDataB.OnContactBegin(contact,bodyDataA);
        }

        // Returning false makes Farseer disable this contact.
        return enabled;
    }

    protected void OnContactEnd(Contact contact)
    {
        var bodyA = contact.FixtureA.Body;
        var bodyB = contact.FixtureB.Body;
        var bodyDataA = bodyA.UserData as IBodyUserData;
        var bodyDataB = bodyB.UserData as IBodyUserData;
        if (bodyDataA != null)
        {
            bodyDataA.OnContactEnd(contact, bodyDataB);
        }
        // End, pre-solve and post-solve notify both sides unconditionally, with A first.
        if (bodyDataB != null)
        {
            bodyDataB.OnContactEnd(contact, bodyDataA);
        }
    }

    protected void OnContactPreSolve(Contact contact, ref Manifold oldManifold)
    {
        var bodyA = contact.FixtureA.Body;
        var bodyB = contact.FixtureB.Body;
        var bodyDataA = bodyA.UserData as IBodyUserData;
        var bodyDataB = bodyB.UserData as IBodyUserData;
        if (bodyDataA != null)
        {
            bodyDataA.OnContactPreSolve(contact, bodyDataB);
        }
        if (bodyDataB != null)
        {
            bodyDataB.OnContactPreSolve(contact, bodyDataA);
        }
    }

    protected void OnContactPostSolve(Contact contact, ContactVelocityConstraint impulse)
    {
        var bodyA = contact.FixtureA.Body;
        var bodyB = contact.FixtureB.Body;
        var bodyDataA = bodyA.UserData as IBodyUserData;
        var bodyDataB = bodyB.UserData as IBodyUserData;
        if (bodyDataA != null)
        {
            bodyDataA.OnContactPostSolve(contact, bodyDataB);
        }
        if (bodyDataB != null)
        {
            bodyDataB.OnContactPostSolve(contact, bodyDataA);
        }
    }

    #endregion
}
