// Test helpers: a fresh data folder and program start per test, WAV media, the stand-in servers.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    static StandIns.StandInServer servers;
    public static string Data { get; private set; }
    public static string ServerFolder => servers.Folder;

    // Starts the program as `dotnet run --project host` does, in a fresh data folder.
    public static void Start()
    {
        EngineLoop.Reset();
        VideoInfoButtonController.videoInfoButtons.Clear();
        // Flags that a run ended mid-coroutine leaves set (a new process starts with them false); they hide logged errors' dialogs.
        MirrorMimicFunctionActivator.addingNewWebcam = URLPlaylistEntryHandler.addingURLVideo = ModalPanelLog.errorIsDetected = false;
        Data = Path.Combine(Path.GetTempPath(), "vpp-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_DATA_DIR", Data);
        if (servers == null) servers = StandIns.StandInServers.Start(Path.Combine(Path.GetTempPath(), "vpp-tests", "servers-" + Guid.NewGuid().ToString("N")));
        Program.Start();
    }

    // Runs typed commands as a user would; returns what they print.
    public static string Run(params string[] lines) => string.Join("\n", lines.Select(Commands.Run));

    // A silent 8 kHz mono 16-bit WAV of the given length, in the test's data folder.
    public static string Wav(string name, float seconds)
    {
        int samples = (int)(seconds * 8000);
        string path = Path.Combine(Data, name);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples * 2); w.Write(new byte[samples * 2]);
        }
        return path;
    }
}
