using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Conversations in the node world: an Event_Dialogue on a node starts its Chat-Mapper conversation (loaded by DialogueManager
// in the scene-load chain) in the Dialogue state; lines are typed out in the player's language, the player continues, picks
// an option or skips, the lines' actions run through NarrativeAction, and the end gives the node world back.
public class DialogueTests : GameTest
{
    public DialogueTests() { ClearGameEvents(); }
    public override void Dispose() { base.Dispose(); ClearGameEvents(); }

    // Every Awake wires the game's static events again; a fresh start has none of the objects of the tests before.
    static void ClearGameEvents()
    {
        foreach (var type in typeof(DialogueManager).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
    }

    // Lorunc asks; a group offers two answers; the second runs the action KnownDivider, then Lorunc says his name.
    const string Xml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ChatMapperProject>
 <Assets>
  <Actors>
   <Actor ID=""1""><Fields><Field><Title>Name</Title><Value>Lorunc</Value></Field></Fields></Actor>
   <Actor ID=""2""><Fields><Field><Title>Name</Title><Value>Galina</Value></Field></Fields></Actor>
  </Actors>
  <Conversations>
   <Conversation ID=""1"">
    <Fields><Field><Title>Title</Title><Value>Test</Value></Field></Fields>
    <DialogEntries>
     <DialogEntry ID=""0"" IsRoot=""true"" IsGroup=""false"">
      <Fields><Field><Title>Title</Title><Value>START</Value></Field></Fields>
      <OutgoingLinks><Link DestinationDialogID=""1"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""1"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>1</Value></Field>
       <Field><Title>Dialogue Text</Title><Value>Who goes there?</Value></Field>
       <Field><Title>SPA</Title><Value>¿Quién anda ahí?</Value></Field>
      </Fields>
      <OutgoingLinks><Link DestinationDialogID=""2"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""2"" IsRoot=""false"" IsGroup=""true"">
      <Fields><Field><Title>Title</Title><Value>Answers</Value></Field></Fields>
      <OutgoingLinks><Link DestinationDialogID=""3"" /><Link DestinationDialogID=""4"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""3"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>2</Value></Field>
       <Field><Title>Menu Text</Title><Value>A friend.</Value></Field>
       <Field><Title>SPA</Title><Value>Un amigo.</Value></Field>
      </Fields>
      <OutgoingLinks><Link DestinationDialogID=""5"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""4"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>2</Value></Field>
       <Field><Title>Menu Text</Title><Value>It is me, Galina.</Value></Field>
       <Field><Title>SPA</Title><Value>Soy yo, Galina.</Value></Field>
      </Fields>
      <OutgoingLinks><Link DestinationDialogID=""6"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""5"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>1</Value></Field>
       <Field><Title>Dialogue Text</Title><Value>Then pass.</Value></Field>
       <Field><Title>SPA</Title><Value>Entonces pasa.</Value></Field>
      </Fields>
     </DialogEntry>
     <DialogEntry ID=""6"" IsRoot=""false"" IsGroup=""false"">
      <Fields><Field><Title>Action</Title><Value>KnownDivider</Value></Field></Fields>
      <OutgoingLinks><Link DestinationDialogID=""7"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""7"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>1</Value></Field>
       <Field><Title>Dialogue Text</Title><Value>Galina! It is I, Lorunc.</Value></Field>
       <Field><Title>SPA</Title><Value>¡Galina! Soy yo, Lorunc.</Value></Field>
      </Fields>
     </DialogEntry>
    </DialogEntries>
   </Conversation>
  </Conversations>
 </Assets>
</ChatMapperProject>";

    Event_Dialogue dialogueEvent;
    WorldNode start, talkNode;

    // The persistent objects from Resources, then a new game into a zone of two nodes whose second holds the conversation
    // (its Grid carries the zone's NarrativeAction); the player chose Spanish in the language menu.
    void NewGame(bool skippable)
    {
        Engine.RegisterScene("Zone", () =>
        {
            var container = new GameObject("SceneContainer").transform;
            var grid = new GameObject("Grid", typeof(GridMap), typeof(GridInfo), typeof(NarrativeAction)) { tag = "Grid" };
            grid.transform.SetParent(container);
            grid.GetComponent<GridInfo>().gridDimensions = new IntVector3(1, 1, 2);
            var layer = new GameObject("GridLayer0").transform;
            layer.SetParent(grid.transform);
            for (int z = 0; z < 2; z++)
            {
                var node = new GameObject("Node_0_" + z, typeof(WorldNode));
                node.transform.SetParent(layer);
                node.transform.position = new Vector3(0, 0, 4 * z);
                var points = new GameObject("Points").transform;
                points.SetParent(node.transform);
                points.localPosition = Vector3.zero;
                for (int p = 0; p < 3; p++) new GameObject("P" + p).transform.SetParent(points, false);
            }
            start = layer.Find("Node_0_0").GetComponent<WorldNode>();
            talkNode = layer.Find("Node_0_1").GetComponent<WorldNode>();
            start.nodeEdges[(int)NodeDirection.Forward].edgeType = NodeEdge.EdgeType.path;
            talkNode.nodeEdges[(int)NodeDirection.Back].edgeType = NodeEdge.EdgeType.path;
            dialogueEvent = ScriptableObject.CreateInstance<Event_Dialogue>();
            dialogueEvent.dialogueFile = new TextAsset(Xml) { name = "Test" };
            dialogueEvent.skippable = skippable;
            talkNode.myEvents.Add(dialogueEvent);
            var player = new GameObject("PlayingCharacterISO", typeof(PCController), typeof(Movement)) { tag = "Player" };
            player.transform.SetParent(container);
            player.GetComponent<PCController>().galinaPrefab = (GameObject)Resources.Load("Characters/GalinaWorld");
            new GameObject("GameAudio").transform.SetParent(player.transform);
        });
        PlayerPrefs.SetInt("languajeSet", 3);
        Program.Boot();
        Engine.Step();
        // The title scene is not built here: its handler, which it would have taken off, goes as if it had been loaded.
        SceneManager.sceneLoaded -= (UnityEngine.Events.UnityAction<Scene, LoadSceneMode>)Delegate.CreateDelegate(
            typeof(UnityEngine.Events.UnityAction<Scene, LoadSceneMode>), FSM.currentState.GetComponent<GameStateStartGame>(), "GetButtons");
        GameInfo.current.dungeonSceneName = "Zone";
        GameInfo.current.zoneLinkNodePosition = new IntVector3(0, 0, 0);
        GameInfo.current.zoneLinkFacing = NodeDirection.Forward;
        FSM.currentState.ChangeState(FSM.State.NodeWorld);
        SceneManager.LoadScene("Zone");
        Assert.True(Engine.RunUntil(() => SceneController.scene.sceneLoaded && GameInfo.current.node != null, 60));
        Engine.Step(5);
    }

    static DialogueManager Dm => GameInfo.current.dm;
    Transform box;
    string Shown => box.Find("Text").GetComponent<Text>().text;
    string Speaker => box.Find("Name").GetComponent<Text>().text;

    // worldAction steps onto the next node, whose event starts the conversation.
    void WalkIntoTheConversation()
    {
        InputFeed.Press(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => FSM.currentState.current == FSM.State.Dialogue, 600));
        box = GameObject.Find("DialogueCanvas(Clone)").transform;
        Engine.Step(3);
    }

    static void Press(KeyCode key)
    {
        InputFeed.Press(key);
        Engine.Step(2);
    }

    // Waits for the line to be typed out.
    static void LineTyped() { Assert.True(Engine.RunUntil(() => !Dm.typing, 300)); }

    // Stepping onto the node starts the conversation: the lines come in Spanish, typed over frames; Escape does not skip a
    // conversation that can't be skipped; the second answer takes its branch, whose action makes Lorunc known; the end gives
    // the node world back and ends the node's event.
    [Fact]
    public void ConversationRunsThroughTheChosenBranchBackToTheNodeWorld()
    {
        NewGame(skippable: false);
        WalkIntoTheConversation();
        Assert.Same(dialogueEvent.dialogueFile, Dm.conversation.file);
        Assert.Same(talkNode, GameInfo.current.node);
        Assert.True(Dm.typing);
        Assert.NotEmpty(Shown);
        Assert.StartsWith(Shown, "¿Quién anda ahí?");
        Assert.NotEqual("¿Quién anda ahí?", Shown);
        LineTyped();
        Assert.Equal("¿Quién anda ahí?", Shown);
        Assert.Equal("???", Speaker);

        Press(KeyCode.Escape);
        Assert.True(Dm.dialogueOnCourse);

        Press(KeyCode.Return);
        Assert.True(Dm.chooseOption);
        var options = box.Find("Options");
        Assert.Equal("Un amigo.", options.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("Soy yo, Galina.", options.GetChild(1).GetComponent<Text>().text);
        Assert.False(options.GetChild(2).gameObject.activeSelf);
        Assert.True(options.GetChild(0).Find("Cursor").gameObject.activeSelf);

        Press(KeyCode.DownArrow);
        Assert.True(options.GetChild(1).Find("Cursor").gameObject.activeSelf);
        Assert.False(options.GetChild(0).Find("Cursor").gameObject.activeSelf);
        Press(KeyCode.Return);
        Assert.False(Dm.chooseOption);
        Assert.True(Dm.loruncKnown);
        LineTyped();
        Assert.Equal("¡Galina! Soy yo, Lorunc.", Shown);
        Assert.Equal("Lorunc", Speaker);

        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, FSM.currentState.current);
        Assert.False(Dm.dialogueOnCourse);
        Assert.False(box.gameObject.activeSelf);
        Assert.False(NodeEventController.eventController.executingEvent);
        Assert.True(talkNode.myExecutedEvents[0]);
    }

    // Escape skips a skippable conversation at its first line: no more lines, and the node world is back.
    [Fact]
    public void SkippableConversationIsSkipped()
    {
        NewGame(skippable: true);
        WalkIntoTheConversation();
        Assert.Equal(LocalizedText.LocalizeCode("MN_SKIP"), FSM.currentState.screen[0].transform.Find("Helpers/Image (0)/Text").GetComponent<Text>().text);

        Press(KeyCode.Escape);
        Assert.Equal(FSM.State.NodeWorld, FSM.currentState.current);
        Assert.False(Dm.dialogueOnCourse);
        Assert.False(Dm.chooseOption);
        Assert.False(box.gameObject.activeSelf);
        Assert.False(NodeEventController.eventController.executingEvent);
    }
}
