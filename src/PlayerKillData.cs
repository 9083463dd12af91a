/*
 * Holds one player's kill count, kill streak, deaths and last-kill frame.
 */
using UnityEngine;

public class PlayerKillData {
    public int numOfPlayerKill;
	public int continuousKill;
    public int numOfDeath;
    public uint lastKillFrame;

    public PlayerKillData() {
    }
}
