/*
 * Plays the assigned clip once at volume 0.3 at this object's position, waitTime seconds after
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BgmController : MonoBehaviour
{
    public AudioClip bgm;
    public float waitTime;

    void Start()
    {
        StartCoroutine(PlayBgm());
    }

    void Update()
    {
        
    }

    private IEnumerator PlayBgm()
    {
        yield return new WaitForSeconds(waitTime);
        AudioSource.PlayClipAtPoint(bgm, transform.position, 0.3f);
    }
}
