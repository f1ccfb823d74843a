/*
 * Slides main_obj in and out with its Animation clips and keeps active in step with whether it is
 * shown. Show turns it on, resets its position and plays a slide-in clip picked by tablet; an
 * animated Hide plays the out clip and deactivates the object only once that clip finishes.
 */
using System.Collections;
using UnityEngine;

public class FlyPanel : MonoBehaviour
{
    [HideInInspector]
    public bool     active;
    public bool     start_hidden;

    public Animation anim;
    public GameObject main_obj;

    public bool     tablet;

    public TweenAlpha tween_alpha;

    // Use this for initialization
    void Start()
    {
        // Replaces any anim set in the inspector, so main_obj must carry an Animation component.
        anim = main_obj.GetComponent<Animation>();

        if (start_hidden)
            main_obj.SetActive(false);
    }

    public void Show(bool animated)
    {
        StopAllCoroutines();
        if (animated)
        {
            main_obj.SetActive(true);
            main_obj.transform.localPosition = new Vector3(0, 683, 0);

            if(!tablet)
                anim.Play("top_slide_anim");
            else
                anim.Play("bottom_slide_in");

            active = true;
        }
        else
        {
            main_obj.SetActive(true);

            active = true;
        }
    }

    public void Hide(bool animated)
    {
        if (animated)
        {
            if (!MainGameplay.paused)
            {

                anim.Play("out_slide_anim");

                StartCoroutine(SlideOutAnimation());
            }
            else
            {
                main_obj.SetActive(false);
                active = false;
            }
        }
        else
        {
            main_obj.SetActive(false);
            active = false;
        }
    }

    IEnumerator SlideOutAnimation()
    {
        // Waits at least one frame before checking isPlaying, so the clip just started in Hide is
        // counted.
        do
        {
            yield return null;
        }
        while (anim.isPlaying);

        main_obj.SetActive(false);
        active = false;
    }
}
