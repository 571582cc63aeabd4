/* This class is present to provide a monobehaviour on the Scene to allow updates and any other monobehaviours
 * that might be needed 
 */

using UnityEngine;


public class ScoreManagerHelper: UniqueMonoBehaviour {
	
	public ScoreSaveData scoreSaveData;
	public bool			isSyncing;

	public GRPEvent OnAppQuit;
	
	void Update(){
		
		// Mirrors the manager's data so it can be inspected on the scene object.
		scoreSaveData = ScoreManager.Instance.scoreSaveData;

		// Manually set the ScoreManager isSyncing method to the isSyncing property
		ScoreManager.Instance._syncBusy = isSyncing;
	}

	void OnApplicationQuit(){
		if(OnAppQuit != null)
			OnAppQuit(this);
	}
}
