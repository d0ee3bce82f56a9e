/*
 * Holds one grid cell's position and dug state, keeps stone, edge and hang overlays as child
 * objects the grid switches on and off, and forwards mouse clicks to the grid. Whether the tile
 * has a stone is read back from the stone child's active state, and opening the tile hides only
 * its own sprite, leaving the overlay children as they are.
 */
using UnityEngine;

public class GroundTile : MonoBehaviour
{		
		private GroundGrid grid;
		public int tilex;
		public int tiley;
		public bool diggedOut;
		public Transform edge1;
		public Transform edge2;
		public Transform hang;
		public Transform stone;//tile is composed of 5 transform objects: the top texture, edge1, edge2, hang and stone
		
		void Awake ()
		{	
				diggedOut = false;
				edge1 = transform.Find ("edge1");
				edge2 = transform.Find ("edge2");
				hang = transform.Find ("hang");
				edge1.gameObject.SetActive (false);
				edge2.gameObject.SetActive (false);
				hang.gameObject.SetActive (false);
				stone = transform.Find ("stone");
				stone.gameObject.SetActive (false);
				
		}

		public void SetHasStone (bool hasIt)
		{
				stone.gameObject.SetActive (hasIt);
		}

		public bool hasStone ()
		{
				return stone.gameObject.activeSelf;
		}

		public void SetGridParentAndInfo (GroundGrid parent, int ax, int ay)
		{
				grid = parent;
				tilex = ax;
				tiley = ay;
		}
	
		void Update ()
		{
	
		}
		void OnMouseDown ()
		{
				grid.PlayerClickedGrid (this);
		}

		public void DigOut ()
		{
				GetComponent<SpriteRenderer> ().enabled = false;
				diggedOut = true;
		}
}
