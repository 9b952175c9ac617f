// Stand-in for BlendModes.BlendMode (the vendored "Blend Modes" asset, whose enum file is missing): the modes the game names (Normal).
namespace BlendModes
{
    public enum BlendMode
    {
        Normal
    }
}
