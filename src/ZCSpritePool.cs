/*
 * Looks up sprites by string key; the pool is loaded from a resource prefab the first time
 * Instance is read. init copies the inspector-edited spritePoolList into a dictionary, and
 * GetSpriteWithKey reads only that dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct SpritePoolItem{
	public string key;
	public Sprite sprite;
	public SpritePoolItem(string key,Sprite sprite){
		this.key = key;
		this.sprite = sprite;
	}
}

public class ZCSpritePool : MonoBehaviour {

	static ZCSpritePool instance;
	public static ZCSpritePool Instance
	{
		get{
			if(instance == null)
			{
				instance = Resources.Load<ZCSpritePool> ("res/SpritePool");
				instance.init ();

			}
			return instance;
		}
	}

	//手动序列化，方便unity控制台操作
	public List<SpritePoolItem> spritePoolList = new List<SpritePoolItem>();
	Dictionary<string, Sprite> spritePool = new Dictionary<string, Sprite>();

	public Material publicMaterial;

	public void init(){

		spritePool.Clear ();
		for(int i=0;i<spritePoolList.Count;i++){
			// Dictionary.Add throws on a repeated key, so keys in spritePoolList must be unique.
			spritePool.Add (spritePoolList[i].key,spritePoolList[i].sprite);
		}
	}

	public void ClearAllSprite()
	{
		spritePool.Clear ();
	}

	/// <summary>
	/// Changes only spritePoolList and replaces any entry with the same key; GetSpriteWithKey sees
	/// the change only after init runs again.
	/// </summary>
	public void PutSprite(string key,Sprite sprite){
		int index = spritePoolList.FindIndex (x => x.key == key);
		if (index != -1) {
			Debug.LogWarning (string.Format ("SpritePool Already Have Key : {0}", key));
			spritePoolList[index] = new SpritePoolItem(key,sprite);
			return;
		}
	 	spritePoolList.Add (new SpritePoolItem(key,sprite));

	}
	public Sprite GetSpriteWithKey(string key)
	{
		// An unknown key logs an error and returns null.
		if (spritePool.ContainsKey (key)==false) {
			DebugUtil.Error (string.Format ("SpritePool Can't Find Sprite : {0}", key));
			return null;
		}
		return spritePool[key];
	}
}
