/*
 * Collects the live humanoids and hazards whose fixtures overlap a box, through a static callback
 * that is handed to the physics world's QueryAABB. A lazily created shared instance holds the two
 * result lists. A caller must call Reset before each query and then read GetActors and GetHazards
 * afterwards. The lists are returned by reference and reused across queries, so their contents are
 * only valid until the next Reset.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using FarseerPhysics.Dynamics;

public class FlameAABBCallBack
{
	private static FlameAABBCallBack instance;
	
	private List<Humanoid> actorList = new List<Humanoid>();
	private List<Hazard> hazardList = new List<Hazard>();

	public FlameAABBCallBack ()
	{
		
	}
	
	public static FlameAABBCallBack Instance 
	{
		get 
		{
			if (instance == null)
			{
				instance = new FlameAABBCallBack();
			}
			return instance;
		}
	}

	public void Reset()
	{
		actorList.Clear();
		hazardList.Clear();
	}
	
	public List<Humanoid> GetActors()
	{
		return actorList;
	}
	
	public List<Hazard> GetHazards()
	{
		return hazardList;
	}
	
	/// <summary>
	/// Always returns true, so the query keeps visiting every overlapping fixture. The Contains
	/// checks stop an actor with several overlapping body parts, or a body with several fixtures,
	/// from being listed twice.
	/// </summary>
	public static bool AABBCallback(Fixture fixture)
	{

		Body body = fixture.Body;
		
		if (body.UserData != null)
		{
			if (body.UserData is ActorBodyPart)
			{
				ActorBodyPart bodyPart = (ActorBodyPart)body.UserData;
				Humanoid actor = bodyPart.Owner as Humanoid;
				
				if (!actor.IsDead)
				{
					if (!Instance.actorList.Contains(actor))
					{
						Instance.actorList.Add(actor);
					}					
				}
			}
			else if (body.UserData is Hazard)
			{
				Hazard hazard = (Hazard)body.UserData;
				
				if (hazard.Alive)
				{
					if (!Instance.hazardList.Contains(hazard))
					{
						Instance.hazardList.Add(hazard);
						
					}					
				}
			}
		}
		
		return true;
	}

	public static Func<Fixture, bool> FlameAABBFunction = AABBCallback;
}
