/*
 * On Awake, stops this object's collider from colliding with every other collider anywhere under
 * the same root, so a hierarchy's own parts never collide. This object needs a Collider.
 */
using UnityEngine;

public class PlayerRigidbody : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        Collider[] THIS_COLLIDERS = this.transform.root.GetComponentsInChildren<Collider>();

        for (int i = 0; i < THIS_COLLIDERS.Length; i++)
        {
            if (this.GetComponent<Collider>() != THIS_COLLIDERS[i])
            {
                Physics.IgnoreCollision(this.GetComponent<Collider>(), THIS_COLLIDERS[i]);
            }
        }
    }
}
