using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Button MenuButton;
    [SerializeField]
    private UnityEngine.UI.Button BackButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI title;
    [SerializeField]
    private bool usesBackButton = true; //for submenus that have their own animation to go back
    /// <summary>
    /// Every menu starts hidden; the controller shows GameMode in its Start, which runs after all
    /// Awake calls.
    /// </summary>
    private void Awake()
    {
        if (!usesBackButton)
        BackButton.gameObject.SetActive(false);
        gameObject.SetActive(false); //assuming that the game menu is set to Gamemode first
    }

    public void OpenModalMenu()
    {
        Static.modal.ShowMenu();
    }

}
