// The start: does the engine's part for the boot scene and no more. It builds the boot scene's objects, runs the
// engine stand-in's frames until the level "Home" has loaded, then quits the application.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Welrinor;

public static class Program
{
    public static int Main(string[] args) {
        string url = args.Length > 0 ? args[0] : new Uri(Path.Combine(AppContext.BaseDirectory, "config.txt")).AbsoluteUri;
        Engine.realTime = true;

        new GameObject("ConfigDownloader").AddComponent<ConfigDownloader>().testUrl = url;
        new GameObject("ChartboostInitializer").AddComponent<ChartboostInitializer>();
        new GameObject("AdvManager").AddComponent<AdvManager>();
        new GameObject("UnityAdsState").AddComponent<UnityAdsState>();
        // The inspector's values are in place before Awake.
        var loaderObject = new GameObject("Loader");
        loaderObject.SetActive(false);
        Loader loader = loaderObject.AddComponent<Loader>();
        loader.logging = WelrinorLog.LoggingLevel.Debug;
        loader.progressImg = new GameObject("Progress").AddComponent<Image>();
        loaderObject.SetActive(true);

        bool loaded = Engine.RunUntil(() => Application.loadedLevelName == "Home");
        Engine.Quit();
        return loaded ? 0 : 1;
    }
}
