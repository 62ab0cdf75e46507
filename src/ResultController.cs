/*
 * Shows the stored match result text and returns to the game menu on Exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ResultController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI ResultText;

    void Start()
    {
        ResultText.text = Static.result;
    }

    public void Exit()
    {
        SceneManager.LoadScene("GameMenu");
    }
}
