namespace game
{
  /// <summary>
  /// An event put off until the screen holding it closes; SubForm keeps one as a field.
  /// </summary>
  public class DelayEvent
  {
  }
}
