/*
 * Drives the minimap and its destination pointer. Initiate hides the arrow and parks the disabled
 * top pause camera over the current map's pause position. NewDestination shows the finish icon and
 * arms the arrow, and LateUpdate keeps the arrow aimed at the icon until DisableFinishPoint turns
 * both off. ChangeZoom and ZoomIcons only swap the minimap camera target and the icon scales.
 */
using UnityEngine;
using Vectrosity;


public class Minimap : MonoBehaviour 
{
	public MainGameplay main;
	public Transform gps_player;
	public CamFixed minimap_camera;
	public Transform cam_zoom_point_0;
	public Transform cam_zoom_point_1;
	public NavMeshAgent agent;
	NavMeshPath nav_path;
	public Material line_renderer_mat;
	public Camera top_isometric_camera;
	public Transform pointing_arrow;
	bool destination_active=false;
	public Transform look_finish_transform;
	[HideInInspector]
	public VectorLine myLine;
	public Transform map_transform;
	public GameObject finish_point_icon;

	int zoom = 0;

	
	
	public void Initiate()
	{
		pointing_arrow.gameObject.SetActive(false);
		top_isometric_camera.enabled=false;
		// This reads main.map, so the map must be assigned before Initiate; the camera sits at a
		// fixed height of 1050.
		top_isometric_camera.transform.position = new Vector3(main.map.top_pause_minimap_pos.position.x,1050,main.map.top_pause_minimap_pos.position.z);
		top_isometric_camera.orthographicSize=main.map.top_pause_cam_size;
	}

	public void SetMinimapTransform(Transform t)
	{
		map_transform = t;
	}
	
	public void NewDestination(Vector3 pos)
	{
		// SetFinishPoint keeps the icon's own height, so the 1004 passed here does not reach its
		// Y.
		SetFinishPoint(new Vector3(pos.x,1004,pos.z));
		pointing_arrow.gameObject.SetActive(true);
		destination_active=true;
	}
	
	public void SetFinishPoint(Vector3 pos)
	{
		finish_point_icon.SetActive(true);
		finish_point_icon.transform.position = new Vector3(pos.x,finish_point_icon.transform.position.y,pos.z);
	}
	
	public void DisableFinishPoint()
	{
		destination_active=false;
		finish_point_icon.SetActive(false);
		pointing_arrow.gameObject.SetActive(false);
	}
	

	public void ChangeZoom()
	{
		if(zoom == 0)
		{
			zoom = 1;
			minimap_camera.target = cam_zoom_point_1;
		}
		else
		if(zoom == 1)
		{
			zoom = 0;
			minimap_camera.target = cam_zoom_point_0;
		}
	}
	
	public void ZoomIcons(bool big)
	{
		if(big)
		{
			finish_point_icon.transform.localScale= new Vector3(20,20,20);
			gps_player.localScale=new Vector3(12,12,12);
		}
		else
		{
			finish_point_icon.transform.localScale= new Vector3(10,10,10);
			gps_player.localScale=new Vector3(5,5,5);
		}
	}

	public void DestroyLine()
	{
		if( myLine != null )
			VectorLine.Destroy( ref myLine );
	}

	private void LateUpdate()
	{
		if(destination_active)
		{
			if(Vector3.Distance(gps_player.position,finish_point_icon.transform.position)>80f)
			{
				pointing_arrow.gameObject.SetActive(true);
				look_finish_transform.position = gps_player.position;
				
				look_finish_transform.LookAt(finish_point_icon.transform);
				// look_finish_transform is used as a scratch transform to get the bearing from
				// player to icon. The arrow's Z angle is player heading minus that bearing, so
				// heading 90 and bearing 30 give 60.
				pointing_arrow.eulerAngles = new Vector3(0,0,gps_player.eulerAngles.y-look_finish_transform.eulerAngles.y);
			}
			else
			{
				pointing_arrow.gameObject.SetActive(false);
			}
		}
	}
}
