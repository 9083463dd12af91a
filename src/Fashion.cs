/*
 * Dresses a character in a costume object. AttachToObject parents the costume under the owner,
 * moves each listed accessory child onto a named owner transform, and swaps sprites between paired
 * renderers. unAttach reverses those steps and destroys the costume. FashionAccessory is the data
 * asset listing the accessories and sprite-swap pairs. unAttach needs the same Owner and _Fashion
 * that AttachToObject used, because it looks up the same paths to swap the sprites back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// name is a child of the costume and parentName is a path under the owner that it moves to. In
/// positon, x and y are applied locally and z as world depth.
/// </summary>
[System.Serializable]
public class Accessory
{
	public string name = System.String.Empty;
	public string parentName = System.String.Empty;
	public Vector3 positon;
}

/// <summary>
/// Pairs an owner transform path with a costume child whose sprites AttachToObject swaps.
/// </summary>
[System.Serializable]
public class RePlaceTex
{
	public string componnentName = System.String.Empty;
	public string name = System.String.Empty;
}

public class FashionAccessory : ScriptableObject
{
	public string FashionName;
	public List<Accessory> accessorys = new List<Accessory>();

	public List<RePlaceTex> replacesTexs = new List<RePlaceTex>();
}

public class Fashion : MonoBehaviour
{
	public GameObject Owner = null;
	public FashionAccessory _Fashion;
	public bool IsHideAntennaBall = false;
	[HideInInspector]
	public List<GameObject> _AccessoryObj = new List<GameObject>();

	void Start()
	{

	}
	public void AttachToObject(GameObject Object)
	{
		Owner = Object;
		transform.parent = Owner.transform;

		EffectUtil.setRenderLayerWtihChildren(gameObject, Owner.layer);
		//Attach accessorys
		for (int i = 0; i < _Fashion.accessorys.Count; i++)
		{
			// A missing accessory child is skipped; a missing parent path makes Find return null,
			// which moves the child to the scene root.
			Transform newParent = Owner.transform.Find(_Fashion.accessorys[i].parentName);
			Transform self = transform.Find(_Fashion.accessorys[i].name);
			if (self)
			{
				self.parent = newParent;
				_AccessoryObj.Add(self.gameObject);
				// x and y are set relative to the new parent while z is set in world space, so the
				// listed z is an absolute depth.
				self.localPosition = new Vector3(_Fashion.accessorys[i].positon.x, _Fashion.accessorys[i].positon.y, self.localPosition.z);
				self.position = new Vector3(self.position.x, self.position.y, _Fashion.accessorys[i].positon.z);
			}
		}
		//ReplaceTexs
		for (int i = 0; i < _Fashion.replacesTexs.Count; i++)
		{
			// Unlike accessories, both paths must exist and carry a SpriteRenderer. Swapping
			// instead of copying leaves the owner's original sprite on the costume child, so
			// unAttach can swap it back.
			Transform newParent = Owner.transform.Find(_Fashion.replacesTexs[i].componnentName);
			Transform self = transform.Find(_Fashion.replacesTexs[i].name);

			SpriteRenderer newSpriteRenderer = newParent.gameObject.GetComponent<SpriteRenderer>();
			SpriteRenderer oldSpriteRenderer = self.gameObject.GetComponent<SpriteRenderer>();

			var oldTex = oldSpriteRenderer.sprite;
			oldSpriteRenderer.sprite = newSpriteRenderer.sprite;
			newSpriteRenderer.sprite = oldTex;
		}
		//Special case Alian hide AntennaBall
		if(IsHideAntennaBall)
		{
			// Each antenna piece is hidden only if it is found.
			Transform left = Owner.transform.Find("upperBodyContainer/alienAntennaBallLeft");
			Transform leftparent = Owner.transform.Find("upperBodyContainer/alienAntennaLineLeft");
			Transform right = Owner.transform.Find("upperBodyContainer/alienAntennaBallRight");
			Transform rightparent = Owner.transform.Find("upperBodyContainer/alienAntennaLineRight");
			if (left)
				left.gameObject.SetActive(false);
			if (leftparent)
				leftparent.gameObject.SetActive(false);
			if (right)
				right.gameObject.SetActive(false);
			if (rightparent)
				rightparent.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Swapping the same pairs a second time restores the original sprites, so this must run with
	/// the Owner and _Fashion used when attaching.
	/// </summary>
	public void unAttach()
	{
		for (int i = 0; i < _AccessoryObj.Count; i++)
		{
			// Returning accessories under this object means they are destroyed along with it at
			// the end.
			_AccessoryObj[i].transform.parent = transform;
		}
		for (int i = 0; i < _Fashion.replacesTexs.Count; i++)
		{
			Transform originalParent = Owner.transform.Find(_Fashion.replacesTexs[i].componnentName);
			Transform self = transform.Find(_Fashion.replacesTexs[i].name);
			self.SetParent(transform);
			SpriteRenderer originalSpriteRenderer = originalParent.gameObject.GetComponent<SpriteRenderer>();
			SpriteRenderer newSpriteRenderer = self.gameObject.GetComponent<SpriteRenderer>();

			var oldTex = newSpriteRenderer.sprite;
			newSpriteRenderer.sprite = originalSpriteRenderer.sprite;
			originalSpriteRenderer.sprite = oldTex;
		}
		//Special case Alian hide AntennaBall
		Transform leftBall = Owner.transform.Find("upperBodyContainer/alienAntennaBallLeft");
		Transform leftLine = Owner.transform.Find("upperBodyContainer/alienAntennaLineLeft");
		Transform rightBall = Owner.transform.Find("upperBodyContainer/alienAntennaBallRight");
		Transform rightLine = Owner.transform.Find("upperBodyContainer/alienAntennaLineRight");
		if (leftBall)
			leftBall.gameObject.SetActive(true);
		if (leftLine)
			leftLine.gameObject.SetActive(true);
		if (rightBall)
			rightBall.gameObject.SetActive(true);
		if (rightLine)
			rightLine.gameObject.SetActive(true);
		
		// Unity's Destroy takes effect at the end of the frame, after this method returns.
		GameObject.Destroy(gameObject);

	}
	void Update()
	{

	}
}
