/*
 * Shows the speaking character's portrait during dialogue. ShowTalkerImage turns a speaker name
 * into one of the assigned sprites and stores it in activeSprite. Update copies that choice onto
 * the picture Image every frame. The picture and its frame are opaque when a sprite is set and
 * fully transparent when it is not, so callers only set the speaker and the visuals follow on the
 * next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowCharacterImage : MonoBehaviour
{
    //Sprites List
    public Sprite GalinaSprite;
    public Sprite StalosSprite;
    public Sprite BeraniSprite;
    public Sprite LoruncSprite;
    public Sprite ArdaliaSprite;
    public Sprite RorySprite;
    public Sprite ProMaquinaSprite;
    public Sprite VirnoySprite;
    public Sprite VirginiaSprite;
    public Sprite QuivaluinSprite;
    public Sprite IquiesSprite;

    public Sprite activeSprite;
    public Image picture;
    public Image frame;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector value of picture with the Image on this same GameObject, so that
        // component must be the one drawing the portrait.
        picture = GetComponent<Image>();
    }

    public void Update()
    {
        if (activeSprite != null)
        {
            frame.color = new Color(1, 1, 1, 1);
            picture.sprite = activeSprite;
            picture.color = new Color(1, 1, 1, 1);
        }
        else
        {
            // The previous sprite stays assigned; zero alpha on both images is what hides it.
            frame.color = new Color(0, 0, 0, 0);
            picture.color = new Color(0, 0, 0, 0);
        }
    }

    //Method to set the sprite in
    public void ShowTalkerImage(string talker)
    {

        switch (talker)
        {
            //NPCs
            case "Galina":
                activeSprite = GalinaSprite;
                break;
            case "Stalos":
                activeSprite = StalosSprite;
                break;
            case "Berani":
                activeSprite = BeraniSprite;
                break;
            case "Lorunc":
                activeSprite = LoruncSprite;
                break;
            case "Ardalia":
                activeSprite = ArdaliaSprite;
                break;
            case "Rory":
                activeSprite = RorySprite;
                break;
            case "ProMaquina":
                activeSprite = ProMaquinaSprite;
                break;
            case "Virnoy":
                activeSprite = VirnoySprite;
                break;
            case "Virginia":
                activeSprite = VirginiaSprite;
                break;
            case "Quivaluin":
                activeSprite = QuivaluinSprite;
                break;
            // Different spellings of a name resolve to the same sprite, so either form in the
            // dialogue data works.
            case "Quiva'luin":
                activeSprite = QuivaluinSprite;
                break;
            case "Ivanquil":
                activeSprite = QuivaluinSprite;
                break;
            case "Iquies":
                activeSprite = IquiesSprite;
                break;
            case "Íquies":
                activeSprite = IquiesSprite;
                break;
            // An unknown or empty name clears the sprite, which makes Update hide both the
            // portrait and its frame.
            default:
                activeSprite = null;
                break;
        }
    }
}
