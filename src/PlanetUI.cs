using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// No behaviour yet; the planet icons are set by PlanetClass.
/// </summary>
public class PlanetUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
