using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class InputTests : TestWorld
{
    // The InputController object as the start creates it from its Resources prefab (Awake loads the PlayerPrefs).
    static InputController StartInput()
    {
        Prefab("InputController");
        return InputController.current;
    }

    static void AssertButton(InputController.ButtonData b, bool down, bool pressed, bool up)
    {
        // Comparing all three flags as one tuple makes a failure show the whole button state at
        // once.
        Assert.Equal((down, pressed, up), (b.buttonDown, b.buttonPressed, b.buttonUp));
    }

    // A held key reaches its action through the default bindings: down and pressed, then pressed, then up on release.
    [Fact]
    public void HeldKeyGoesDownStaysPressedAndComesUp()
    {
        var input = StartInput();
        InputFeed.Hold(KeyCode.Return);
        InputFeed.Hold(KeyCode.UpArrow);
        Engine.Step();
        // 0 with keys alone; with a pad read the pad test expects 1.
        Assert.Equal(0, input.myInput);
        AssertButton(input.playerInput.worldAction, true, true, false);
        Assert.Equal(InputController.InputDirection.Up, input.playerInput.characterMovement);
        // Down is set only on the first frame of the hold; pressed stays on while the key is held.
        Engine.Step();
        AssertButton(input.playerInput.worldAction, false, true, false);
        InputFeed.Release(KeyCode.Return);
        Engine.Step();
        AssertButton(input.playerInput.worldAction, false, false, true);
        AssertButton(input.playerInput.gameMenu, false, false, false);
    }

    // Keys rebound in the options (a single key and a modifier sequence) are saved in PlayerPrefs "KeyboardConfig" and are
    // the bindings of the next run, for polling and for the key prompts; the default bindings stay as they were.
    [Fact]
    public void ReboundKeysAreSavedAndLoadedOnTheNextRun()
    {
        StartInput();
        var options = new GameObject("OptionsMenu").AddComponent<KeyboardConfigurationController>();
        // "OI_MSG2" is the code SetNewKey returns for each binding it accepts.
        Assert.Equal("OI_MSG2", options.SetNewKey(InputController.InputButtonType.WorldAction, new[] { KeyCode.F }));
        Assert.Equal("OI_MSG2", options.SetNewKey(InputController.InputButtonType.Skill_B, new[] { KeyCode.U, KeyCode.LeftControl }));

        // A new run: the engine is reset, but the test's data folder, and with it PlayerPrefs,
        // stays.
        Engine.Reset();
        var input = StartInput();
        Assert.Equal(new[] { KeyCode.F }, input.playerKeyboardConfig.worldAction);
        // Given as U then LeftControl, the sequence is stored with the modifier first.
        Assert.Equal(new[] { KeyCode.LeftControl, KeyCode.U }, input.playerKeyboardConfig.skill_B);
        Assert.Equal(new[] { KeyCode.Return }, input.defaultKeyboardConfig.worldAction);

        InputFeed.Press(KeyCode.F);
        Engine.Step();
        AssertButton(input.playerInput.worldAction, true, true, false);

        var prompt = new GameObject("Prompt");
        input.SetButtonImage("Prompt", prompt, InputController.InputButtonType.WorldAction);
        Assert.Equal("F", TextAt(prompt.transform.GetChild(0), "Name"));
    }

    // A pad calibrated in the options is saved in PlayerPrefs "SavedControllers"; on the next run a pad with that name is
    // read through its saved buttons and axes.
    [Fact]
    public void CalibratedPadIsSavedAndReadOnTheNextRun()
    {
        var input = StartInput();
        InputFeed.SetJoystickNames("USB Gamepad");
        Assert.True(input.GetNewGamepad());
        // One name per CustomInputButton, in enum order: the index is cast to the enum, so these
        // 18 entries must follow its order.
        string[] calibration = { "Button0", "Button1", "Button2", "Button3", "Button4", "Button5", "Button6", "Button7", "Axis7Inv",
            "Axis7NoInv", "Axis6NoInv", "Axis6Inv", "Axis9NoInv", "Axis10NoInv", "AxisX", "AxisY", "Axis3NoInv", "Axis4Inv" };
        for (int i = 0; i < calibration.Length; i++)
            Assert.True(input.SaveCustomGamepadButton((InputController.CustomInputButton)i, calibration[i]));
        input.SaveCustomGamepadConfiguration();

        Engine.Reset();
        input = StartInput();
        // The pad has to be reported again after the reset before its saved calibration is used.
        InputFeed.SetJoystickNames("USB Gamepad");
        InputFeed.HoldButton("Button0");
        // Axis4Inv is the last calibration entry; at 1 it reads as an attack Up.
        InputFeed.SetAxis("Axis4Inv", 1f);
        Engine.Step();
        Assert.Equal((1, 0), (input.myInput, input.customController));
        AssertButton(input.playerInput.worldAction, true, true, false);
        Assert.Equal(InputController.InputDirection.Up, input.playerInput.characterAttack);
    }

    // With a pad plugged in, its buttons drive the actions of their keys and the prompts show its icons: in the node
    // world the Xbox pad's A steps forward as Return does and Y opens the pause wheel as Escape does, its Select prompt
    // showing A; the PS4 pad's triangle closes it, its cross steps forward and, the wheel opened again, the prompt shows the cross.
    [Fact]
    public void PadButtonsDriveTheirActionsAndThePromptsShowThePadsIcons()
    {
        NewGame(new Zone("Zone", 1, 3, z => { z.Path(0, 0, NodeDirection.Forward); z.Path(0, 1, NodeDirection.Forward); }));
        var input = InputController.current;
        // 20 frames per push, so each menu or step has begun before the next assert.
        void Push(string button) { InputFeed.PressButton(button); Engine.Step(20); }
        string SelectIcon() => input.instancesStorage[input.instancesTag.IndexOf("HelperButton1")].GetComponent<UnityEngine.UI.Image>().sprite.name;

        InputFeed.SetJoystickNames("Controller (XBOX 360 For Windows)");
        Engine.Step();  // the frame the game takes to attach an Xbox pad
        Push("Button0");
        // Lets the step forward end before the node position is read.
        Settle();
        Assert.Equal(new IntVector3(0, 0, 1), Here.positionIndex);
        Push("Button3");
        Assert.Equal(FSM.State.SubMenu, State);
        Assert.Equal("buttonA", SelectIcon());

        // The pad is swapped with no extra frame; its Button3 still closes the wheel.
        InputFeed.SetJoystickNames("Wireless Controller");
        Push("Button3");
        Assert.Equal(FSM.State.NodeWorld, State);
        // On this pad Button1 steps forward, where the Xbox pad used Button0.
        Push("Button1");
        Settle();
        Assert.Equal(new IntVector3(0, 0, 2), Here.positionIndex);
        Push("Button3");
        Assert.Equal("buttonPS4_X", SelectIcon());
        AssertNoErrors();
    }
}
