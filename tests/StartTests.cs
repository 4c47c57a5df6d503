/*
 * Boots the game and checks that only the loading panel opens, the managers exist, three hero
 * configs load and no name is saved.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void BootOpensLoadingWithTheManagersInitialised()
    {
        Game.Boot();

        Assert.Equal(new[] { "LoadingUI" }, Game.OpenPanels());
        Assert.NotNull(PnlMgr.Instance.uiCamera);
        Assert.NotNull(PnlMgr.Instance.monsterNamesObj);
        Assert.Equal(3, ConfigMgr.Instance.GetCfgHeros().Count);
        Assert.False(PlayInfo.Instance.IsName);
        Assert.NotNull(GameMgr.Instance);
    }
}
