/*
 * Inspector data for a showroom vehicle: ids, power, torque, weight and traction, plus a setter
 * for its number plate text.
 */
using UnityEngine;

public class ShowroomVehicle : MonoBehaviour
{
	public int id;
	public int cat_id;
	public TextMesh numberplate_text;
	public Material color_material;
	public int hp = 500;
	public int torque=2500; //nm
	public int weight=5000; //kg
	public string traction = "RWD";
	
	public void ChangeNumberPlateText(string txt)
	{
		numberplate_text.text = txt;
	}
}
