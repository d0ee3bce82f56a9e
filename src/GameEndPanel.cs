/*
 * Drives the end-of-round panel. SetEndResult picks the success or failure title from the money
 * total and decides from the round counter whether the retry button shows. RetryDigging restarts a
 * round on the grid object and hides the panel, and GoToMap loads the startup scene instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEndPanel : MonoBehaviour
{
		void Start ()
		{		
		}

		public void SetEndResult (int moneywon, int resets)
		{
				Text resultText = transform.Find ("text").GetComponent<Text> ();
				Transform titlesuccess = transform.Find ("titlesuccess");
				Transform titlefail = transform.Find ("titlefail");
				Transform buybtn = transform.Find ("buybtn");
				if (moneywon > 0) {
						resultText.text = "Voitit yhteensä " + moneywon + " euroa!";
						titlesuccess.gameObject.SetActive (true);
						titlefail.gameObject.SetActive (false);


				} else {
						resultText.text = "Tällä kertaa ei käynyt tuuri!";
						titlesuccess.gameObject.SetActive (false);
						titlefail.gameObject.SetActive (true);
				}

				// resets has already been incremented by the round's own ResetDig, so it reads 4
				// after the fourth round and the retry button hides.
				if (resets > 3) {
						buybtn.gameObject.SetActive (false);
				} else {
						resultText.text += "\nJatkatko kaivamista?";
						buybtn.gameObject.SetActive (true);
				}
		}

		void Update ()
		{
		
		}

		public void RetryDigging ()
		{
				GameObject.Find ("grid").GetComponent<GroundGrid> ().ResetDig ();
				gameObject.SetActive (false);
		}

		public void GoToMap ()
		{
				Application.LoadLevel ("startup");
		}
}
