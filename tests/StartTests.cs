/*
 * Checks the main scene on a first launch and the log handling across two launches in the same
 * data folder. Restart resets EngineLoop and empties the static
 * VideoInfoButtonController.videoInfoButtons before Program.Start, because statics persist within
 * one test process. The first run checks the prompt, panels, watermark, version, store item and
 * that output_log.txt records userDirectory. The second launch must move that log to output.old in
 * the persistent data folder and begin a new one.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    // Starts the program again in the same data folder, as a second launch does.
    static void Restart()
    {
        EngineLoop.Reset();
        // Emptied before the new start; otherwise buttons from the first launch would stay in the
        // static list.
        VideoInfoButtonController.videoInfoButtons.Clear();
        Program.Start();
    }

    [Fact]
    public void MainSceneComesUpAndTheNextStartKeepsThePreviousLog()
    {
        Harness.Start();
        Assert.Contains("anonymous usage data", Harness.Run("show Message Text"));
        Harness.Run("click Yes Button", "wait 1");
        // This variant (built-in pipeline line) asks no terms or registration prompt after it.
        Assert.Contains("Modal Panel: inactive", Harness.Run("show Modal Panel"));
        Assert.Contains("Select Video Panel: active", Harness.Run("show Select Video Panel"));
        string watermark = Harness.Run("show Watermark");
        Assert.Contains("Watermark: active", watermark);
        Assert.DoesNotContain("not drawn", watermark);
        Assert.Contains("v1.0.0", Harness.Run("show Version Text"));
        Assert.Contains("annual_subscription", Harness.Run("show Store Item(Clone)/Title"));
        Harness.Run("click Browse Button", "click Cancel Button");
        // The log is read before quitting so it can be compared with what the next launch keeps.
        string log = File.ReadAllText(Path.Combine(Application.dataPath, "output_log.txt"));
        Assert.Contains("userDirectory", log);
        Assert.DoesNotContain("Failed to get response", log);
        Harness.Run("quit");

        Restart();
        Assert.Contains("Modal Panel: inactive", Harness.Run("show Modal Panel"));
        // After the restart, output.old holds exactly the first log, and the new log has no
        // userDirectory line.
        Assert.Equal(log, File.ReadAllText(Path.Combine(Application.persistentDataPath, "output.old")));
        Assert.DoesNotContain("userDirectory", File.ReadAllText(Path.Combine(Application.dataPath, "output_log.txt")));
    }
}
