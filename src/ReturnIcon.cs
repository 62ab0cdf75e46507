/*
 * Spins and grows the icon with a completion fraction.
 */
using UnityEngine;

public class ReturnIcon : MonoBehaviour
{
    public void SetCompletionPercent(float percent)
    {
        // At 1.0 the icon turns 780 degrees (two full turns plus 60) and is scaled up to 3 times.
        transform.eulerAngles = new Vector3(0, 0, percent * 780f);
        transform.localScale = new Vector3(percent * 3f, percent * 3f, 1);
    }
}
