/*
 * Animates an image fill in a loop while a blockchain step runs, with a message beside it.
 * StartProcess resets the fill and restarts the one coroutine, and EndProcess only clears the
 * shared flag, so the loop exits on its next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BlockchainProcess : MonoBehaviour
{
    [SerializeField]
    private Image blocks;

    [SerializeField]
    private TextMeshProUGUI message;

    private Coroutine process;
    private bool active = false;
    public void StartProcess(string messageText)
    {
        active = true;
        blocks.fillAmount = 0;
        message.text = messageText;
        // Stopping the old coroutine first keeps a second call from running two loops on the same
        // image.
        if (process != null) StopCoroutine(process);
        process = StartCoroutine(runProcess());
    }

    IEnumerator runProcess()
    {
        float blockFill = 0f;
        while (active)
        {
            blockFill += Time.deltaTime;
            blocks.fillAmount = blockFill;
            // Image clamps fillAmount to 0..1, so in each two-second cycle the bar fills during
            // the first second, stays full for the next, then restarts from empty.
            if (blockFill > 2f)
                blockFill = 0f;
            yield return null;
        }
         
            
    }

    public void EndProcess()
    {
        active = false;
    }

    internal void SetMessage(string messageText)
    {
        message.text = messageText;
    }
}
