/*
 * Keeps the camera's height on the grid's player, snapping on the first frame and easing after
 * that, while x and z stay fixed.
 */
using UnityEngine;

public class GridCamera : MonoBehaviour
{
		private GroundGrid grid;
		private Transform player;

		void Start ()
		{
				grid = GameObject.Find ("grid").GetComponent<GroundGrid> ();
				if (grid == null) {
						Debug.LogError ("CAMERA DID NOT FIND GRID OBJECT!");
				}
				player = grid.player;
				MoveCameraToPlayer (true);
		}

		void Update ()
		{
				MoveCameraToPlayer (false);
		}

		private void MoveCameraToPlayer (bool instant)
		{
				float targety = player.position.y;
				Vector3 projectpos = transform.position;
				// Within 0.01 units it snaps so the lerp stops creeping; otherwise each frame
				// closes deltaTime*2 of the gap, about 3% at 60 fps.
				if (instant || Mathf.Abs (projectpos.y - targety) < 0.01f) {
						projectpos.y = targety;
				} else {
						projectpos.y = Mathf.Lerp (projectpos.y, targety, Time.deltaTime * 2);
				}
				transform.position = projectpos;

		}
}
