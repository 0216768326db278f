// Stand-in for Unity's UI: texts and images with a colour.
namespace UnityEngine.UI;

public class Graphic : Component
{
    public Color color = new(1, 1, 1);
}

public class Text : Graphic
{
    public string text;
}

public class Image : Graphic
{
}
