// Stand-in for Steamworks.GameOverlayActivated_t (Steamworks.NET): the overlay callback data (1 = overlay shown).
namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}
