using UnityEngine;

/// <summary>
/// Has no behaviour; adding it only attaches an empty component.
/// </summary>
public class camScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
