/*
 * Shows a single on-screen message from a prefab loaded in Start. The static Show calls destroy
 * any current display and create a new one that destroys itself after 6 seconds. Each Show sets
 * the button and localisation code on its SystemMessageControl. The MoveDisplay coroutine slides
 * the display along a curve and then chains into FadeDisplay, which clears the helper button
 * images, fades the display and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SystemMessage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, giving static callers a scene object to run coroutines on.
    /// </summary>
    public static SystemMessage instance;

    public Text textDisplay;
    
    static GameObject displayPrefab;
    /// <summary>
    /// The one live display; each new Show replaces it.
    /// </summary>
    public static GameObject _display;

    static Transform thisTransform;

    public AnimationCurve curve;

    float targetPosition = 600f;
    float displayHeight = -480f;
    float moveSpeed = 1f;

    public void Awake() {
        instance = this;
    }

    public void Start()
    {
        // Show needs this prefab, so it can only create a display after Start has run.
        displayPrefab = Resources.Load("Interface/MessageDisplay") as GameObject;
        thisTransform = transform;
    }
    
    public static void Show(string locCode)
    {
        if (_display != null)
        {
            Destroy(_display);
            _display = null;
        }

        if (_display == null && displayPrefab)
        {
            _display = Instantiate(displayPrefab) as GameObject;
            // Removed after 6 seconds whatever happens afterwards.
            Destroy(_display, 6f);
        }

        _display.GetComponent<SystemMessageControl>().button = InputController.InputButtonType.WorldSkill;
        _display.GetComponent<SystemMessageControl>().message = locCode;
    }

    public static void Show(InputController.InputButtonType button, string locCode)
    {
        if (_display != null)
        {
            Destroy(_display);
            _display = null;
        }

        if (_display == null && displayPrefab)
        {
            _display = Instantiate(displayPrefab) as GameObject;
            Destroy(_display, 6f);
        }

        _display.GetComponent<SystemMessageControl>().button = button;
        _display.GetComponent<SystemMessageControl>().message = locCode;
    }

    public IEnumerator MoveDisplay()
    {
        // The slide is relative to where the display already is.
        float oldX = _display.transform.localPosition.x;

        float curveTime = 0f;
        float curveAmount = curve.Evaluate(curveTime);

        // The loop ends only once the curve returns 1 or more, so the curve must reach 1.
        while (curveAmount < 1f)
        {
            // moveSpeed 1 advances curve time by one unit per second.
            curveTime += Time.deltaTime * moveSpeed;
            curveAmount = curve.Evaluate(curveTime);

            // For example, a curve value of 0.5 puts the display 300 units right of its start.
            float currentX = targetPosition * curveAmount + oldX;

            // Height is fixed at -480, whatever it was before.
            _display.transform.localPosition = new Vector3(currentX, displayHeight, _display.transform.localPosition.z);

            yield return null;
        }

        // Chains into the fade once the slide finishes.
        StartCoroutine(FadeDisplay(_display));
    }

    public IEnumerator FadeDisplay(GameObject displayGO)
    {
        // Holds the message for 5 seconds before clearing it.
        yield return new WaitForSeconds(5f);
        // Removes every button image whose key contains HelperButtonSkill, and the key itself.
        InputController.current.RemoveAllButtonImagesContaining("HelperButtonSkill");
        InputController.current.RemoveButtonImage("HelperButtonSkill");
        Destroy(_display.transform.Find("MessageInputButton").gameObject);
        // Text and background fade to transparent over 0.5 seconds.
        displayGO.transform.Find("MessageText").GetComponent<Text>().CrossFadeAlpha(0f, 0.5f, false);
        displayGO.GetComponent<Image>().CrossFadeAlpha(0f, 0.5f, false);

        // Waits 5 more seconds before destroying the faded object.
        yield return new WaitForSeconds(5f);
        Destroy(displayGO);
    }
}
