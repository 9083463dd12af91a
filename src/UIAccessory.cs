/*
 * UpdateUI moves this element to its Owner's position plus p_offset; callers supply each call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAccessory : MonoBehaviour {
  [HideInInspector]
  public GameObject Owner;
  public Vector2 p_offset = new Vector2(0, 0);

  public virtual void UpdateUI(float delta) {
    ZCUtility.SetPosition(this, new Vector2(ZCUtility.GetPositionX(Owner) + p_offset.x, ZCUtility.GetPositionY(Owner) + p_offset.y));
  }
}
