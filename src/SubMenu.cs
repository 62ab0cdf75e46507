using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SubMenu : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onBackButton; 
    //all of the steps that should take place on closing, such as stopping listener coroutines
    //as well as specials like closing the privKeyOutput
    [SerializeField]
    private UnityEngine.UI.Button BackIcon;
    public bool usesBackButton = true; //for submenus that have their own animation to go back

    void Awake()
    {
        // Every sub menu starts hidden; MainMenuController shows the first one in its Start.
        Display(false);
    }

    public void Display(bool isDisplayed)
    {
        gameObject.SetActive(isDisplayed);
        // The back icon shows only while the menu is displayed and usesBackButton is set.
        ShowBackIcon(isDisplayed && usesBackButton);
    }

    private void ShowBackIcon(bool show)
    {
        BackIcon.gameObject.SetActive(show);
    }
}
