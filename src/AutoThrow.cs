using UnityEngine;

/// <summary>
/// Throws the menu's display ball into the net again and again.
/// </summary>
public class AutoThrow : MonoBehaviour
{
    Vector3 start;

    void Start()
    {
        start = transform.position;
        Throw();
    }
    void Throw()
    {
        transform.position = start;
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.velocity = new Vector3(-2f, 5f, 0f);
        Invoke("Throw", 2f);
    }
}
