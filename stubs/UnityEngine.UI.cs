// Stand-in for Unity's UI module: the fields that the game's scripts use; nothing is drawn.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
    public Color color = new Color(1, 1, 1, 1);
}

public class Image : Component
{
    public Sprite sprite;
    public Color color = new Color(1, 1, 1, 1);
}

public class InputField : Component
{
    public string text = "";
}
