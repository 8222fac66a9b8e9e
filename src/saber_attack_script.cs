/*
 * Runs a fixed horizontal lunge when makeattack is set to true. Update consumes the flag and
 * starts make_attack unless a lunge is already running. The coroutine moves at 5 units/s along +x
 * for 0.13 s, pauses 0.04 s, returns, and snaps back. The trail is disabled for the whole lunge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class saber_attack_script : MonoBehaviour
{
    /// <summary>
    /// Blocks overlapping lunges. It is set at the coroutine's start and cleared at its end.
    /// </summary>
    private bool in_attack = false;
    public bool makeattack = false;
    private Rigidbody2D rb;
    private TrailRenderer tr;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        tr = GetComponent<TrailRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (makeattack)
        {
            attack();
            // The flag is cleared even when attack refuses, so a request made during a lunge is
            // dropped, not queued.
            makeattack = false;
        }
    }

    private void attack()
    {
        if (!in_attack)
        {
            StartCoroutine("make_attack");
        }
    }

    private IEnumerator make_attack()
    {
        in_attack = true;
        tr.enabled = false;

        Vector3 curr_pos = transform.position;

        rb.velocity = new Vector3(5, 0, 0);
        yield return new WaitForSeconds(0.13f);
        rb.velocity = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(0.04f);

        rb.velocity = new Vector3(-5, 0, 0);
        yield return new WaitForSeconds(0.13f);
        rb.velocity = new Vector3(0, 0, 0);
        // Snaps to the saved position, so velocity timing errors do not move the object over
        // repeated lunges.
        transform.position = curr_pos;

        tr.enabled = true;
        in_attack = false;

    }
}
