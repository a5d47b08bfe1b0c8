using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheTitleGivesWayToTheStageSelectWithTheStageName()
    {
        Launch();
        Assert.True(Shown("title"));
        Assert.False(Shown("stageSelect"));

        Do("press title", "wait 1");

        Assert.False(Shown("title"));
        Assert.True(Shown("stageSelect"));
        Assert.Equal("Dawn", Text("StageNameText(Clone)"));
    }
}
