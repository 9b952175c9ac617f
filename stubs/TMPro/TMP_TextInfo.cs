// Stand-in for TMPro.TMP_TextInfo (TextMesh Pro): layout facts of a text; only characterCount is kept.
namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
    }
}
