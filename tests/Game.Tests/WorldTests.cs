using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The node world: the party walks a zone's grid node by node, arriving on a node runs its events, and SceneController
// keeps each zone's nodes for when the party comes back (a door opening an edge: EventTests).
public class WorldTests : TestWorld
{
    // worldAction steps to the neighbour the party faces when the edge between them is open; a closed edge keeps it there.
    [Fact]
    public void PartyCrossesAnOpenEdgeAndIsStoppedByAClosedOne()
    {
        var zone = new Zone("Zone", 2, 2, z => { z.Path(0, 0, NodeDirection.Forward); z.Path(0, 1, NodeDirection.Right, closed: true); });
        NewGame(zone);
        Assert.Same(zone[0, 0], Here);

        Walk(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        // Checks that the party's world object was also moved onto the node, not just the party's
        // position.
        Assert.True(From(GameObject.Find("GalinaWorld(Clone)"), zone[0, 1]) < 0.05f);
        Assert.Equal(1, GameInfo.current.currentTurn);

        // Arrows set facing without stepping. The Right edge of (0,1) is closed, so Return changes
        // neither the node nor the turn count.
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(NodeDirection.Right, GameInfo.current.facing);
        Assert.Equal(1, GameInfo.current.currentTurn);
    }

    // Arriving on a node runs its events once: coming back, the executed event does not run again, nor once the party has
    // left the zone through a zone link and come back: SceneController gives the rebuilt zone the node state it kept.
    [Fact]
    public void NodeEventRunsOnceAndTheZoneKeepsItDoneWhenLeft()
    {
        var zone = new Zone("Zone", 2, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 0, NodeDirection.Right);
            z[0, 1].myEvents.Add(Asset<Event_RecoverFullHP>());
            z[1, 0].myEvents.Add(Asset<Event_ZoneLink>(e => e.zoneLinkZone = "Other"));
        });
        NewGame(zone, new Zone("Other", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Asset<Event_ZoneLink>(e => e.zoneLinkZone = "Zone"));
        }));
        // Starting below full makes the recovery to 100 show that the event ran.
        GalinaHp = 10;
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(100, GalinaHp);
        Assert.True(zone[0, 1].myExecutedEvents[0]);
        // Kept so it can later be compared with the grid rebuilt after the zone is re-entered.
        var first = zone.grid;

        Walk(KeyCode.DownArrow, KeyCode.Return);
        GalinaHp = 10;
        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(10, GalinaHp);

        // Goes back to (0,0), then steps right onto the zone link to Other.
        Walk(KeyCode.DownArrow, KeyCode.Return);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("Other", SceneManager.GetActiveScene().name);
        Assert.Equal("Other", SceneController.scene.activeScene.sceneName);

        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Equal("Zone", SceneManager.GetActiveScene().name);
        // The grid is a new object, yet the executed flag survives.
        Assert.NotSame(first, zone.grid);
        Assert.True(zone[0, 1].myExecutedEvents[0]);

        GalinaHp = 10;
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(10, GalinaHp);
    }
}
