/*
 * An empty component that adds only its type to an object.
 */
using UnityEngine;

public class GardenerSFX : MonoBehaviour { }
