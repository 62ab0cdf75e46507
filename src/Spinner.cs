/*
 * Shows a busy indicator that steps its rotation on unscaled time while active. Spin shows it and
 * restarts the loop, and Stop hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spinner : MonoBehaviour
{
    private float stepAngle = 24f;
    private bool active;
    private RectTransform spinner;

    void Awake()
    {
        spinner = GetComponent<RectTransform>();
        // The spinner starts hidden until Spin is called.
        gameObject.SetActive(false);
    }

    public void Spin()
    {
        gameObject.SetActive(true);
        active = true;
        // Restarting stops any earlier loop, so repeated Spin calls do not speed up the rotation.
        StopAllCoroutines();
        StartCoroutine(spinRoutine());
    }

    public void Stop()
    {
        active = false;
        // Deactivating the object also halts its coroutines.
        gameObject.SetActive(false);
    }
    IEnumerator spinRoutine()
    {
        while (active)
        {
            Vector3 angle = spinner.localEulerAngles;
            angle.z -= stepAngle;
            spinner.localEulerAngles = angle;
            // Realtime waits keep the 24-degree steps at about 480 degrees a second even when
            // timeScale is 0.
            yield return new WaitForSecondsRealtime(0.05f);
        }
        gameObject.SetActive(false);
    }
}
