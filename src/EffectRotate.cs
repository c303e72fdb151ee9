/*
 * Spins its object every frame at per-axis speeds in degrees per second.
 */
using UnityEngine;

public class EffectRotate : MonoBehaviour
{
    public float SpeedX = 0;
    public float SpeedY = 0;
    public float SpeedZ = 0;
    private Transform mTransform = null;

    void Awake()
    {
        mTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled delta time keeps the spin going while Time.timeScale is zero. For example,
        // SpeedY 90 turns a quarter circle per real second.
        float deltTime = Time.unscaledDeltaTime;
        float localSpeedX = SpeedX * deltTime;
        float localSpeedY = SpeedY * deltTime;
        float localSpeedZ = SpeedZ * deltTime;
        if (null != mTransform)
        {
            mTransform.Rotate(localSpeedX, localSpeedY, localSpeedZ);
        }
    }
}
