/*
 * Unity calls this component's empty Start and Update, which do nothing.
 */
using UnityEngine;

public class IOSRenderFix : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {
    }
}
