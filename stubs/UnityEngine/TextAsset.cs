// Stand-in for UnityEngine.TextAsset (Unity is not here; see README): a .json or .txt file under Resources/.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }

        public override string ToString() { return text; }
    }
}
