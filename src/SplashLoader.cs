/*
 * After m_StillTime seconds, and once the account is loaded, starts the asynchronous load of
 * m_LevelToLoad once, guarded by f_lancement.
 */
using UnityEngine;

public class SplashLoader : MonoBehaviour {
    bool f_lancement;

	public float m_StillTime = 1.0f;
	public int m_LevelToLoad = 1;

	void Start () {
        f_lancement = false;
	}

	void Update () {
        if (!f_lancement && (Time.timeSinceLevelLoad > m_StillTime) && (Game.Instance.m_account != null)) {
            f_lancement = true;

            Application.LoadLevelAsync( m_LevelToLoad );
        }
	}
}
