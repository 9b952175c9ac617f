// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour (Post-processing Stack v1): the camera component
// holding the profile; no image effect is applied.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
