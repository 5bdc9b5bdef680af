/*
 * Drives the Menu scene and its buttons, checking objects by name and sounds or log lines by
 * counting captured output with Printed. The first test goes from the menu to the credits, then to
 * the game and back to the menu. It checks that the round trip leaves a single SceneManagement and
 * posts the music only once. The button tests call the pointer and click handlers directly rather
 * than going through input.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuLoadsBankOnceShowsCreditsAndSurvivesReturn()
    {
        Load("Menu");
        Wait(0.1f);
        Assert.Equal(1, Printed("Wwise: load bank Main"));
        Assert.Equal(1, Printed("Wwise: post Play_music"));
        FakeLoader loader = Find<FakeLoader>("FakeLoader");
        // The Credits and Menu objects are expected never to be present together while the credits
        // are shown.
        loader.ShowCredits();
        Assert.True(GameObject.Find("Credits") && !GameObject.Find("Menu"));
        loader.HideCredits();
        loader.LoadGame();
        Wait(0.1f);
        Assert.NotNull(GameObject.Find("Player"));
        // Returning to the menu must keep exactly one SceneManagement, and the Play_music count
        // must still be 1.
        Find<SceneManagement>("SceneManagement").LoadMenu();
        Wait(0.1f);
        Assert.Single(Object.FindObjectsOfType<SceneManagement>());
        Assert.Equal(1, Printed("Wwise: post Play_music"));
        Find<SceneManagement>("SceneManagement").ShowCredits();
        Assert.True(GameObject.Find("Credits") && !GameObject.Find("Menu"));
        // After the return trip, a FakeLoader must again be found by name and its credits must
        // show the back button.
        Find<FakeLoader>("FakeLoader").ShowCredits();
        Assert.NotNull(GameObject.Find("BackButton"));
    }

    [Fact]
    public void ButtonsSwapOnHoverPlaySoundsAndQuit()
    {
        Load("Menu");
        Button start = Find<Button>("StartButton");
        start.OnPointerEnter();
        Assert.True(start.buttonOn.activeSelf && !start.buttonOff.activeSelf);
        start.OnPointerExit();
        Assert.True(start.buttonOff.activeSelf && !start.buttonOn.activeSelf);
        start.Click();
        Assert.Equal(1, Printed("post Play_UI_hoover on StartButton"));
        Assert.Equal(1, Printed("post Play_UI_click on StartButton"));
        bool quit = false;
        // Hooking Application.quitting lets the test see the quit without ending the run.
        Application.quitting += () => quit = true;
        Find<Button>("QuitButton").QuitButton();
        Assert.True(quit);
        Assert.Contains("Quit", Output.ToString());
    }

    [Fact]
    public void ButtonWithoutVisualsLogsErrorAndStillPlaysHover()
    {
        Load("Menu");
        Button start = Find<Button>("StartButton");
        // With buttonOn cleared, hovering logs the missing-visual error once but still posts the
        // hover sound, and buttonOff stays active.
        start.buttonOn = null;
        Wait(0.04f);
        start.OnPointerEnter();
        Assert.Equal(1, Printed("Button Off or Button On GameObject is not assigned."));
        Assert.Equal(1, Printed("post Play_UI_hoover on StartButton"));
        Assert.True(start.buttonOff.activeSelf);
    }
}
