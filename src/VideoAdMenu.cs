/*
 * Shows the current classic run's total money and, on cancel, opens FinalUI before saving and
 * resetting the classic score data. PlaySound copies this object's clip onto a new non-spatial
 * audio object with a volume controller and plays it.
 */
using UnityEngine;

public class VideoAdMenu : MonoBehaviour
{
	public UILabel MoneyLabel;
    public GameObject OnGotOBj;

	// Use this for initialization
	void Start()
   {
       MoneyLabel.text = ScoreManager.Instance.currentClassicStat.TotalMoney.ToString("#,0");
   }

   public void OnYesButton(){
	}

   public void OnCancelButton(){
       EndGame();
   }

   void EndGame()
   {
		Debug.Log("EndGame");
       MenuManager.Instance.Show("FinalUI");
       ScoreManager.Instance.SaveAndResetClassicParams();
   }

	void PlaySound(){
		var audio = this.GetComponent<AudioSource> ();
		if (audio != null) {
			var go = new GameObject("Audio");
			var audioSource = go.AddComponent<AudioSource>();
			audioSource.volume = 1f;
			audioSource.spatialBlend = 0;//non spatial audio
			audioSource.playOnAwake = false;
			
			audioSource.clip = audio.clip;

			go.AddComponent<AudioVolumeController>();

			audioSource.Play();
	    
		}		
	}
}
