/*
 * Shows a row of life icons that fade in, hold and fade out. Init builds one sprite per life under
 * Container, and RemoveALife breaks the last remaining one after a delay. Fades run on a static
 * CoroutineAgent shared by every instance, and all widgets share a single alpha value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LifeUIController : MonoBehaviour {

    public Transform Container;
    public GameObject LifePrefab;
    public List<UIWidget> widgets = new List<UIWidget>();
    float ShowTime;
    List<GameObject> lifes = new List<GameObject>();
    float speed = 1f;
    float alpha;
	// Use this for initialization
	public void Awake() {
        // The agent is static, so it is created only when none exists yet; later instances reuse
        // it.
        if (agent == null)
        {
            GameObject obj = new GameObject("CoroutineAgent");
            agent = obj.AddComponent<CoroutineAgent>();
        }
        // The object starts inactive, and Show activates it.
        gameObject.SetActive(false);
	}
	public void Show () {
        gameObject.SetActive(true);
        // Gives the fade-in and hold phase three seconds before Hide starts.
        ShowTime = 3;
        agent.StopCoroutine(Showing());
        agent.StopCoroutine(Hide());
        agent.StartCoroutine(Showing());
	}

	void OnEnable () 
    {
        
	}

    public void RemoveALife(float delay = 1)
    {
        // Calls Removeing by name after delay seconds, one second by default.
        Invoke("Removeing", delay);
    }

    public void Init(int Lifes)
    {
        for (int i = 0; i < Lifes; i++)
        {
            GameObject life = Instantiate(LifePrefab) as GameObject;
            life.transform.SetParent(Container);
            // Each life sprite joins widgets so that the shared alpha reaches it. Depth and scale
            // are set after parenting.
            widgets.Add(life.GetComponent<UISprite>());
            life.GetComponent<UISprite>().depth = 3;
            life.transform.localScale = Vector3.one;
            lifes.Add(life);

        }
        // Requests a grid layout pass so the new icons are arranged.
        Container.GetComponent<UIGrid>().repositionNow = true;
    }
    static CoroutineAgent agent = null;

    public void SetAlpha(float value)
    {
        alpha = value;
        for (int i = 0; i < widgets.Count; i++)
        {
            widgets[i].alpha = alpha;
        }
    }


    void Removeing()
    {
        if (lifes.Count > 0)
        {
            // The last life leaves lifes but stays in widgets, so it keeps fading with the others
            // until UnFillLife disables it.
            agent.StartCoroutine(UnFillLife(lifes[lifes.Count - 1].GetComponent<UISprite>()));
            lifes.RemoveAt(lifes.Count - 1);
        }
    }

    IEnumerator Showing()
    {
        while (ShowTime > 0)
        {
            // Alpha moves toward 0.7 at one unit per second. From 0 it takes 0.7 s to get there,
            // then holds until the three seconds are used up.
            alpha = Mathf.MoveTowards(alpha, 0.7f, speed * Time.deltaTime);
            for (int i = 0; i < widgets.Count; i++)
            {
                widgets[i].alpha = alpha;
            }
            ShowTime -= Time.deltaTime;
            yield return null;
        }
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        while (alpha > 0)
        {
            // Fades to zero at the same rate, taking 0.7 s from 0.7.
            alpha = Mathf.MoveTowards(alpha, 0, speed * Time.deltaTime);
            for (int i = 0; i < widgets.Count; i++)
            {
                widgets[i].alpha = alpha;
            }
            yield return null;
        }
    }

    IEnumerator UnFillLife(UISprite sprite)
    {
        AudioSource source = sprite.GetComponent<AudioSource>();
        if (source != null)
        {
            source.Play();
        }
        // Swaps in the broken sprite, then hides it one second later.
        sprite.spriteName = "PoliceModeLifesBroken";
        yield return new WaitForSeconds(1);
        sprite.enabled = false;
    }
}
