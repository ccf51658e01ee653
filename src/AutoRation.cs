/*
 * Rotates the object by a fixed Euler step on the enabled axes every speed seconds while IsLoop is
 * set; with the defaults that is 30 degrees about Z once a second.
 */
using UnityEngine;

public class AutoRation : MonoBehaviour {
    public bool IsLoop = true;

    public bool UseX;
    public float XOnceMove;
    public bool UseY;
    public float YOnceMove;
    public bool UseZ = true;
    public float ZOnceMove= 30f;

    public float speed = 1f;
    private float currentTime;

    void Start()
    {
        currentTime = Time.deltaTime;
    }
    void Update()
    {
        // Rotation stops entirely when all three axes are enabled.
        if (UseX && UseY && UseZ)
        {
            return;
        }

        if (Time.time > currentTime + speed)
        {
            if (IsLoop)
            {
                MoveRule();
                currentTime = Time.time;
            }
        }
    }

    void MoveRule()
    {
        // Disabled axes stay 0, so they add no rotation.
        Vector3 tmp = Vector3.zero; 
        if (UseX)
        {
            tmp.x = XOnceMove;
        }

        if (UseY)
        {
            tmp.y = YOnceMove;
        }

        if (UseZ)
        {
            tmp.z = ZOnceMove;
        }

        this.transform.Rotate(tmp);
        
    }
}
