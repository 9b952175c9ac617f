// Indices of Odritum's audio sources (the AudioSources of its "OdritumAudio" child, in this order).
namespace Assets.Scripts.Communication
{
    public enum EAudioOdritum { barridoSFX, temblor, baluarte, huida, offAura, deffAura, castigoArmas, castigoArmadura, recDan, death }
}
