using UnityEngine;
using UnityEngine.UI;

public class TestTimer : MonoBehaviour
{
    public Text text;
    UTimer timer;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a child named "UTimer". Without it Find returns null and this line throws.
        timer = transform.Find("UTimer").gameObject.GetComponent<UTimer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once timeLeft reaches 0 the text stops updating, so whatever TestTimeup last wrote stays
        // shown.
        if (timer.timeLeft > 0)
        {
            text.text = timer.ToString();
        }
    }

    public void TestTimeup()
    {
        text.text = "TIMES UP";
    }
}
