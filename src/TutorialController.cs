/*
 * Closes the shared modal when the tutorial scene loads and returns to the game menu on demand.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class TutorialController : MonoBehaviour
{
    public void Awake()
    {
        Static.modal.Close();
    }
    public void HomePressed()
    { 
        SceneManager.LoadScene("GameMenu");
    }
}
