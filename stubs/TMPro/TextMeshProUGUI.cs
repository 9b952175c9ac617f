// Stand-in for TMPro.TextMeshProUGUI (TextMesh Pro): the UI text component; everything lives in TMP_Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
