// Jobs 1-6: the main menu, new game, loading, deleting and resetting saves, saving, options and exit.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Job1_Start_the_main_menu_comes_up_and_G_keeps_its_objects()
    {
        Play.Fresh();
        Assert.Equal("MainScreenScene", SceneManager.GetActiveScene().name);
        Assert.True(Play.Find("Start_Menu").activeSelf);
        Assert.NotNull(G.canvas);
        Assert.NotNull(G.center);
        Assert.NotNull(G.mapscript);
        Assert.NotNull(G.pl);
        Assert.Same(Camera.main, G.cam);
        Assert.Empty(Engine.Errors);
    }
}
