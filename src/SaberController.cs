/*
 * Plays a lunge. SaberAttack moves the body along dir at five times its length for 0.13 s, pauses
 * 0.04 s, moves back for 0.13 s, then snaps to the start position. The trail renderer is turned
 * off in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaberController : MonoBehaviour
{
    TrailRenderer tr;
    // Start is called before the first frame update
    void Start()
    {
        tr = this.GetComponent<TrailRenderer>();
        tr.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SaberAttack(Vector3 dir)
    {
        StartCoroutine(Attack(dir));
    }

    private IEnumerator Attack(Vector3 dir)
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();

        // Travel driven by velocity may not land exactly on the start, so the position is saved
        // here and restored at the end. The piece's grid cell never changes.
        Vector3 currentPos = transform.position;

        rb.velocity = dir * 5;
        yield return new WaitForSeconds(0.13f);
        rb.velocity = Vector3.zero;

        yield return new WaitForSeconds(0.04f);

        rb.velocity = dir * -5;
        yield return new WaitForSeconds(0.13f);
        rb.velocity = Vector3.zero;

        transform.position = currentPos;
    }
}
