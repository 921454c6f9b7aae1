using Xunit;

public class SmokeTests
{
    [Fact]
    public void GameAssemblyLoads()
    {
        Assert.Equal("Game", typeof(GameAttribute).Assembly.GetName().Name);
    }
}
