/*
 * Handles the menu's buttons: log out calls ServerManager.LogOut, closes the modal and loads the
 * MainMenu scene, and the tutorial button loads the Tutorial scene.
 */
using UnityEngine;
using Roshambo.Networking;
using UnityEngine.SceneManagement;

public class ModalMenu : MonoBehaviour {
    [SerializeField] private Modal modalWindow;
    
    void Start() {
        
    }

    public void LogOutPressed() {
        ServerManager.LogOut();
        modalWindow.Close();
        SceneManager.LoadScene("MainMenu");
    }

    public void TutorialPressed() {
        SceneManager.LoadScene("Tutorial");
    }
}
