using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Counts down from duration seconds of game time and calls onTimeUp once when it reaches zero.
/// </summary>
public class UTimer : MonoBehaviour
{
    [SerializeField]
    private float duration = 60f;
    [SerializeField]
    private UnityEvent onTimeUp = new UnityEvent();

    public float timeLeft { get; private set; }

    void Awake()
    {
        timeLeft = duration;
    }

    void Update()
    {
        if (timeLeft <= 0) return;
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            onTimeUp.Invoke();
        }
    }

    /// <summary>
    /// The time left as "m:ss", rounded up to whole seconds.
    /// </summary>
    public override string ToString()
    {
        return UTools.timeString((int)System.Math.Ceiling(timeLeft));
    }
}
