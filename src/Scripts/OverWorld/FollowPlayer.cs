/*
 * Makes a non-party character trail the player in formation. Setting follow registers the object's
 * prefab name in GameInfo.followingStrings, and clearing it removes the name; the name's index
 * there is its follower offset. Each time the turn counter changes, Update asks GetPoint for a
 * formation point on the player's destination node and orders CharNodeMovement to move there.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    int turn;
    Movement player;
    CharNodeMovement myself;
    public bool follow;
    bool isOnList;
    public int followerOffset;
    public int freePoint;
    Transform destinationPoint;

    private void Start()
    {
        player = GameObject.Find("PlayingCharacterISO").GetComponent<Movement>();
        myself = GetComponent<CharNodeMovement>();
        // Storing the current turn means no move is ordered until the turn next changes.
        turn = GameInfo.current.currentTurn;
    }

    private void Update()
    {
        if (follow && !isOnList)
        {
            StartFollowing();
        }
        else if (!follow && isOnList)
        {
            StopFollowing();
        }

        //Follow the player and stay in formation
        if (follow && turn != GameInfo.current.currentTurn)
        {
            turn = GameInfo.current.currentTurn;
            if (myself != null && player != null)
            {
                destinationPoint = GetPoint(player.destinationNode, false);
                if (destinationPoint != null)
                    myself.Move(destinationPoint.position, player.destDirection);
            }
        }
    }

    void StartFollowing()
    {
        if (!isOnList)
        {
            isOnList = true;
            // Dropping the last seven characters strips Unity's "(Clone)" suffix, e.g.
            // "Helper(Clone)" becomes "Helper".
            string prefabName = gameObject.name.Substring(0, gameObject.name.Length - 7);
            var tempPs = GameInfo.current.followingStrings.Find(x => x == prefabName);

            // Find returns null when the name is absent, so it is added only once.
            if (tempPs != prefabName)
            {
                GameInfo.current.followingStrings.Add(prefabName);
            }
            followerOffset = GameInfo.current.followingStrings.FindIndex(x => x == prefabName);
        }

    }

    void StopFollowing()
    {
        if (isOnList)
        {
            isOnList = false;
            string prefabName = gameObject.name.Substring(0, gameObject.name.Length - 7);
            // Removing a name shifts every later follower's index down by one; GetPoint recomputes
            // offsets on each call.
            GameInfo.current.followingStrings.Remove(prefabName);
        }
    }

    /// <summary>
    /// Counts non-null party slots whose name contains one of three hard-coded names.
    /// </summary>
    int GetPartyAmount()
    {
        int amount = 0;
        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] != null)
            {
                if (GameInfo.current.currentParty.partyMembers[i].Contains("Galina") || GameInfo.current.currentParty.partyMembers[i].Contains("Berani") ||
                    GameInfo.current.currentParty.partyMembers[i].Contains("Stalos"))
                {
                    amount += 1;
                }
            }
        }
        return amount;
    }

    public Transform GetPoint(WorldNode node, bool spawn)
    {
        // Point index is party count plus follower offset: with two members, offset 0 gives P2 and
        // offset 1 gives 3.
        freePoint = GetPartyAmount();
        string prefabName = gameObject.name.Substring(0, gameObject.name.Length - 7);
        followerOffset = GameInfo.current.followingStrings.FindIndex(x => x == prefabName);
        freePoint += followerOffset;
        if (spawn)
        {
            // Against a three-slot party array, index 3 is refused: null is returned and a message
            // logged.
            if (freePoint < GameInfo.current.currentParty.partyMembers.Length)
            {
                return node.transform.GetChild(0).Find("P" + freePoint);
            }
            else
            {
                Debug.Log("Party is full, " + gameObject.name + " can't follow player.");
                return null;
            }
        }
        else
        {
            if (freePoint < GameInfo.current.currentParty.partyMembers.Length)
            {
                // Outside spawn mode the node argument is ignored and the player's destination
                // node is used.
                return player.destinationNode.transform.GetChild(0).Find("P" + freePoint);
            }
            else
            {
                Debug.Log("Party is full, " + gameObject.name + " can't follow player.");
                return null;
            }
        }
    }
}
