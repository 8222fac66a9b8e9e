/*
 * Draws a short beam from this object toward an attack offset by enabling the beam's line renderer
 * for 0.2 seconds; each ArcherAttack call starts its own coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcherController : MonoBehaviour
{
    public GameObject beam;
    private LineRenderer lr;

    void Start()
    {
        lr = beam.GetComponent<LineRenderer>();
        lr.positionCount = 2;
    }

    void Update()
    {
        
    }

    public void ArcherAttack(Vector3 dir)
    {
        StartCoroutine(Attack(dir));
    }

    private IEnumerator Attack(Vector3 dir)
    {
        lr.enabled = true;
        // Both endpoints move 0.01 toward negative z. dir is a relative offset, so endpoint 1
        // lands on the target's position.
        lr.SetPosition(0, transform.position - new Vector3(0, 0, 0.01f));
        lr.SetPosition(1, transform.position + dir - new Vector3(0, 0, 0.01f));
        yield return new WaitForSeconds(0.2f);
        lr.enabled = false;
        yield return null;
    }
}
