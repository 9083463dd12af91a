using TrueSync;
using PelvoNia;

/// <summary>
/// The robot players' brain. PlayerAIControl calls it on every logic frame for each live robot;
/// it picks targets and sets the AI control's buttons. It goes for the nearest enemy player (or
/// the one that last hit it), or for a chest with a pickup waiting when that is nearer, and
/// wanders when there is neither. It jumps at walls, gaps, hazards and targets above, fires
/// when an enemy is level and in front, and uses the item it holds. Every decision reads only
/// the simulation's fixed-point state and VKRandom, so all clients decide alike.
/// </summary>
public class PlayerBehavior : Singleton<PlayerBehavior>
{
    // Distances in physics meters (32 pixels each).
    private static readonly FP LookDistance = (FP)1.5f;
    private static readonly FP GapProbeAhead = (FP)0.8f;
    private static readonly FP GapProbeDepth = 3;
    private static readonly FP HazardDistance = 3;
    private static readonly FP HazardHeight = 2;
    private static readonly FP LevelHeight = 1;
    private static readonly FP FireDistance = 12;
    private static readonly FP KeepDistance = 2;
    private static readonly FP ArriveDistance = (FP)0.25f;

    public void UpdatePlayerAI(PlayerAIControl ai, Player owner)
    {
        TSVector2 position = owner.Body.Position;

        ChooseEnemy(ai, owner, position);
        ai.PickUpItemChassis = NearestReadyChassis(position);
        LookAround(ai, owner, position);

        FP enemyDistance = ai.EnemyPlayer != null ? TSVector2.DistanceSquared(ai.EnemyPlayer.Body.Position, position) : FP.MaxValue;
        bool chasingEnemy = false;
        int direction;
        if (ai.PickUpItemChassis != null && TSVector2.DistanceSquared(ai.PickUpItemChassis.GetBodyPos(), position) < enemyDistance)
        {
            ai.moveDirection = ai.PickUpItemChassis.GetBodyPos() - position;
            direction = TSMath.Abs(ai.moveDirection.X) > ArriveDistance ? TSMath.Sign(ai.moveDirection.X) : 0;
        }
        else if (ai.EnemyPlayer != null)
        {
            chasingEnemy = true;
            ai.moveDirection = ai.EnemyPlayer.Body.Position - position;
            direction = TSMath.Sign(ai.moveDirection.X);
            // Close by, it only turns to face the enemy.
            if (TSMath.Abs(ai.moveDirection.X) < KeepDistance && owner.IsGoingRight == (direction > 0))
            {
                direction = 0;
            }
        }
        else
        {
            direction = Wander(ai);
            ai.moveDirection = new TSVector2(direction, 0);
        }
        if (ai.EnemyPlayer != null || ai.PickUpItemChassis != null)
        {
            ai.MoveUnderThePlan = FP.Zero;
        }

        ai._isLeftMoveButtonPressed = direction < 0;
        ai._isRightMoveButtonPressed = direction > 0;
        ai._isJumpButtonPressed = WantsToJump(ai, owner, position, direction);

        // Both buttons act on release: the weapon is held until the charge is enough, then let
        // go; the item is pressed on one frame and let go on the next.
        ai.wannaPressWeapon = chasingEnemy && CanHit(owner, ai.moveDirection);
        ai._isWeaponButtonPressed = ai.wannaPressWeapon && !(ai._isWeaponButtonPressed && owner.RobotChargeRatio());
        ai.wannaPressItem = owner.equipControl.HasItem();
        ai._isBaitButtonPressed = ai.wannaPressItem && !ai._isBaitButtonPressed;
    }

    /// <summary>
    /// The player that last hit the robot while it can still be seen, else the nearest one.
    /// </summary>
    private void ChooseEnemy(PlayerAIControl ai, Player owner, TSVector2 position)
    {
        if (ai.attackorPlayer != null && !IsTarget(ai.attackorPlayer, owner))
        {
            ai.attackorPlayer = null;
        }
        if (ai.attackorPlayer != null)
        {
            ai.EnemyPlayer = ai.attackorPlayer;
            return;
        }

        Player nearest = null;
        FP nearestDistance = FP.MaxValue;
        ActorManager actorMgr = ActorManager.Instance;
        int pidCount = RoomManager.Instance.PlayerCount;
        for (int i = 0; i < pidCount; i++)
        {
            Player player = actorMgr.GetPlayer(i);
            if (player != null && IsTarget(player, owner))
            {
                FP distance = TSVector2.DistanceSquared(player.Body.Position, position);
                if (distance < nearestDistance)
                {
                    nearest = player;
                    nearestDistance = distance;
                }
            }
        }
        ai.EnemyPlayer = nearest;
    }

    private static bool IsTarget(Player player, Player owner)
    {
        return player != owner && !player.IsDead && !player.Invisible;
    }

    /// <summary>
    /// The nearest chest whose rolled pickup is waiting to be taken, or null.
    /// </summary>
    private ItemChassis NearestReadyChassis(TSVector2 position)
    {
        ItemChassis nearest = null;
        FP nearestDistance = FP.MaxValue;
        foreach (Levelinfo.RandomEquipmentInfo info in GameLayer.Instance.getPickableList())
        {
            ItemChassis chassis = info.Chassis;
            if (chassis != null && chassis.PropsInfo != null && chassis.Hasrefersh())
            {
                FP distance = TSVector2.DistanceSquared(chassis.GetBodyPos(), position);
                if (distance < nearestDistance)
                {
                    nearest = chassis;
                    nearestDistance = distance;
                }
            }
        }
        return nearest;
    }

    /// <summary>
    /// What lies just left and right: the nearest level fixture and any hazard (not the robot's
    /// own) close by.
    /// </summary>
    private void LookAround(PlayerAIControl ai, Player owner, TSVector2 position)
    {
        LevelCollisionTypes type;
        ai.HasLookLeftLevel = RayCastLevel(position, new TSVector2(position.X - LookDistance, position.Y), out type);
        ai.LookLeftLevelType = type;
        ai.HasLookRightLevel = RayCastLevel(position, new TSVector2(position.X + LookDistance, position.Y), out type);
        ai.LookRightLevelType = type;

        ai.LookLeftHazard = false;
        ai.LookRightHazard = false;
        foreach (Hazard hazard in GameLayer.Instance.GetAllHazards())
        {
            if (hazard == null || !hazard.Alive || hazard.body == null || hazard.Owner == owner)
            {
                continue;
            }
            TSVector2 offset = hazard.body.Position - position;
            if (TSMath.Abs(offset.X) < HazardDistance && TSMath.Abs(offset.Y) < HazardHeight)
            {
                if (offset.X < 0)
                {
                    ai.LookLeftHazard = true;
                }
                else
                {
                    ai.LookRightHazard = true;
                }
            }
        }
    }

    /// <summary>
    /// Jump (and, held in the air, the jetpack) at a wall or hazard ahead, at a gap ahead unless
    /// the target is below, and when the target is above.
    /// </summary>
    private bool WantsToJump(PlayerAIControl ai, Player owner, TSVector2 position, int direction)
    {
        if (ai.moveDirection.Y > LevelHeight)
        {
            return true;
        }
        if (direction < 0)
        {
            if (ai.LookLeftHazard || (ai.HasLookLeftLevel && ai.LookLeftLevelType != LevelCollisionTypes.Platform))
            {
                return true;
            }
        }
        else if (direction > 0)
        {
            if (ai.LookRightHazard || (ai.HasLookRightLevel && ai.LookRightLevelType != LevelCollisionTypes.Platform))
            {
                return true;
            }
        }
        if (direction != 0 && owner.IsTouchingGround && ai.moveDirection.Y > -LevelHeight)
        {
            FP aheadX = position.X + GapProbeAhead * direction;
            LevelCollisionTypes type;
            return !RayCastLevel(new TSVector2(aheadX, position.Y), new TSVector2(aheadX, position.Y - GapProbeDepth), out type);
        }
        return false;
    }

    /// <summary>
    /// The enemy is about level with the robot, within range and in front of it.
    /// </summary>
    private static bool CanHit(Player owner, TSVector2 toEnemy)
    {
        return TSMath.Abs(toEnemy.Y) < LevelHeight && TSMath.Abs(toEnemy.X) < FireDistance
            && owner.IsGoingRight == (toEnemy.X > 0);
    }

    /// <summary>
    /// With nothing to go for, walks one way for a random while. MoveUnderThePlan holds the frames
    /// left of the walk, negative for left, and counts down by the logic-frame length.
    /// </summary>
    private int Wander(PlayerAIControl ai)
    {
        if (ai.MoveUnderThePlan == FP.Zero)
        {
            int frames = VKRandom.Range(30, 120);
            ai.MoveUnderThePlan = VKRandom.Range(0, 2) == 0 ? -frames : frames;
        }

        int direction = TSMath.Sign(ai.MoveUnderThePlan);
        ai.MoveUnderThePlan -= FPSManager.sharedManager.LFPSRatioTS * direction;
        if (TSMath.Sign(ai.MoveUnderThePlan) != direction)
        {
            ai.MoveUnderThePlan = FP.Zero;
        }
        return direction;
    }

    /// <summary>
    /// Casts a ray through the level only (fixtures carrying LevelFixtureData) and gives the type
    /// of the nearest one hit.
    /// </summary>
    private static bool RayCastLevel(TSVector2 from, TSVector2 to, out LevelCollisionTypes type)
    {
        bool found = false;
        FP nearest = FP.One;
        LevelCollisionTypes hitType = LevelCollisionTypes.NoCollision;
        PhysicWorld.Instance.World.RayCast((fixture, point, normal, fraction) =>
        {
            LevelFixtureData data = fixture.UserData as LevelFixtureData;
            if (data == null)
            {
                return FP.One;
            }
            if (!found || fraction < nearest)
            {
                found = true;
                nearest = fraction;
                hitType = data.fixtrueCollisionTypes;
            }
            return fraction;
        }, from, to);
        type = hitType;
        return found;
    }
}
