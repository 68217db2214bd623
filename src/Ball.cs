using System;
using UnityEngine;

/// <summary>
/// A thrown ball: it touches the floor, the rim, the bird and the goal, and ends once, with a goal or
/// a fail.
/// </summary>
public class Ball : MonoBehaviour
{
    public static event Action<float, float, bool, bool, bool> OnGoal;
    public static event Action OnFail;
    public static event Action OnThrow;

    public bool ended;
    bool floored, clear = true, special;
    Vector3 throwPoint;

    public void Throw(Vector3 velocity)
    {
        throwPoint = transform.position;
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.velocity = velocity;
        OnThrow?.Invoke();
    }
    void OnCollisionEnter(Collision collision)
    {
        Touch(collision.gameObject);
    }
    void OnTriggerEnter(Collider other)
    {
        Touch(other.gameObject);
    }
    void Touch(GameObject other)
    {
        if (ended)
        {
            return;
        }
        switch (other.tag)
        {
            case "Floor":
                // The first bounce is allowed; the second one is a miss.
                ended = floored;
                floored = true;
                if (ended)
                {
                    OnFail?.Invoke();
                }
                break;
            case "Rim":
                clear = false;
                break;
            case "Bird":
                special = true;
                break;
            case "Goal":
                ended = true;
                OnGoal?.Invoke(Vector3.Distance(throwPoint, other.transform.position), throwPoint.y, floored, clear, special);
                break;
        }
    }
}
