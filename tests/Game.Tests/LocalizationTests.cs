using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Localization (InterfaceInfo reading the CSV table that ships with the Interface object) and the diary and bestiary
// (BestdiaryController on GeneralVariables) that the dialogue's actions advance and the save keeps.
public class LocalizationTests : GameTest
{
    InterfaceInfo info;
    BestdiaryController diary;
    NarrativeAction action;

    static T Inactive<T>(string name, Action<T> set) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    // The persistent objects of the first scene that the localization, the diary and GameInfo's save go through; the
    // title scene has loaded, so a language chosen in its menu is taken up by InterfaceInfo.Update.
    void PersistentRoot()
    {
        info = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Interface"))).GetComponent<InterfaceInfo>();
        info.initialized = true;  // the boot has picked the language once
        // GeneralVariables with the diary and bestiary entries that ship (its merchant inventory would join the load)
        var shipped = Resources.Load<GameObject>("GeneralVariables").GetComponent<BestdiaryController>();
        diary = new GameObject("GeneralVariables", typeof(ArtisticVariablesController)).AddComponent<BestdiaryController>();
        diary.diary_items = shipped.diary_items;
        diary.bestiary_items = shipped.bestiary_items;

        var node = new GameObject("Node_2_3");
        node.transform.SetParent(new GameObject("GridLayer0").transform);
        var gameInfo = Inactive<GameInfo>("GameInfo", g => { g.currentParty = new PartyController("Galina", "Stalos", "Berani"); g.dungeonSceneName = "EntradaRuinosa"; });
        gameInfo.node = node.AddComponent<WorldNode>();
        gameInfo.dm = new GameObject("GameMaster").AddComponent<DialogueManager>();
        Inactive<SceneController>("SceneController", s => { s.sceneLoaded = true; s.initialized = true; });

        // the zone: its Grid object runs the dialogue's actions
        var container = new GameObject("SceneContainer");
        new GameObject("GameAudio").transform.SetParent(new GameObject("PlayingCharacterISO").transform);
        GameObject.Find("PlayingCharacterISO").transform.SetParent(container.transform);
        action = new GameObject("Grid").AddComponent<NarrativeAction>();
        gameInfo.dm.action = action;
    }

    // The same code read in each language the player picks; its text holds a quoted comma and doubled quotes.
    [Fact]
    public void CodeIsReadInTheLanguageChosen()
    {
        PersistentRoot();
        foreach (var (lang, text) in new[]
        {
            (InterfaceInfo.Lang.ENG, "Stalos joined us on the coast, \"for now\", he said."),
            (InterfaceInfo.Lang.JAP, "スタロスは海岸で仲間になった。「今のところは」と彼は言った。"),
            (InterfaceInfo.Lang.SPA, "Stalos se unió a nosotros en la costa, \"por ahora\", dijo."),
        })
        {
            info.languaje = lang;  // as the title screen's language option does
            Engine.Step();
            Assert.Equal(text, LocalizedText.LocalizeCode("DIA_T1_1"));
        }
    }

    // A dialogue's AdvanceDiary action unlocks the first paragraph of the current turn's page; the counter goes into
    // GameInfo's save and comes back with the load.
    [Fact]
    public void DiaryPageShowsOnceItsThresholdIsReachedAndTheSaveKeepsIt()
    {
        PersistentRoot();
        info.languaje = InterfaceInfo.Lang.ENG;
        Engine.Step();
        // the camera that takes the save's screenshot (made after the frames: it has no camera system to update)
        var camera = new GameObject("cam_World", typeof(Camera));
        Inactive<MainCameraController>("CameraSystem", m => m.cam_World = camera.transform);
        Assert.Empty(diary.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary));

        action.Execute("AdvanceDiary");
        action.Execute("AdvanceDiary");  // the prologue's last paragraph waits for the next turn
        Assert.Equal(new[] { "DIA_T0" }, diary.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary));
        Assert.Equal("I woke on the beach, without remembering my name.", diary.GetItemData("DIA_T0", BestdiaryController.BestDiaryMode.Diary));

        Directory.CreateDirectory(Application.persistentDataPath + "/Saves");  // as the save menu does
        GameInfo.current.SaveInfo(new SaveDataStrings(), 0);
        diary.diary_thresholdCounters = new int[8];
        SaveDataStrings loaded = null;
        GameInfo.GameInfoLoadedFromData += data => loaded = data;  // the inventories load next
        GameInfo.Load(Application.persistentDataPath + "/Saves/savedGame0.dat");

        Assert.NotNull(loaded);
        Assert.Equal(new[] { "DIA_T0" }, diary.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary));
        Assert.Equal("I woke on the beach, without remembering my name.", diary.GetItemData("DIA_T0", BestdiaryController.BestDiaryMode.Diary));
    }

    // The story makes the Divider known (a dialogue's KnownDivider action); the bestiary, opened from a node, then shows
    // him with his entry, and only him.
    [Fact]
    public void BestiaryShowsAnEnemyOnceTheStoryMakesHimKnown()
    {
        PersistentRoot();
        info.languaje = InterfaceInfo.Lang.ENG;
        UnityEngine.Object.Instantiate(Resources.Load("InputController"));
        var pj = new GameObject("PJStats");  // the inventory that the screens' slots show
        pj.transform.SetParent(new GameObject("GameStats").transform);
        new GameObject("PlayerInventory", typeof(Inventory)).transform.SetParent(pj.transform);
        var fsm = GameInfo.current.dm.gameObject.AddComponent<FSM>();
        fsm.activeState = fsm.gameObject.AddComponent<MenuStateBestiaryMenu>();  // as Event_Bestiary opens it
        Engine.Step(3);
        var page = fsm.screen[6].transform;
        Assert.True(page.gameObject.activeSelf);
        Assert.Equal("", page.Find("NameInfo").GetComponent<Text>().text);

        action.Execute("KnownDivider");
        Engine.Step();
        Assert.Equal("Lorunc", page.Find("NameInfo").GetComponent<Text>().text);
        Assert.Equal("Lorunc, the Divider. Nobody knows where he comes from.", page.Find("Info").GetComponent<Text>().text);
        Assert.Equal(new[] { "Lorunc" }, diary.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Bestiary));
    }
}
