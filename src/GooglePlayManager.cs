/*
 * A Unity component that, on its first frame, activates Google Play Games with a default
 * configuration and starts sign-in, logging the result.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayManager : MonoBehaviour {

	[HideInInspector]
	public static GooglePlayManager instance;

	private static System.Action<bool> callback;

	private void Awake() {
		// Only the first instance to wake keeps the static reference; later copies are not
		// assigned but remain active.
		if (instance == null) {
			instance = this;
		}
	}

	private void Start() {
		GPLogin ();
	}

	public void GPLogin() {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate ();
		PlayGamesPlatform.Instance.Authenticate ((bool success) => {
			Debug.Log("success : "+success);
		});
	}

	private void Authenticated() {
	}

	private void FirebaseLogin( string idToken, string accessToken ) {
	}

	private void Update() {
	}
}
