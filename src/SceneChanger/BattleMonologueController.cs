using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class to handle battle monologues to empower the player in the battle
/// </summary>
public class BattleMonologueController : MonoBehaviour {

    public GameObject battleInterfaceInstance;

    protected InputController inputController; //save controller UI
    public GameObject keyboardUI;
    public GameObject controllerUI;
    protected Coroutine monologueBubble; //save started coroutine, so if an event is triggered while monologueBubble is not null, the event will be saved to be showed later.
    public GameObject bubbleInstance;
    protected int currentInputMode; //used to show corresponding button in the UI - 0 -> saved for keyboard - 1 -> saved for controller - 2 -> both of them

    public GameObject continueDialogueButtonPosition; //save where to show the continue dialogue button in order to pass the current sentence
    protected bool continueButtonSet = false; //used to know if ContinueButton is on screen or not
    protected bool battlePaused = false; //used to know if battle is paused for tutorial or not
    protected bool showNextSentence = false; //used to know if we need to show the next sentence when battle is paused

    protected float timeToShowMessage = 5f; //seconds a sentence stays on screen when the battle is not paused

    /// <summary>
    /// A struct to save which sentences are waiting to be showed until a courntine ends
    /// </summary>
    public struct BattleSentencesLeft
    {
        public string talker;
        public string sentence;
        public bool pause;
    }
    public List<BattleSentencesLeft> sentencesLeft; //Saves all the sentences waiting to be showed

    // Use this for initialization
    void Start () {
        inputController = InputController.current;
        sentencesLeft = new List<BattleSentencesLeft>();
    }
	
	// Update is called once per frame
	void Update () {
        //If no sentence is being showed and there are sentences waiting to be showed, the next sentence is showed
        if (monologueBubble == null && sentencesLeft != null && sentencesLeft.Count > 0)
        {
            // Only dequeues while no bubble is running, so queued sentences show one at a time in
            // arrival order.
            ShowSentence(sentencesLeft[0].talker, sentencesLeft[0].sentence, sentencesLeft[0].pause);
            sentencesLeft.RemoveAt(0);
        }
	}


    /// <summary>
    /// Show a sentence spoken for the character specified. If a sentence is being showed, the new sentence will be saved to be showed later.
    /// </summary>
    /// <param name="talker">String that indicates the name of the character saying it.</param>
    /// <param name="sentence">String that indicates what the character says.</param> 
    /// <param name="isPausingCombat">Bool that indicates if when showing this sentence, the battle will be paused until the player presses the button to move on with the sentence.</param>
    public void ShowSentence(string talker, string sentence, bool isPausingCombat)
    {
        if (monologueBubble ==null)
        {
            // Queued sentences keep their raw talker and are localized here when they come back
            // through this method.
            talker = LocalizedText.LocalizeCode(talker);

            battlePaused = isPausingCombat;

            // continueButtonSet keeps the button image from being added again across consecutive
            // pausing sentences, and removes it once when a non-pausing sentence follows.
            if (battlePaused && !continueButtonSet)
            {
                InputController.current.SetButtonImage("BattleContinueDialogueButton", continueDialogueButtonPosition, InputController.InputButtonType.WorldAction, true, true);
                continueButtonSet = true;
            }
            else if(!battlePaused && continueButtonSet)
            {
                InputController.current.RemoveButtonImage("BattleContinueDialogueButton");
                continueButtonSet = false;
            }

            // The board's tutorial pause follows the flag of the sentence now shown.
            battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().board.tutorialPause = battlePaused;

            monologueBubble = StartCoroutine(ShowBubble(talker, sentence));
        }
        else
        {
            BattleSentencesLeft sentenceInfo = new BattleSentencesLeft { talker = talker, sentence = sentence, pause = isPausingCombat };
            sentencesLeft.Add(sentenceInfo);
        }
    }
    /// <summary>
    /// Indicate that the battle, currently paused for a tutorial sentence, can move to the next sentence.
    /// </summary>
    public void ShowNextSentence()
    {
        if (battlePaused)
        {
            // A request with nothing showing or queued is dropped. ShowBubble consumes the flag.
            if ((sentencesLeft != null && sentencesLeft.Count > 0) || monologueBubble !=null)
            {
                showNextSentence = true;
            }
            
        }
    }
    /// <summary>
    /// Coroutine to manage how much time are bubbles showed.
    /// </summary>
    /// <param name="talker">String to indicate character name</param>
    /// <param name="sentence">String to indicate sentence spoken</param>
    /// <returns></returns>
    private IEnumerator ShowBubble(string talker, string sentence)
    {
        if (bubbleInstance != null)
        {
            //initialize everything

            bubbleInstance.SetActive(true);

            ShowDialogueLine(talker, sentence, bubbleInstance);

            // showed is only cleared by the timeout. A paused bubble leaves through the break
            // instead, and its timer never advances.
            bool showed = true;
            float timeCounter = 0;

            //for an standard amount of time, the bubble will show the information needed and wait until button is pushed
            while (showed)
            {
                if (battlePaused)
                {
                    if (showNextSentence)
                    {
                        showNextSentence = false;
                        break;
                    }
                }
                else
                {
                    timeCounter += Time.deltaTime;
                    if (timeCounter > timeToShowMessage)
                    {
                        showed = false;
                    }
                }
               

                yield return null;
            }
            //after the time ends, the bubble disables and the coroutine finished
            bubbleInstance.SetActive(false);

            // The pause is only lifted once the queue is empty. Otherwise the next sentence's own
            // flag decides it in ShowSentence.
            if (battlePaused && sentencesLeft !=null && sentencesLeft.Count <=0)
            {
                battlePaused = false;
                battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().board.tutorialPause = battlePaused;
            }

        }
        // Clearing this lets Update start the next queued sentence on a later frame.
        monologueBubble = null;
    }


    /// <summary>
    /// Initializes the bubble information.
    /// </summary>
    /// <param name="talker">String that indicates the name of the character saying it.</param>
    /// <param name="sentence">String that indicates what the character says.</param> 
    /// <param name="bubble">bubbleInstance in which the character will be dialoguing.</param>
    private void ShowDialogueLine(string talker, string sentence, GameObject bubble)
    {
        Text showText = bubble.transform.Find("Text").GetComponent<Text>();
        showText.text = sentence;

        // Runs after the text is assigned, so it acts on the new sentence rather than the previous
        // one.
        bubble.transform.Find("Text").GetComponent<LocalizedText>().LocalizeText();

        Text showTalker = bubble.transform.Find("Name").GetComponent<Text>();
        showTalker.text = talker;

    }

    //disable the continue button on screen when this script is destroyed
    public void OnDestroy()
    {
        InputController.current.RemoveButtonImage("BattleContinueDialogueButton");
    }
}
