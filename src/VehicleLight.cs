/*
 * Switches one vehicle lamp on or off. Interior lamps recolour their material; other lamps swap
 * between the on and off materials and toggle any flare objects.
 */
using UnityEngine;

public class VehicleLight : MonoBehaviour {
	
	public Material matOn;
	public Material matOff;
	public bool doubleMat;
	public bool has_flares;
	public bool halo;
	public GameObject[] flares;
	public bool interior_light;
	public Color interior_color_normal = new Color(0.1f, 0.1f, 0.1f);
	public Color interior_color_on = new Color(0.1f, 0.1f, 0.1f);

	/// <summary>
	/// doubleMat fills both material slots. A halo lamp without doubleMat keeps its material and
	/// changes only its flares.
	/// </summary>
	public void TurnLight (bool on)
	{
		if (interior_light) {
			if (on) {
				// Setting a colour through Renderer.material edits this renderer's own material
				// instance.
				GetComponent<Renderer> ().material.SetColor ("_Color", interior_color_on);
			} else {
				GetComponent<Renderer> ().material.SetColor ("_Color", interior_color_normal);
			}
		} else {
			if (doubleMat) {
				MeshRenderer r = GetComponent<MeshRenderer> ();
				Material[] m = new Material[2];
				if (on) { 
					for (int i = 0; i < m.Length; i++) {
						m [i] = matOn;
					}
				} else {
					for (int i = 0; i < m.Length; i++) {
						m [i] = matOff;
					}			
				}
				r.materials = m;	
			} else {
				if (!halo) {
					if (on) { 
						GetComponent<MeshRenderer> ().material = matOn; 
					} else {
						GetComponent<MeshRenderer> ().material = matOff; 
					}
				}
			}
			if (has_flares) {
				for(int i =0; i < flares.Length; i++)
				{
					if(on)
					{
						flares[i].SetActive(true);
					}
					else
					{
						flares[i].SetActive(false);
					}
				}
			}
		}
	}
}
