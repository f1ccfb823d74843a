/*
 * Stores a player's id, name, vehicle id and host flag, all written together by Setup.
 */
using UnityEngine;

public class UIPlayer : MonoBehaviour {
	public string	p_id;
	public string	val_name;
	public string	veh_id;
	public int		isHost;

	public void Setup(string m_p_id,string m_name,string m_veh, int m_isHost)
	{
		p_id = m_p_id;
		val_name = m_name;
		veh_id = m_veh;
		isHost=m_isHost;
	}
}
