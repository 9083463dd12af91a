/// <summary>
/// 游戏当前状态
/// </summary>
public class GameState {
  /// <summary>
  /// This is the only state the class holds. Nothing in this file sets it.
  /// </summary>
  public bool DiedMyself { get; set; }
}
