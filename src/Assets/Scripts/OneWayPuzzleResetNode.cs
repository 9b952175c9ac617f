/*
 * Calls Reset on the scene's OneWayPuzzleControl on every frame in which the player's current node
 * is this object's parent WorldNode.
 */
using UnityEngine;

public class OneWayPuzzleResetNode : MonoBehaviour
{
    WorldNode node;
    OneWayPuzzleControl control;

    void Start()
    {
        node = transform.parent.GetComponent<WorldNode>();
        control = FindObjectOfType<OneWayPuzzleControl>();
    }

    // Update is called once per frame
    void Update()
    {
        if (node == GameInfo.current.node)
        {
            control.Reset();
        }
    }
}
