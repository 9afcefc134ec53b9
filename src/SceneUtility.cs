using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes with a history, so that a screen's back button returns to the screen it was
/// opened from.
/// </summary>
public static class SceneUtility
{
    static List<string> listPreviousScene = new List<string>();

    public static void ChangeScene(string currentScene, string nextScene)
    {
        listPreviousScene.Add(currentScene);
        SceneManager.LoadScene(nextScene);
    }

    public static void ChangeScene(string nextScene)
    {
        ChangeScene(Application.loadedLevelName, nextScene);
    }

    /// <summary>
    /// With no history left, goes to StaticData.lastScene.
    /// </summary>
    public static void BackToPreviousScene()
    {
        string previousScene = StaticData.lastScene;
        int count = listPreviousScene.Count;
        if (count > 0)
        {
            previousScene = listPreviousScene[count - 1];
            listPreviousScene.RemoveAt(count - 1);
        }

        if (!string.IsNullOrEmpty(previousScene))
        {
            SceneManager.LoadScene(previousScene);
        }
    }

    public static void ClearAllScene()
    {
        listPreviousScene.Clear();
    }

    /// <summary>
    /// True outside the game scenes, which need the table's socket.
    /// </summary>
    public static bool isIgnoredScene()
    {
        return !Application.loadedLevelName.StartsWith("InGame");
    }
}
