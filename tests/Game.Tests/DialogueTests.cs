using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Conversations in the node world: an Event_Dialogue on a node starts its Chat-Mapper conversation (loaded by DialogueManager
// in the scene-load chain) in the Dialogue state; lines are typed out in the player's language, the player continues, picks
// an option or skips, the lines' actions run through NarrativeAction, and the end gives the node world back.
public class DialogueTests : TestWorld
{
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
    WorldNode talkNode;
    Transform box;
    /// <summary>
    /// A property, so the manager is read from the current GameInfo on every use.
    /// </summary>
    static DialogueManager Dm => GameInfo.current.dm;
    string Shown => TextAt(box, "Text");
    string Speaker => TextAt(box, "Name");

    // A new game (the player chose Spanish in the language menu) into a zone of two nodes whose second holds the
    // conversation; worldAction steps onto it, whose event starts the conversation.
    void WalkIntoTheConversation(bool skippable, string xml = Xml)
    {
        dialogueEvent = Asset<Event_Dialogue>(e => { e.dialogueFile = new TextAsset(xml) { name = "Test" }; e.skippable = skippable; });
        var zone = new Zone("Zone", 1, 2, z => { z.Path(0, 0, NodeDirection.Forward); z[0, 1].myEvents.Add(dialogueEvent); });
        // Language 3 is set before the new game, so the lines shown come from the SPA fields.
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(zone);
        talkNode = zone[0, 1];
        // Return steps onto the second node, whose event starts the conversation.
        InputFeed.Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Dialogue);
        box = GameObject.Find("DialogueCanvas(Clone)").transform;
        // Three frames in, the first line is only partly typed, which the first test checks.
        Engine.Step(3);
    }

    // Waits for the line to be typed out.
    static void LineTyped() { StepUntil(() => !Dm.typing, 300); }

    // Stepping onto the node starts the conversation: the lines come in Spanish, typed over frames; Escape does not skip a
    // conversation that can't be skipped; the second answer takes its branch, whose action makes Lorunc known; the end gives
    // the node world back and ends the node's event.
    [Fact]
    public void ConversationRunsThroughTheChosenBranchBackToTheNodeWorld()
    {
        WalkIntoTheConversation(skippable: false);
        Assert.Same(dialogueEvent.dialogueFile, Dm.conversation.file);
        Assert.Same(talkNode, GameInfo.current.node);
        Assert.True(Dm.typing);
        Assert.NotEmpty(Shown);
        // The arguments are the other way round from the usual: the shown text must be a start of
        // the full line.
        Assert.StartsWith(Shown, "¿Quién anda ahí?");
        Assert.NotEqual("¿Quién anda ahí?", Shown);
        LineTyped();
        Assert.Equal("¿Quién anda ahí?", Shown);
        // Lorunc's name stays hidden as ??? until the KnownDivider action has run.
        Assert.Equal("???", Speaker);

        Press(KeyCode.Escape);
        Assert.True(Dm.dialogueOnCourse);

        // Return after the line goes on to the Answers group, whose two entries become the
        // options.
        Press(KeyCode.Return);
        Assert.True(Dm.chooseOption);
        var options = box.Find("Options");
        Assert.Equal("Un amigo.", TextAt(options.GetChild(0)));
        Assert.Equal("Soy yo, Galina.", TextAt(options.GetChild(1)));
        // A third option slot exists but stays hidden while there are only two answers.
        Assert.False(options.GetChild(2).gameObject.activeSelf);
        Assert.True(options.GetChild(0).Find("Cursor").gameObject.activeSelf);

        Press(KeyCode.DownArrow);
        Assert.True(options.GetChild(1).Find("Cursor").gameObject.activeSelf);
        Assert.False(options.GetChild(0).Find("Cursor").gameObject.activeSelf);
        Press(KeyCode.Return);
        // Choosing the answer runs entry 6's action at once: Lorunc is known before his next line
        // is typed.
        Assert.False(Dm.chooseOption);
        Assert.True(Dm.loruncKnown);
        LineTyped();
        Assert.Equal("¡Galina! Soy yo, Lorunc.", Shown);
        Assert.Equal("Lorunc", Speaker);

        // The last line has no links, so Return ends both the conversation and the node's event.
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.False(Dm.dialogueOnCourse);
        Assert.False(box.gameObject.activeSelf);
        Assert.False(NodeEventController.eventController.executingEvent);
        Assert.True(talkNode.myExecutedEvents[0]);
    }

    // Escape skips a skippable conversation at its first line: no more lines, and the node world is back.
    [Fact]
    public void SkippableConversationIsSkipped()
    {
        WalkIntoTheConversation(skippable: true);
        // A skippable conversation shows the MN_SKIP helper, localized like the rest.
        Assert.Equal(LocalizedText.LocalizeCode("MN_SKIP"), TextAt(FSM.currentState.screen[0].transform, "Helpers/Image (0)/Text"));

        Press(KeyCode.Escape);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.False(Dm.dialogueOnCourse);
        Assert.False(Dm.chooseOption);
        Assert.False(box.gameObject.activeSelf);
        Assert.False(NodeEventController.eventController.executingEvent);
    }

    // A user variable (Known, first True) opens Lorunc's greeting; the answer "Later." leads nowhere (no links).
    const string VariableXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ChatMapperProject>
 <Assets>
  <Actors>
   <Actor ID=""1""><Fields><Field><Title>Name</Title><Value>Lorunc</Value></Field></Fields></Actor>
  </Actors>
  <UserVariables>
   <UserVariable><Fields><Field><Title>Name</Title><Value>Known</Value></Field><Field><Title>InitialValue</Title><Value>True</Value></Field></Fields></UserVariable>
  </UserVariables>
  <Conversations>
   <Conversation ID=""1"">
    <Fields><Field><Title>Title</Title><Value>Test</Value></Field></Fields>
    <DialogEntries>
     <DialogEntry ID=""0"" IsRoot=""true"" IsGroup=""false"">
      <Fields><Field><Title>Title</Title><Value>START</Value></Field></Fields>
      <OutgoingLinks><Link DestinationDialogID=""1"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""1"" IsRoot=""false"" IsGroup=""true"">
      <Fields><Field><Title>Title</Title><Value>Greeting</Value></Field></Fields>
      <OutgoingLinks><Link DestinationDialogID=""2"" /><Link DestinationDialogID=""3"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""2"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>1</Value></Field>
       <Field><Title>Dialogue Text</Title><Value>Galina, at last.</Value></Field>
       <Field><Title>SPA</Title><Value>Galina, por fin.</Value></Field>
      </Fields>
      <ConditionsString>Variable[""Known""] == ""True""</ConditionsString>
      <OutgoingLinks><Link DestinationDialogID=""4"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""3"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>1</Value></Field>
       <Field><Title>Dialogue Text</Title><Value>Who goes there?</Value></Field>
       <Field><Title>SPA</Title><Value>¿Quién anda ahí?</Value></Field>
      </Fields>
     </DialogEntry>
     <DialogEntry ID=""4"" IsRoot=""false"" IsGroup=""true"">
      <Fields><Field><Title>Title</Title><Value>Answers</Value></Field></Fields>
      <OutgoingLinks><Link DestinationDialogID=""5"" /><Link DestinationDialogID=""6"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""5"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Menu Text</Title><Value>Let me pass.</Value></Field>
       <Field><Title>SPA</Title><Value>Déjame pasar.</Value></Field>
      </Fields>
      <OutgoingLinks><Link DestinationDialogID=""7"" /></OutgoingLinks>
     </DialogEntry>
     <DialogEntry ID=""6"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Menu Text</Title><Value>Later.</Value></Field>
       <Field><Title>SPA</Title><Value>Luego.</Value></Field>
      </Fields>
      <OutgoingLinks />
     </DialogEntry>
     <DialogEntry ID=""7"" IsRoot=""false"" IsGroup=""false"">
      <Fields>
       <Field><Title>Actor</Title><Value>1</Value></Field>
       <Field><Title>Dialogue Text</Title><Value>Go on.</Value></Field>
       <Field><Title>SPA</Title><Value>Adelante.</Value></Field>
      </Fields>
     </DialogEntry>
    </DialogEntries>
   </Conversation>
  </Conversations>
 </Assets>
</ChatMapperProject>";

    // The zone loads with a conversation whose answer has no links; the greeting that the variable's initial value opens
    // is said, then both answers are offered and the first leads on.
    [Fact]
    public void VariableInitialValueChoosesTheLineAndAnAnswerWithoutLinksLoads()
    {
        // Known starts as True, so the group takes the conditioned greeting rather than the plain
        // one.
        WalkIntoTheConversation(skippable: false, VariableXml);
        LineTyped();
        Assert.Equal("Galina, por fin.", Shown);

        Press(KeyCode.Return);
        var options = box.Find("Options");
        // Entries 5 and 6 have no actor and are still offered; the one without links loads with
        // the rest.
        Assert.Equal(("Déjame pasar.", "Luego."), (TextAt(options.GetChild(0)), TextAt(options.GetChild(1))));
        // Return takes the first answer, where the cursor starts, which leads to entry 7.
        Press(KeyCode.Return);
        LineTyped();
        Assert.Equal("Adelante.", Shown);
        // Entry 7 has no links, so Return ends the conversation.
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, State);
        AssertNoErrors();
    }
}
