// Stand-in for Unity's UI: plain holders, since there is no renderer.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
    }
}
