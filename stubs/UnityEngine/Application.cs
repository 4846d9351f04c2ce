// Stand-in for Unity's Application: data folders and opening an address.
using System;
using System.IO;

namespace UnityEngine;

public static class Application
{
    public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
    public static string persistentDataPath { get; set; } =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CraftingDead");

    // No browser: the address is logged.
    public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
}
