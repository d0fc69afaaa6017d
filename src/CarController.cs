using UnityEngine;

/// <summary>
/// The player's car; the level reads only its transform.
/// </summary>
public class CarController : MonoBehaviour {

}
