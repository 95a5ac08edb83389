using UnityEngine;

/// <summary>
/// Scene singleton for the menu's panels.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;
    public GameObject tutorialPanel;

    void Awake()
    {
        instance = this;
    }

    public void showTutorial(bool show)
    {
        tutorialPanel.SetActive(show);
    }
}
