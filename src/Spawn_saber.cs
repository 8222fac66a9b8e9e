/*
 * Fades the sprite in. It hides a grandchild object, raises alpha from 0 in steps of 0.02, waiting
 * at least 0.01 s per step (about fifty steps), then shows the grandchild again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawn_saber : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("Spawn");
    }

    IEnumerator Spawn()
    {
        gameObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        for (float i = 0f; i <= 1f; i += 0.02f)
        {
            // The color is read and written back each step because SpriteRenderer.color returns a
            // copy.
            Color c = gameObject.GetComponent<SpriteRenderer>().color;
            c.a = i;
            gameObject.GetComponent<SpriteRenderer>().color = c;
            yield return new WaitForSeconds(0.01f);
        }
        gameObject.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
