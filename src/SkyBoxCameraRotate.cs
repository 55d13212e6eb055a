/*
 * Spins the object about its Y axis at _rotateMultiplier degrees per second; SetRotateMultiplier
 * tweens that rate to a new value over two seconds.
 */
using UnityEngine;

public class SkyBoxCameraRotate : MonoBehaviour
{
    public float _rotateMultiplier = .5f;

    // Update is called once per frame
    void Update()
    {
        Vector3 rot = new Vector3(0, Time.deltaTime * _rotateMultiplier, 0);
        transform.Rotate(rot);
    }

    public void SetRotateMultiplier(float multiplier)
    {
        Holoville.HOTween.HOTween.To(this, 2, "_rotateMultiplier", multiplier);
    }
}
