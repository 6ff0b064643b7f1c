// Stand-in for the Unity engine: UnityEngine.TextAsset, a text file asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";

        public TextAsset() { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }

        public override string ToString() { return m_Text; }
    }
}
