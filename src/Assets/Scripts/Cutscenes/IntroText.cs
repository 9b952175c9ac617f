/*
 * Starts a fade on the first music track in Awake, then in Start hands straight over to the world:
 * the camera override is lifted, the world mixer is played and the state machine moves to
 * NodeWorld. ShowText and the fade helpers put a line from the text array on introText, fade
 * direct Text children in or out with CrossFadeAlpha and reset the per-line timer.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IntroText : MonoBehaviour
{
     public string[] SPA;
    public string[] ENG;
    private string[] text;
    public float textTime;
    public float _textTime;
    public float fadeDuration;
    private Text introText; 
    private int introTextIndex;
    private bool fadingOut;

    private bool toGame;
   
    void Awake()
    {
        // The fade runs as a coroutine on this component.
        StartCoroutine(AudioController.audioFadeOutToMin(AudioController.current.musicAudio[0], 1, 0));
    }
    void Start()
    {
       

        // Start goes straight to the world, so no line is shown on this path.
        FadeToGame();
      
    
    }
    void Update()
    {  

    }

    void ShowText(int textIndex)
    {
        
        // textIndex must be inside the text array, and the line is set before the fade-in starts.
        introText.text = text[textIndex];


        FadeIn(transform);

       
       // Resets the per-line timer and clears fadingOut so a later FadeOut can run again.
       _textTime = textTime;

        fadingOut = false;

    }

    void FadeIn(Transform objectToFade)
    {
       
        if (objectToFade.childCount > 0)
        {

            foreach (Transform child in objectToFade)
            {


                if (child.GetComponent<Text>() != null)
                    {

                        // -------FADE IN COMPONENT--------------
                        Text faded = child.GetComponent<Text>();
                        faded.canvasRenderer.SetAlpha(0.0f);
                        faded.CrossFadeAlpha(1, fadeDuration, true);
                    
                 


                    }

                
           
            }
    
        } 
       
        
        
    }

    void FadeOut(Transform objectToFade)
    {
        fadingOut = true;

        if (objectToFade.childCount > 0)
        {
          
            foreach (Transform child in objectToFade)
            {
                
                   if (child.GetComponent<Text>() != null)
                    {

                        // -------FADE OUT COMPONENT--------------
                        Text faded = child.GetComponent<Text>();
                        faded.canvasRenderer.SetAlpha(1.0f);
                        faded.CrossFadeAlpha(0, fadeDuration, true);
                    
                 


                    }
                
                
            
            }
        
        }
    }

    void FadeToGame()
    {
        GameInfo.current.isCameraOverridden = false;
        toGame = true;
        //canvi del group de d'audio per tal que la cançons s'escuchin
        AudioController.current.WorldMixerPlay();
        FSM.currentState.ChangeState(FSM.State.NodeWorld);
        
    }



}
