/*
 * Moves the player's avatar from the axis inputs. On key 1 or 2 it asks ResourceController to
 * spawn that piece order for this avatar's side at its current position.
 */
using UnityEngine;

public class HeroController : MonoBehaviour
{
    public float movementSpeed = 4f;
    public bool isCold = true;
    public GameObject[] spawnList;

    Rigidbody2D rb;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        float v = Input.GetAxisRaw("Vertical");
        float h = Input.GetAxisRaw("Horizontal");

        // Diagonal input is scaled by 0.707 (about 1/√2). For example, h = v = 1 at speed 4 gives
        // about 2.83 per axis, which is about 4 overall.
        if (Mathf.Approximately(v, 0) || Mathf.Approximately(h, 0))
        {
            rb.velocity = new Vector2(h, v) * movementSpeed;
        }
        else
        {
            rb.velocity = new Vector2(h, v) * 0.707f * movementSpeed;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ResourceController.instance.SpawnWithResource(isCold, 1, transform.position);
        }
        else
        {
            // The else means only one spawn request per frame, and key 1 wins.
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ResourceController.instance.SpawnWithResource(isCold, 2, transform.position);
            }
        }
    }
}
