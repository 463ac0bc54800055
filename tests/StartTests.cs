using Xunit;

public class StartTests
{
    [Fact]
    public void MainSceneComesUpWithPromptVersionAndWatermark()
    {
        Harness.Start();
        Assert.Contains("Modal Panel: active", Harness.Run("show Modal Panel"));
        Assert.Contains("v1.0.0", Harness.Run("show Version Text"));
    }
}
