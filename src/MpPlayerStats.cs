/*
 * Holds a player id and the UILabel widgets that show that player's username and money.
 */
using UnityEngine;

public class MpPlayerStats : MonoBehaviour
{
	public string id;
	public UILabel username;
	public UILabel money;
}
