/*
 * Moves a bullet in a straight line: Launch starts a coroutine that advances it by speed units per
 * second along the given direction every frame, with no end condition.
 */
using System.Collections;
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;

public class Bullet : NetworkBehaviour
{
    public float speed = 25;

    public void Launch(Vector3 direction)
    {
        StartCoroutine(Move(direction));
    }

    IEnumerator Move(Vector3 direction)
    {
        while (true)
        {
            transform.position += speed * Time.deltaTime * direction;
            yield return null;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        
    }
}
