using UnityEngine;

/// <summary>
/// 渔网炮
/// </summary>
public class NetGun : Weapon
{
	
}
