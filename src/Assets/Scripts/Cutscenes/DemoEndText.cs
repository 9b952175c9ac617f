/*
 * Shows an end-of-demo text block. Child Text elements fade in at Start. After textTime seconds,
 * or sooner if the player presses the world action button, every child Text and Image fades out.
 * Input is released two seconds in, and the skip is only accepted from then on. The fadingOut
 * flag, set inside FadeOut, keeps the fade-out from restarting.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoEndText : MonoBehaviour
{
   private string SPA;
    private string ENG;
    private string text;
    public float textTime;
    private float _textTime;
    public float fadeDuration;
    private Text introText; 
    private int introTextIndex;
    private bool fadingOut;

    private bool toGame;

    private bool overridenEnd;
   
   
    void Start()
    {
        _textTime = textTime;
        fadingOut = false;
       

        FadeIn(transform);
        
    
    }

    // Update is called once per frame
    void Update()
    {  


        if(_textTime > 0)
        {
            _textTime -= Time.deltaTime;
        }
        else if(!fadingOut)         // if the time has passed
        {

            FadeOut(transform);


        }

        // With textTime 8, for example, input is released once _textTime drops below 6, two
        // seconds after Start.
        if( _textTime < textTime - 2 && !overridenEnd)  // when i want the player to start playing
        {
            overridenEnd = true;
            GameInfo.current.isInputOverridden = false;

        }

        if(InputController.current.playerInput.worldAction.buttonDown && _textTime < textTime - 2) // give the player a chance to skip the intro if he/she so chooses.
        {
            // Zeroing the timer makes the next Update start the fade-out.
            _textTime = 0;
            
        }

        
    }

    void ShowText()
    {



    }

    void FadeIn(Transform objectToFade)
    {
       
        if (objectToFade.childCount > 0)
        {

            // Only direct children are visited, and each Text starts at alpha 0 and cross-fades to
            // 1 over fadeDuration, ignoring time scale.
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
                        // Setting alpha to 1 first makes the fade always start from fully opaque.
                        faded.canvasRenderer.SetAlpha(1.0f);
                        faded.CrossFadeAlpha(0, fadeDuration, true);
                    
                 


                    }

                    // Unlike FadeIn, this also fades Image children.
                    if (child.GetComponent<Image>() != null)
                    {

                        // -------FADE OUT COMPONENT--------------
                        Image faded = child.GetComponent<Image>();
                        faded.canvasRenderer.SetAlpha(1.0f);
                        faded.CrossFadeAlpha(0, fadeDuration, true);
                    
                 


                    }
                
                
            
            }
        
        }
    }

}
