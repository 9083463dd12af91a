/// <summary>
/// Integer z-order constants for players, enemies, projectiles, level objects and effects, ranging
/// from 4 to 20. Several share a value, such as PLAYER_FRONT and ZOMBIE_MOUNT at 10 or ZOMBIE and
/// HUMAN_ENEMY at 11, so these numbers alone do not order such objects against each other.
/// </summary>
internal class GraphicZOrders {
  public const int Z_ORDER_PLAYER_BACK = 9;
  public const int Z_ORDER_PLAYER_FRONT = 10;
  public const int Z_ORDER_ZOMBIE_MOUNT = 10;
	public const int Z_ORDER_ZOMBIE       = 11;
	public const int Z_ORDER_DEAD_BODY    = 7;
	public const int Z_ORDER_NET          = 12;
	public const int Z_ORDER_NET_CAPTURED_SOMETHING = 8;
	public const int Z_ORDER_HUMAN_ENEMY = 11;
	public const int Z_ORDER_BAIT = 8;
	public const int Z_ORDER_SPAWN_AREA = 6;
	public const int Z_ORDER_BULLET = 6;
	public const int Z_ORDER_ELEVATOR = 4;
	public const int Z_ORDER_SHIP_IN_FOREGROUND =  9 ;
	public const int Z_ORDER_SHIP_IN_BACKGROUND =  5;
	public const int Z_ORDER_LEVEL_OBJECT = 7;
	public const int Z_ORDER_EDIBLE_ITEM = 8;
	public const int Z_ORDER_SHIP_BACK =  4;
	public const int Z_ORDER_LEVEL_OBJECT_BOX =  8;
	public const int Z_ORDER_LEVEL_OBJECT_PLATFORM =  6 ;
  public const int Z_ORDER_LEVEL_OBJECT_PLATFORM_MOTOR = 5;
  public const int Z_ORDER_TURRET = 12;
	public const int Z_ORDER_FRONT_SPRITE = 20 ;
  public const int Z_ORDER_TRAP = 8;
  public const int Z_ORDER_BALLOON = 8;
}
