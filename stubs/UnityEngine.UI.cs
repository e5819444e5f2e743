// Stand-in for Unity's UI components: the fields the scripts set and read, and what `show` prints of them.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
    public override string ToString() => "\"" + text + "\"";
}

public class Toggle : Component
{
    public bool isOn = true;
    public override string ToString() => isOn ? "on" : "off";
}

public class Button : Component
{
    public bool interactable = true;
    public override string ToString() => interactable ? "" : "not interactable";
}

public class Image : Component
{
    public Color color = new Color(1, 1, 1, 1);
    public Sprite sprite;
    public float fillAmount = 1;
    public override string ToString() =>
        (sprite?.name + (color.a < 1 ? " dimmed" : "") + (fillAmount < 1 ? " fill " + fillAmount : "")).Trim();
}
