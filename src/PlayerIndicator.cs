/*
 * Screen-edge marker for another player. Each update projects the linked player's physics
 * position, scaled by PTM_RATIO, to screen pixels and clamps it 80 pixels inside the screen. It
 * hides the marker when the player is on screen and not invisible, converts the point to design
 * units centred on the screen, and aims the arrow at the player. Show scales the marker in from
 * 0.1 to 0.5.
 */
using System;
using System.Collections;
using TrueSync;
using UnityEngine;
using UnityEngine.UI;

public class PlayerIndicator : MonoBehaviour
{
	public Image _icon;

	public Image _arrow;

	[HideInInspector]
	public Player _linkPlayer;

	private int HaystackGid = -1;

	public void update(float detla)
	{
		if (this._linkPlayer != null)
		{
			float num = 80f;
			Camera main = Camera.main;
			TSVector2 position = this._linkPlayer.Body.Position;
			float x = position.X.AsFloat() * ZCPhysicHelper.PTM_RATIO;
			TSVector2 position2 = this._linkPlayer.Body.Position;
			Vector3 vector = main.WorldToScreenPoint(new Vector3(x, position2.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO));
			float num2 = 0f;
			float num3 = 0f;
			bool flag = false;
			bool flag2 = false;
			// Example on a 1920×1080 screen: x 2000 is not below 2000, so the marker is pinned at
			// 1840 and counts as off screen. An x of 500 gives 420 and counts as on screen.
			if (vector.x < -num)
			{
				num2 = num;
			}
			else if (vector.x < (float)Screen.width + num)
			{
				num2 = vector.x - 80f;
				flag = true;
			}
			else
			{
				num2 = (float)Screen.width - num;
			}
			// The vertical test uses height minus 80 and offsets upward by 80, so y 500 gives 580.
			if (vector.y < -num)
			{
				num3 = num;
			}
			else if (vector.y < (float)Screen.height - num)
			{
				num3 = vector.y + num;
				flag2 = true;
			}
			else
			{
				num3 = (float)Screen.height - num;
			}
			// The marker shows only for players that are off screen on either axis, or on screen
			// but invisible.
			if (flag && flag2)
			{
				if (PlayerUnitily.IsInvisible(this._linkPlayer))
				{
					base.gameObject.SetActive(true);
				}
				else
				{
					base.gameObject.SetActive(false);
				}
			}
			else
			{
				base.gameObject.SetActive(true);
			}
			float num4 = CommonConfig.designWidth / (float)Screen.width;
			float num5 = CommonConfig.designHeight / (float)Screen.height;
			// When the design size equals the screen size, x 1840 and y 580 become (880, 40).
			Vector2 vector2 = new Vector2((num2 - (float)(Screen.width / 2)) * num4, (num3 - (float)(Screen.height / 2)) * num5);
			ZCUtility.SetPosition(this, vector2);
			// The arrow's direction is from the indicator toward the player's screen point.
			ZCUtility.SetRotation(this._arrow, -Constants.RADIANS_TO_DEGREES * Mathf.Atan2((vector.y - num3) * num5, (vector.x - num2) * num4));
		}
	}

	public void Show()
	{
		ZCUtility.SetScale(this, 0.1f);
		base.gameObject.SetActive(true);
		// Coroutines still running on this component are stopped before the new scale-in starts.
		base.StopAllCoroutines();
		IEnumerator action = ZCUtility.CreateScaleToAction(this, false, base.transform, 0.5f, 0.15f, EaseType.SineInOut);
		ZCUtility.StartAction(this, false, action, null);
	}

	public void RemoveSelf()
	{
		this.HaystackGid = -1;
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
