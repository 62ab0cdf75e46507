/*
 * Makes a copy notification grow and fade out, then destroys it after lifeSpan seconds. The same
 * code drives either a UI Image or a SpriteRenderer, chosen by isUI. Start fetches only the
 * components that branch needs, and FixedUpdate then uses them.
 */
using System.Collections;
using UnityEngine;

public class ClipboardNotify: MonoBehaviour
{
    private SpriteRenderer sprite;
    private RectTransform rectTransform;
    private UnityEngine.UI.Image image;
    [SerializeField]
    private bool isUI = false;
    [SerializeField]
    private Vector3 movement = new Vector3(0,2,0);
    [SerializeField]
    private float lifeSpan = 1.5f;
    void Start()
    {
        //give slight movement and fade over one time unit
        if (isUI)
        {
            rectTransform = GetComponent<RectTransform>();
            image = GetComponent<UnityEngine.UI.Image>();
        }
        else
            sprite = GetComponent<SpriteRenderer>();
        StartCoroutine(selfDestroy());
    }

    void FixedUpdate()
    {
        if (isUI)
        {
            // The scale compounds by 1 + 0.5·dt each step, so it grows by about e^(0.5·t), roughly
            // 2.1 times over the default 1.5 seconds.
            rectTransform.localScale *= (1 + Time.deltaTime * 0.5f);
            // Alpha drops by 1/lifeSpan per second, so a fully opaque image reaches zero just as
            // selfDestroy fires; with 1.5 seconds that is about 0.67 per second.
            image.color -= new Color(0, 0, 0, (1/lifeSpan) * Time.deltaTime);
        }
        else
        {
            transform.localScale *= (1 + Time.deltaTime * 0.5f);
            sprite.color -= new Color(0, 0, 0, 1 / lifeSpan * Time.deltaTime);
        }
    }
    IEnumerator selfDestroy()
    {
        yield return new WaitForSeconds(lifeSpan);
        Destroy(gameObject);
    }
}
