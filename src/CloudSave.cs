/*
 * Empty component with no fields or methods of its own.
 */
using UnityEngine;
using Prime31;

public class CloudSave : MonoBehaviour {
}
