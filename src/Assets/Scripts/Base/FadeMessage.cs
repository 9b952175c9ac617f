/*
 * Shows a pickup message for the parent collectable and then removes it. On start it writes a
 * localized line naming the item and shifts itself inward if flagged as sitting at a screen
 * margin. Update then fades the image and text out and finally destroys the parent object. Update
 * depends on the renderers that Start looks up.
 */
using UnityEngine;
using UnityEngine.UI;


public class FadeMessage : MonoBehaviour
{
    Text thisText;
    CollectableObject thisObject;

    CanvasRenderer image;
    CanvasRenderer text;

    public float alpha;
    public int localizationIndex;

    public bool onRightMargin = false;
    public bool onLeftMargin = false;

    public string codeText;
    public string localizedText;

	// Use this for initialization
	void Start ()
    {
        image = transform.Find("Image").GetComponent<CanvasRenderer>();
        text = transform.Find("Text").GetComponent<CanvasRenderer>();

        image.SetAlpha(1.0f);
        text.SetAlpha(1.0f);

        // Starting at 2 keeps the message fully opaque for one second. It fades during the next
        // second, from 1 down to 0. After a third second alpha passes -1 and the parent is
        // destroyed.
        alpha = 2;

        thisObject = transform.parent.GetComponent<CollectableObject>();
        thisText = transform.Find("Text").GetComponent<Text>();

        codeText = thisObject.item.itemName;

        localizedText = LocalizedText.LocalizeCode(codeText);

        thisText.text = InterfaceInfo.current.textArray[41] + " " + localizedText;

        // The left-margin flag is checked first, so if both flags are set only the rightward shift
        // of 4 units applies.
        if(onLeftMargin)
        {
            transform.position += Vector3.right * 4;
        }
        else if(onRightMargin)
        {
            transform.position += Vector3.left * 4;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        alpha -= Time.deltaTime;

        if(alpha > 0 && alpha < 1)
        {
            image.SetAlpha(alpha);
            text.SetAlpha(alpha);
        }

        if(alpha < -1)
        {
            Destroy(transform.parent.gameObject);
        }
	}
}
