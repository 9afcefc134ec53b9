/*
 * Spins the icon about its z axis at rotateSpeed degrees per second while started, and stopping
 * sets it back upright.
 */
using UnityEngine;

/// <summary>
/// The small spinning loading icon.
/// </summary>
public class MiniLoading : MonoBehaviour
{
    public float rotateSpeed = 360f;

    bool isRotating;

    public void StartRotate()
    {
        isRotating = true;
    }

    public void StopRotate()
    {
        isRotating = false;
        transform.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        if (isRotating)
        {
            // Subtracting turns it clockwise on screen; at the default 360 this is one full turn a
            // second.
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z - rotateSpeed * Time.deltaTime);
        }
    }
}
