// The start: does Unity's part (builds the main scene, runs the player loop, reads typed commands).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // The first scene holds only the loader, which loads the main scene.
    const string LoaderScene = "Loader";

    public static int Main(string[] args)
    {
        // CommandLineUtility reads the program's arguments through Environment.GetCommandLineArgs.
        StandIns.StandInServer servers = null;
        if (Environment.GetEnvironmentVariable("STANDIN_SERVERS") != "off")
            servers = StandIns.StandInServers.Start(Path.Combine(Application.persistentDataPath, "standin-servers"));

        Start();

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string output = Commands.Run(line);
            if (!string.IsNullOrEmpty(output)) Console.WriteLine(output);
        }
        if (!EngineLoop.QuitRequested)
        {
            Application.Quit();
            EngineLoop.RunFrames(1);
        }
        if (servers != null) servers.Stop();
        return 0;
    }

    // What the engine does when the program starts: the first scene holds the loader, which loads the main scene.
    public static void Start()
    {
        // The engine's runtime (Mono) answers the home folder for the Personal folder, which the file browsers start from; .NET answers "" where ~/Documents is missing.
        if (Environment.GetFolderPath(Environment.SpecialFolder.Personal) == "")
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
        // A build carries the project's StreamingAssets (src/StreamingAssets, copied to the output) in its data folder.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
            File.Copy(file, Path.Combine(Application.streamingAssetsPath, Path.GetFileName(file)), true);
        SceneManager.RegisterSceneBuilder(LoaderScene, () => new GameObject("Scene Loader", typeof(SceneLoader)));
        MainScene.Register();
        SceneManager.LoadScene(LoaderScene);
        EngineLoop.RunFrames(3);
    }
}
