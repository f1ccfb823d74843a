/*
 * Component with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class Utilaj : MonoBehaviour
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
