using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start and Update have empty bodies, so this component changes nothing at runtime.
/// </summary>
public class MemeManager : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
