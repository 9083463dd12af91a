/*
 * Keeps the scene's actor list and a player map keyed by id, and runs their per-frame hooks for
 * LogicFrame. UpdatePlayerAI drives robot players, PreUpdate runs before the physics step and
 * PostUpdate after it. AddPlayer puts a player in both collections, so it gets the actor hooks as
 * well as the player ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorManager : SceneSingletonRequireExisting<ActorManager> {

  private List<Actor> actors = new List<Actor>();
  private Dictionary<int, Player> players = new Dictionary<int, Player>();
  private List<Player> deadPlayer = new List<Player>();
  public List<Actor> Actors {
    get { return actors; }
  }
  public bool IsAIchangedAtCurrentFrame;

  public Player SelfPlayer() {
    foreach (var p in players.Values) {
      if (p.IsMyself) return p;
    }
    return null;
  }

  public Player GetPlayer(int pid) {
    Player player = null;
    if (players.TryGetValue(pid, out player)) {
      return player;
    }
    return null;
  }

  public void UpdatePlayerAI() {
    var it = players.GetEnumerator();
    while (it.MoveNext()) {
      var p = it.Current.Value;
      if (p.IsRobot) {
        p.AIControl.UpdatePlayerAI();
      }
    }
  }

  public void PreUpdate() {
    var it = players.GetEnumerator();
    while (it.MoveNext()) {
      var p = it.Current.Value;
      p.PreUpdate();
      GameLayer.Instance.levelAreasUpdete(p);
    }

    for (int i = 0; i < actors.Count; i++) {
      var actor = actors[i];
      // LogicFrame calls PreUpdate before stepping the world, so this holds the Y velocity left by
      // the previous step.
      actor.LastFallingSpeed = actor.Body.LinearVelocity.Y;
      Humanoid human = actor as Humanoid;
      if (human != null) {
        human.UpdateUpperBodyRotationAndScale();
      }
    }
  }

  public void PostUpdate() {
    for (int i = 0; i < actors.Count; i++) {
      actors[i].PostUpdate();
    }
  }

  public void AddPlayer(int pid, Player player) {
    // A repeated pid overwrites the map entry, but the player is appended to actors again.
    actors.Add(player);
    players[pid] = player;
  }

  public List<Player> GetAllPlayers() {
    // Returns a copy, so changing the result does not touch the map.
    return new List<Player>(players.Values);
  }
}
