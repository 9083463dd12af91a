/*
 * Plays named animations from the ZCAnimations list on the Humanoid attached to the same object,
 * and keeps a name-keyed table of the ones currently running. PlayAnimationWithAnimationName looks
 * up the entry and stops actions by tag. It then starts a coroutine built by the Humanoid, with a
 * callback that removes the name from the table through RemoveAnimationWithAnimationName.
 * StopAnimationWithAnimationName uses that table to stop a running animation by its tag. For
 * waypoint animations it also stops the limb's AnimationPoint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class AnimationController : MonoBehaviour {
	
	private Humanoid currentHumanoid;
	[HideInInspector]
	public Humanoid CurrentHumanoid
	{
		get
		{
			if(currentHumanoid == null)
			{
				currentHumanoid = GetComponent<Humanoid>();
			}
			
			return currentHumanoid;
		}
	}
    public List<int> animationIndex = new List<int>();
    public bool PlayAnimationInEditor;

    Dictionary<string, ZCAnimation> currentPlayedAnimation = new Dictionary<string, ZCAnimation>();
	public List<AnimationsInDictionary> ZCAnimations = new List<AnimationsInDictionary> ();
	
	// Use this for initialization
	void Start () {
	}

    public bool PlayAnimationWithAnimationName(string name, bool inLogicFrame = true)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        // Find returns the first entry whose name matches, so an entry later in the list with the
        // same name is never played.
        var tryToPlayAnimation = this.ZCAnimations.Find((currentAnimation) => 
        {
            return currentAnimation.animationName == name;
        });
        if (tryToPlayAnimation != null)
        {
            // A name already in the table is treated as still running, so its own tag is stopped
            // before restarting. Adding it again would make Dictionary.Add throw on the duplicate
            // key.
            if (!currentPlayedAnimation.ContainsKey(tryToPlayAnimation.animationName))
            {
                currentPlayedAnimation.Add(tryToPlayAnimation.animationName, tryToPlayAnimation.currentAnimation);
            }
            else
            {
                ZCUtility.StopActionWithTag(
                    this.CurrentHumanoid, 
                    tryToPlayAnimation.currentAnimation.animationTag
                );
            }
            // Tags listed in stopAnimationTag are stopped on every play, whether the name was new
            // or already present.
            ZCUtility.StopActionWithTags(
                this.CurrentHumanoid, 
                tryToPlayAnimation.currentAnimation.stopAnimationTag
            );
            
            ZCUtility.StartAction(
                this.CurrentHumanoid,
                inLogicFrame,
                tryToPlayAnimation.currentAnimation.animationTag,
                this.CurrentHumanoid.CreateCoroutineWithAnimation(tryToPlayAnimation.currentAnimation),
				() =>{
				// When ZCUtility invokes this callback, the name leaves the table, so the next
				// play of it takes the Add branch again.
				RemoveAnimationWithAnimationName(tryToPlayAnimation.animationName);
			});
            return true;
        }
        else
        {
            return false;
        }
    }


    public void StopAnimationWithAnimationName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        if (currentPlayedAnimation.ContainsKey(name))
        {
            var currentAnimation = currentPlayedAnimation[name];
            ZCUtility.StopActionWithTag(this.CurrentHumanoid, currentAnimation.animationTag);
			if(currentAnimation.animationType == AnimationType.WayPoint)
			{
				ZCAnimationWayPoint currentWayPointAnimation = currentAnimation as ZCAnimationWayPoint;
				if(currentWayPointAnimation != null)
				{
					currentHumanoid.GetAnimationPointByLimb(currentWayPointAnimation.limbs).StopAnimation();
				}
			}
        }
    }

    /// <summary>
    /// Missing names are ignored, so removing the same name twice does nothing.
    /// </summary>
    protected void RemoveAnimationWithAnimationName(string name)
    {
        if (currentPlayedAnimation.ContainsKey(name))
        {
            currentPlayedAnimation.Remove(name);
		}
	}

	
}
