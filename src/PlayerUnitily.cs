/*
 * Player extension methods for three jobs: exploding and reviving, a spawn-in reveal led by a
 * Droid, and choosing how invisible or haystack-hidden players are drawn. Bomb and Born build
 * timed sequences with ZCUtility; their death-and-revive and reveal sequences are started on the
 * GameController rather than on the player. CheckInvisible is the single place that picks the
 * transparency mode, and Invisible and unInvisible only set the flag and call it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class PlayerUnitily{
	public static void Bomb(this Player player) {
		SceneSingletonRequireExisting<GameLayer>.Instance.AddExplosionAtPosition(player.Body.Position, true, player, 10, 180);
        // Shrinks the player to scale 0 over 0.1 s, then deactivates it and restores scale 1 and
        // right-facing, so it comes back at normal size.
        IEnumerator split = ZCUtility.CreateScaleToAction(player, true, player.transform, 0f, 0.1f, EaseType.normal);
        IEnumerator callback = ZCUtility.CreateCallbackAction(player, delegate () {
            player.gameObject.SetActive(false);
            ZCUtility.SetScale(player.transform, 1f);
            player.IsGoingRight = true;
        });
        
        IEnumerator actions = ZCUtility.CreateSequenceAction(player, true, new List<IEnumerator>() { split, callback }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        ZCUtility.StartAction(player, true, AnimationTags.ACTION_TAG_NO_ANIMATION, actions);
        // Runs alongside the shrink: Dead at once, then Revice after 5 s. It is started on the
        // GameController, not on the player whose GameObject the first sequence deactivates.
        IEnumerator deadAction = ZCUtility.CreateSequenceAction(player, true, new List<IEnumerator>()
        {
            ZCUtility.CreateCallbackAction(player, delegate () {
                player.Dead();
            }),
            ZCUtility.CreateDelayAction(player, true, 5f),
            ZCUtility.CreateCallbackAction(player, delegate () {
                player.Revice();
            })
        }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        ZCUtility.StartAction(SceneSingletonRequireExisting<GameController>.Instance, true, deadAction);
    }

    public static void Born(this Player  player , Vector2 pos)
    {
        // The player starts hidden and asleep with all five buttons disabled until the final
        // callback below.
        player.SetBodyAwake(false);
        player.setHealthBarVis(false);
        player.SetOpacity(0);
        player.Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item, false);
        GameObject gameobj = (GameObject)Resources.Load("GameObj/Droid");
        Droid droid = GameObject.Instantiate(gameobj).GetComponent<Droid>();
        // The Droid appears 70 units left of and 60 above the spawn point, at scale 2.
        Vector2 droidPos = new Vector2(pos.x - 70f, pos.y + 60f);

        ZCUtility.SetScale(droid, 2f);
        ZCUtility.SetPosition(droid, droidPos);

        FrontGraphicsHolder.sharedHolder().addBatchNodeItem(droid.gameObject, -1);
        droid.radarWaveAnimation();
        // Timeline from start: wait 1 s, fade the player in over 1 s, show the health bar at
        // opacity 0 and remove the droid, fade the bar in over 0.5 s, then at 2.5 s restore
        // controls and clear Invincible.
        IEnumerator showAction = ZCUtility.CreateSequenceAction(player, true, new List<IEnumerator>()
      {
        ZCUtility.CreateDelayAction(player, true, 1f),
        ZCUtility.CreateTweenFloat(player, true, "player", 0f, 1f, 1f, delegate (string key, float value)
        {
          player.SetOpacity(value);
        }, EaseType.normal),
        ZCUtility.CreateCallbackAction(player, delegate ()
        {
          player.setHealthBarVis(true);
          player._healthBar.SetOpacity(0f);
          droid.RemoveSelf();
        }),
        ZCUtility.CreateTweenFloat(player, true, "player", 0f, 1f, 0.5f, delegate (string key, float value)
        {
          player._healthBar.SetOpacity(value);
        }, EaseType.normal),
        ZCUtility.CreateCallbackAction(player, delegate ()
        {
          player.Control.setEnable((GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon) | GameInput.GameButton.Item, true);
          if (player.IsMyself)
          {
            SceneSingletonRequireExisting<GameCamera>.Instance.ISInstant = false;
          }
          player.Invincible = false;
        })
      }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        ZCUtility.StartAction(SceneSingletonRequireExisting<GameController>.Instance, true, showAction);
    }

    public static bool IsInvisible(this Player player)
    {
        // A HaystackGid of -1 is treated as not being in a haystack.
        return player.Invisible || player.HaystackGid != -1;
    }

    /// <summary>
    /// Precedence: the Invisible flag first, then haystack membership, else fully opaque. The local
    /// player only ever goes half-transparent, so it can still see itself. The method returns false
    /// on every path.
    /// </summary>
    public static bool CheckInvisible(this Player player)
    {
        if (player.Invisible)
        {
            if (player.IsMyself)
            {
                player.HalfTransparent(0f, false);
            }
            else
            {
                player.Transparent(0f, false);
                player.HideEffect();
            }
        }
        else if (player.HaystackGid != -1)
        {
            if (player.IsMyself)
            {
                player.HalfTransparent(0f, player.ISResidentEvil);
            }
            else if ((Player.myselfHaystackGid != -1) && (Player.myselfHaystackGid == player.HaystackGid))
            {
                player.HalfTransparent(0f, player.ISResidentEvil);
                if (player.BodyEnable)
                {
                    player.ShowEffect();
                }
            }
            else
            {
                player.Transparent(0f, player.ISResidentEvil);
                player.HideEffect();
            }
        }
        else
        {
            player.Opaque(0f);
            if (player.BodyEnable)
            {
                player.ShowEffect();
            }
        }
        return false;
    }

    public static void Invisible(this Player player)
    {
        player.Invisible = true;
        player.CheckInvisible();
    }

    /// <summary>
    /// Clearing the flag still leaves the haystack look if HaystackGid is set.
    /// </summary>
    public static void unInvisible(this Player player)
    {
        player.Invisible = false;
        player.CheckInvisible();
    }
}
