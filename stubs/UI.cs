// Stand-in for the Unity engine: the UI text the scripts write, with nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0);
    }
}
