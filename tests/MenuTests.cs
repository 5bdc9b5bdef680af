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
        loader.ShowCredits();
        Assert.True(GameObject.Find("Credits") && !GameObject.Find("Menu"));
        loader.HideCredits();
        loader.LoadGame();
        Wait(0.1f);
        Assert.NotNull(GameObject.Find("Player"));
        Find<SceneManagement>("SceneManagement").LoadMenu();
        Wait(0.1f);
        Assert.Single(Object.FindObjectsOfType<SceneManagement>());
        Assert.Equal(1, Printed("Wwise: post Play_music"));
        Find<FakeLoader>("FakeLoader").ShowCredits();
        Assert.NotNull(GameObject.Find("BackButton"));
    }
}
