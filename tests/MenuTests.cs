using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void BackKeyLoadsTheNamedScene()
    {
        Add<BackButtonScript>(Go("Back")).goToSceneName = "SchoolSelection";
        Host.Frames(1);
        Host.Key(KeyCode.Escape, true);
        Host.Frames(1);
        Assert.Equal("SchoolSelection", SceneManager.GetActiveScene().name);
    }
}
