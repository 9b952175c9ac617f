// Stand-in for UnityEngine.FontStyle (Unity engine): the style values UI Text takes.
namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2 }
}
