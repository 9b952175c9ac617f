// Stand-in for UnityEngine.PostProcessing.PostProcessingProfile (Post-processing Stack v1): the asset holding one
// model per effect; plain data, so Instantiate(profile) deep-copies it.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
        public BloomModel bloom = new BloomModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public VignetteModel vignette = new VignetteModel();
        public DitheringModel dithering = new DitheringModel();
        public FogModel fog = new FogModel();

        public PostProcessingProfile() { }
    }
}
