using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Localization (InterfaceInfo reading the CSV table that ships with the Interface object) and the bestiary
// (BestdiaryController on GeneralVariables) that the dialogue's actions advance.
public class LocalizationTests : TestWorld
{
    InterfaceInfo info;
    BestdiaryController diary;
    NarrativeAction action;

    // The persistent objects of the first scene that the localization, the diary and GameInfo's save go through; the
    // title scene has loaded, so a language chosen in its menu is taken up by InterfaceInfo.Update.
    void PersistentRoot()
    {
        info = Prefab("Interface").GetComponent<InterfaceInfo>();
        info.initialized = true;  // the boot has picked the language once
        // GeneralVariables with the diary and bestiary entries that ship (its merchant inventory would join the load)
        var shipped = Resources.Load<GameObject>("GeneralVariables").GetComponent<BestdiaryController>();
        diary = Child(null, "GeneralVariables", typeof(ArtisticVariablesController), typeof(BestdiaryController)).GetComponent<BestdiaryController>();
        // The shipped lists are copied onto the new object instead of instantiating the resource,
        // which would bring the rest of GeneralVariables.
        diary.diary_items = shipped.diary_items;
        diary.bestiary_items = shipped.bestiary_items;
        var gameInfo = SaveRoot();

        // the zone: its Grid object runs the dialogue's actions
        Child(Child(Child(null, "SceneContainer").transform, "PlayingCharacterISO").transform, "GameAudio");
        action = Child(null, "Grid", typeof(NarrativeAction)).GetComponent<NarrativeAction>();
        // The dialogue manager's actions run on this Grid's NarrativeAction, so Execute reaches
        // the diary above.
        gameInfo.dm.action = action;
    }

    // The same code read in each language the player picks (its text holds a quoted comma and doubled quotes), and the
    // screens in that language: the name of a chest's treasure in its message, then, in the options, the audio tab's title
    // and the confirm of resetting its values.
    [Fact]
    public void CodeIsReadInTheLanguageChosen()
    {
        var ore = Item<ItemData>("Materials/CopperOre");
        NewGame(new Zone("Zone", 1, 4, z =>
        {
            // Nodes 1 to 3 each hold a chest with one ore, one for each language, joined by a path
            // from the node before.
            for (int n = 1; n < 4; n++)
            {
                z.Path(0, n - 1, NodeDirection.Forward);
                z[0, n].myEvents.Add(Asset<Event_Treasure>(e => { e.treasure = new Item(ore); e.itemAmount = 1; }));
            }
        }));
        var languages = new[]
        {
            (InterfaceInfo.Lang.ENG, "Stalos joined us on the coast, \"for now\", he said.", "Copper ore", "Audio", "Reset the audio options?"),
            (InterfaceInfo.Lang.JAP, "スタロスは海岸で仲間になった。「今のところは」と彼は言った。", "銅鉱石", "サウンド", "サウンド設定を初期化しますか？"),
            (InterfaceInfo.Lang.SPA, "Stalos se unió a nosotros en la costa, \"por ahora\", dijo.", "Mineral de cobre", "Sonido", "¿Restablecer las opciones de sonido?"),
        };
        // Here diary is the expected text of DIA_T1_1, not the BestdiaryController field.
        foreach (var (lang, diary, item, _, _) in languages)
        {
            InterfaceInfo.current.languaje = lang;  // as the title screen's language option does
            Engine.Step();
            Assert.Equal(diary, LocalizedText.LocalizeCode("DIA_T1_1"));
            Press(KeyCode.Return);  // a step onto the next node: its chest
            StepUntil(() => GameObject.Find("TreasureMessage(Clone)") != null);
            // The count follows the name after two spaces, as "Copper ore  x1".
            Assert.Equal(item + "  x1", TextAt(GameObject.Find("TreasureMessage(Clone)").transform, "Text"));
            // The message must close before the next Return, or that key would go to it instead of
            // a step.
            StepUntil(() => GameObject.Find("TreasureMessage(Clone)") == null);
            Settle();
        }

        // Menu 4 of the wheel is the options.
        OpenMenu(4);
        Press(KeyCode.DownArrow, 12);  // the audio tab
        foreach (var (lang, _, _, title, confirm) in languages)
        {
            InterfaceInfo.current.languaje = lang;
            Press(KeyCode.Return, 12);
            Press(KeyCode.M, 12);  // reset its values?
            Assert.Equal(confirm, TextAt(GameObject.Find("OptionsConfirmCanvas(Clone)").transform, "ConfirmText"));
            Press(KeyCode.Backspace, 12);  // no
            Press(KeyCode.Backspace, 12);  // out of the tab, whose title shows again
            Assert.Equal(title, TextAt(GameObject.Find("InfoTitleMenu").transform));
        }
        AssertNoErrors();
    }

    // The story makes the Divider known (a dialogue's KnownDivider action); the bestiary, opened from a node, then shows
    // him with his entry, and only him.
    [Fact]
    public void BestiaryShowsAnEnemyOnceTheStoryMakesHimKnown()
    {
        PersistentRoot();
        info.languaje = InterfaceInfo.Lang.ENG;
        Prefab("InputController");
        // the inventory that the screens' slots show
        Child(Child(Child(null, "GameStats").transform, "PJStats").transform, "PlayerInventory", typeof(Inventory));
        var fsm = GameInfo.current.dm.gameObject.AddComponent<FSM>();
        // Set directly, with no event, as the menu's first state.
        fsm.activeState = fsm.gameObject.AddComponent<MenuStateBestiaryMenu>();  // as Event_Bestiary opens it
        Engine.Step(3);
        var page = fsm.screen[6].transform;
        Assert.True(page.gameObject.activeSelf);
        // Empty before any enemy is known.
        Assert.Equal("", TextAt(page, "NameInfo"));

        action.Execute("KnownDivider");
        Engine.Step();
        Assert.Equal("Lorunc", TextAt(page, "NameInfo"));
        Assert.Equal("Lorunc, the Divider. Nobody knows where he comes from.", TextAt(page, "Info"));
        // Only the Divider's owner is listed for the bestiary.
        Assert.Equal(new[] { "Lorunc" }, diary.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Bestiary));
    }
}
