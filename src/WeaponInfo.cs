using UnityEngine;

/// <summary>
/// A plain data holder for one weapon's bullet settings, such as sprite names, anchor, speed,
/// damage, scaling and push ratio; every field starts empty, zero or false.
/// </summary>
public class WeaponInfo {
	public string spriteBullet = string.Empty;
	public string spriteBulletStuck = string.Empty;
	public Vector2 bulletAnchorPoint = Vector2.zero;
	public float bulletVelocity = 0;
	public float damage = 0;
	public bool scaleBullet = false;
	public bool isCapturingNet = false;
	public float bulletScaleY = 0; // 子弹sprite的高度（无缩放）

	public float pushingPowerRatio = 0; // 推力系数
}
