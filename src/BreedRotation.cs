/*
 * Turns changes in the attached scroll rect into rotation of this object around the Pos transform,
 * spinning in the direction of horizontal scroll velocity.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BreedRotation : MonoBehaviour
{
    /// <summary>
    /// 龙的繁殖界面的龙的旋转
    /// </summary>
    void Awake()
    {
        RotationScrollRect.onValueChanged.AddListener(OnScrollValueChanged);
    }
    
    void OnScrollValueChanged(Vector2 pos)
    {
        float value=Mathf.Abs(pos.x) - Mathf.Floor(pos.x);
        // The turn rate is 360 × value degrees per second, signed by normalized velocity.x; e.g.
        // pos.x 1.25 gives value 0.25, so about 90°/s.
        transform.RotateAround(Pos.position,transform.up,360*(value)*Time.deltaTime * (RotationScrollRect.velocity.normalized.x));
    }
    public ScrollRect RotationScrollRect;
    public Transform Pos;
}
