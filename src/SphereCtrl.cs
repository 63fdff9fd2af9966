/*
 * Moves this object after the Player object. Normally it eases toward the player and is then held
 * within 0.1 units of it on each axis. DisableClamp lifts that limit so the object glides from
 * where it is to the player over 1.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SphereCtrl : MonoBehaviour
{
    public float speed = 10;
    private Transform target;
    public bool clampFlag = true;

    private float x, y, z;

    private Vector3 temp;
    private float timer;
    
    void Start()
    {
        target = GameObject.Find("Player").transform;
    }

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.deltaTime);

        // The clamp follows the lerp, so the object never trails by more than 0.1 on any axis:
        // with the player at x = 5, a lerp result of 4.68 becomes 4.9.
        if (clampFlag)
        {
            x = Mathf.Clamp(transform.position.x, target.position.x - 0.1f, target.position.x + 0.1f);
            y = Mathf.Clamp(transform.position.y, target.position.y - 0.1f, target.position.y + 0.1f);
            z = Mathf.Clamp(transform.position.z, target.position.z - 0.1f, target.position.z + 0.1f);
            transform.position = new Vector3(x, y, z);
        }
        else
        {
            timer += Time.deltaTime;
            // Moves in a straight line from the stored start: at timer = 0.65 the object is
            // halfway. Lerp caps t at 1, so after 1.3 s it sits on the player.
            transform.position = Vector3.Lerp(temp, target.position, timer / 1.3f);
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine; timer resets only when it ends, so each run starts the
    /// glide from zero.
    /// </summary>
    public IEnumerator DisableClamp()
    {
        clampFlag = false;
        temp = transform.position;

        yield return new WaitForSeconds(1.3f);
        timer = 0;
        clampFlag = true;
    }
}
