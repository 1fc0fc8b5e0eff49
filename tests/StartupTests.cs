using UnityEngine;
using Xunit;

public class StartupTests : SceneTest
{
    [Fact]
    public void PreloaderLoadsANewLocalSaveAndTheMainMenu()
    {
        MakeLoading();
        Make<Preloader>();

        RunUntil(() => Engine.loadedScene != null);

        Assert.Equal("MainMenu", Engine.loadedScene);
        Assert.Equal(string.Empty, GameData.Data.profile.nickname);
        Assert.Empty(GameData.Data.cars);
    }
}
