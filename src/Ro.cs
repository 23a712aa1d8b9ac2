using DG.Tweening;
using UnityEngine;

public class Ro : MonoBehaviour
{
    
    // Update is called once per frame
    void Update()
    {
        // 360 / 2 spins the object 180 degrees per second about Z, whatever the frame rate.
        transform.Rotate(new Vector3(0, 0, 360) * Time.deltaTime / 2);
    }
}
