/// <summary>
/// A 10x10 board centred on the screen: the top-left cell at (startX, startY), cells stepUp apart.
/// </summary>
public class GameController
{
    public static float stepUp = 64f;
    public static float startX = -4.5f * stepUp;
    public static float startY = 4.5f * stepUp;
}
