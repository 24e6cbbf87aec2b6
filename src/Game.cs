using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Catalogue;


/// <summary>
/// icone associee a un produit
/// </summary>
[Serializable]
public class ProductIcon
{
	public string productName;
	public Texture icon;
}


public class Game : MonoBehaviour
{
	public delegate void AccountChangedHandler(Stockage.Account account);

	#region Data

	private Vector3 OriginPos;
	private float ShakeDecay;
	private float ShakeIntensity;

	/// <summary>
	/// version de l'exe
	/// </summary>
	public int m_CurrentVersionCode;

	public string m_CurrentVersionString;

	protected bool m_newVersionAvailable = false;
	protected string m_newVersionDisplay = string.Empty;
	protected int m_newVersionCode = 0;

	/// <summary>
	/// in-game zik
	/// </summary>
	public AudioSource m_inGameZik;

	/// <summary>
	/// MainMenu zik
	/// </summary>
	public AudioSource m_menuZik;

	/// <summary>
	/// Weak reference: the Unity null check in Instance treats a destroyed Game as missing, so the
	/// lookup runs again.
	/// </summary>
	private static Weak<Game> s_instance = null;

	/// <summary>
	/// account
	/// </summary>
	internal bool m_account_dirty = false;
	internal Stockage.Account m_account = null;

	/// <summary>
	/// catalogue des produits
	/// </summary>
	public Catalogue.Catalogue m_catalogue = new Catalogue.Catalogue();
	/// <summary>
	/// multiplicateur de points
	/// </summary>
	internal int m_bonuspoints = 1;

	/// <summary>
	/// stockage des icones
	/// </summary>
	public ProductIcon[] m_icons;


	/// <summary>
	/// en train de charger un niveau ...
	/// </summary>
	internal string m_level_to_load = string.Empty;

	public event AccountChangedHandler AccountChanged;





	/// <summary>
	/// gere le bouton qu'on lance la zik du jeu ou du menu
	/// </summary>
	/// <param name="bingame"></param>
	protected bool f_zikgame = false;
	protected bool f_zikmenu = false;
	public void zik(bool bingame)
	{
		// Does nothing while either source is unassigned or music is disallowed. The flags are
		// then left untouched, so the next allowed call starts from the previous state.
		if (m_menuZik == null || m_inGameZik == null || !f_zikallowed)
			return;

		// The flags prevent restarting a track that is already playing: calling zik(true) twice
		// leaves the in-game music running without a restart.
		if (bingame)
		{
			if (f_zikmenu) m_menuZik.Stop();
			if (!f_zikgame) m_inGameZik.Play();
		}
		else
		{
			if (f_zikgame) m_inGameZik.Stop();
			if (!f_zikmenu) m_menuZik.Play();
		}
		f_zikgame = bingame;
		f_zikmenu = !bingame;
	}
	protected bool f_zikallowed = true;
	public void zik_allow(bool bAllow)
	{
		// Allowing again does not resume playback. Both flags are cleared, so the next zik call
		// starts the matching track.
		if (bAllow)
			f_zikallowed = true;
		else
		{
			if (f_zikmenu) m_menuZik.Stop();
			if (f_zikgame) m_inGameZik.Stop();
			f_zikallowed = false;
			f_zikgame = false;
			f_zikmenu = false;
		}
	}


	#endregion

	#region unity

	public static Game Instance
	{
		get
		{
			// Lazily bound to the object named "Game". If none exists, the Splash scene is loaded
			// and null is still returned for this call, so callers must handle null.
			if (!s_instance)
			{
				GameObject g = GameObject.Find("Game");
				if (g != null)
					s_instance = g.GetComponent<Game>();
			}

			//s'il n'y a pas cette instance ... on recharge une scene
			if (!s_instance)
			{
				Application.LoadLevel("Splash");
			}
			return s_instance;
		}
	}

	private void Awake()
	{
		// Writes the inspector catalogue to disk only when no file exists yet. This runs before
		// m_catalogue is cleared below; otherwise the offline fallback would have no file to load.
		if (m_catalogue != null && m_catalogue.goods != null && m_catalogue.goods.Length > 0 && !File.Exists (Catalogue.Catalogue.Filename)) {
			Debug.LogWarning("saving default catalog");
			m_catalogue.save ();
		}

		//timers
		Timer.init();

		//ecumere le catalogue memoire
		m_catalogue = null;

		//charge le fichier de config
		charge_catalogue();

		//verifie si une nouvelle version est disponible
		StartCoroutine(check_new_version());

		// Persists across scene loads. The version check, catalogue download and account all live
		// on this one object.
		DontDestroyOnLoad(this);
	}

	private void Start()
	{
		#region Message de succes
		// On a user switch, the previous account is saved first so that its unsaved progress is
		// not overwritten by Load. The dirty flag stays set if the save fails.
		SocialCandy.Instance.UserChanged += delegate(int userid, string username) 
		{
			//save precedent user
			if (m_account_dirty)
				m_account_dirty = !Stockage.AccountManager.Save ( m_account );

			//charge new user
			m_account = Stockage.AccountManager.Load( userid.ToString() );

			//init grades
			Grades g = GetComponent<Grades>();
			g.init();
			g.load();
			// A handler is added on every user change. If the same Grades instance is reused, the
			// success sound may play once per handler added.
			g.completed += delegate(Mission m) 
			{
				AudioSource.PlayClipAtPoint(UISounds.Instance.m_success, Vector3.zero);
			};

			//charge l'etat de score
			if (m_account.m_achievements != null)
				Achievements.s_state = m_account.m_achievements;

			if (AccountChanged != null)
				AccountChanged(m_account);
		};
		#endregion
	}

	private void Update()
	{
		// Linear decay per frame, not per second: 0.15 / 0.005 = 30 frames of shake. The camera is
		// not moved back to OriginPos when the intensity reaches 0.
		if (ShakeIntensity > 0)
		{
			Camera.main.transform.position = OriginPos + UnityEngine.Random.insideUnitSphere * ShakeIntensity;
			ShakeIntensity = Mathf.Max(0, ShakeIntensity - ShakeDecay);
		}

		Timer.update ();

		#region ios<->android
		//on demande a quitter ?
		if (Input.GetKeyDown(KeyCode.Escape) && !UIDialog.Instance.enabled && !f_quitting)
		{
			// Skipped while a dialog is already showing or a quit is already in progress, so
			// repeated Escape presses do not stack prompts.
			UIDialog.Instance.ShowMessage("Do you want to quit ?", "Quit", "Cancel", delegate(UIDialog.RetButton obj) {
				if (obj == UIDialog.RetButton.Left)
				{
					f_quitting = true;
					// The account is saved before the full-screen advert, because the app quits
					// from the advert's callback.
					OnApplicationQuit();
					SocialCandy.Instance.advert_full("quit from game", delegate() {
						Application.Quit();
					});
				}
			});
		}
		#endregion
	}

	void small_footprint()
	{
		m_bonuspoints += 3;
	}

	private bool f_quitting = false;

	#endregion

	#region Chargement initial

	private void charge_catalogue()
	{
		/*
		 *  utilise le catalogue du web (s'il sort)
		 *  charge le catalogue memoire de secours
		 */

		//pas d'acces internet : natif
		if (Application.internetReachability == NetworkReachability.NotReachable)
			m_catalogue = Catalogue.Catalogue.load();
		//cherche sur le web le dernier catalogue
		else StartCoroutine(catalogue_du_web ());
	}

	IEnumerator catalogue_du_web()
	{
		WWW www = new WWW ("http://webservices.catalog.example/catalogue/getDb/avad");
		yield return www;
		// Responses of 112 bytes or fewer are treated as empty and do not overwrite the stored
		// file. The existing file is loaded in every case.
		if (www.error != null) Debug.LogWarning(www.error);
		else if (www.size <= 112) Debug.LogWarning("downloaded catalogue file is empty");
		else
		{
			Debug.Log ( string.Format("catalogue downloaded ({0} bytes)", www.size) );
			File.WriteAllBytes (Catalogue.Catalogue.Filename, www.bytes);
		}

		//on charge le catalogue memoire
		m_catalogue = Catalogue.Catalogue.load();

		//lance menu_achat.build_catalogue()
		GameObject shop = GameObject.Find("Shop Menu");
		// The shop menu is rebuilt only if it is already in the scene, because the download can
		// finish after the menu was built.
		if (shop != null)
			shop.SendMessage("build_catalogue");
	}

	#endregion


	/// <summary>
	/// en train de quitter l'appli ... on va ecrire les donnes du compte joueur
	/// </summary>
	public void OnApplicationQuit()
	{
		// Shared save routine, also called on focus loss, pause, destroy and level load. It only
		// writes when the account is dirty, and the flag stays set if the save fails so that a
		// later call retries.
		if (m_account_dirty && m_account != null)
			m_account_dirty = !Stockage.AccountManager.Save(m_account);
	}
	private void OnApplicationFocus(bool f_focus)
	{
		if (!f_focus)
			OnApplicationQuit();
	}
	private void OnApplicationPause(bool f_pause)
	{
		if (f_pause)
			OnApplicationQuit();
	}
	//peut etre inutile ..., mais sait-on jamais ...
	private void OnDestroy()
	{
		OnApplicationQuit();
	}


	#region shake & camera

	public void Shake()
	{
		// OriginPos is captured only when no shake is running. Calling Shake again mid-shake
		// resets the intensity but keeps the true resting position.
		if (ShakeIntensity == 0)
			OriginPos = Camera.main.transform.position;
		ShakeIntensity = 0.15f;
		ShakeDecay = 0.005f;
	}

	public void apply_camera_side()
	{
		Camera.main.GetComponent<AutoRatio>().UpdateRatio();
		// The reset must come before the mirror is applied; otherwise the -1 X scale would
		// compound and flip back on every call.
		Camera.main.ResetProjectionMatrix();
		if (Instance.m_account.m_leftside)
			Camera.main.projectionMatrix *= Matrix4x4.Scale(new Vector3(-1, 1, 1));
	}

	#endregion

	#region Catalogue

	/// <summary>
	/// retourne une fiche produit grace au nom de produit
	/// </summary>
	/// <param name="product"></param>
	/// <returns></returns>
	public Good find_good(string product)
	{
		if (m_catalogue == null)
		{
			Debug.LogError("pas de catalogue en mÃ©moire");
			return null;
		}
		if (m_catalogue.goods == null)
		{
			Debug.LogError("catalogue vide !!!");
			return null;
		}

		// Linear search: the first good with a matching productcode is returned. Null is returned
		// if nothing matches, after logging an error.
		foreach (Good g in m_catalogue.goods)
			if (g.productcode == product)
				return g;

		Debug.LogError("produit introuvable : " + product);
		
		return null;
	}

	#endregion


	#region version
	public bool NewVersionAvailable { get { return m_newVersionAvailable; } }
	public string NewVersionDisplay { get { return m_newVersionDisplay; } }
	public int NewVersionCode { get { return m_newVersionCode; } }

	/// <summary>
	/// verifie en arriere plan si une nouvelle version est disponible
	/// </summary>
	/// <returns></returns>
	private IEnumerator check_new_version()
	{
		WWW www = new WWW("http://webservices.catalog.example/catalogue/getDb/ver_aaa");
		yield return www;

		if (www.error != null) Debug.LogWarning("unable to get version information");
		else if (www.size <= 30) Debug.LogWarning("version information is not good");
		else
		{
			try
			{
				MemoryStream mem = new MemoryStream(www.bytes);
				StreamReader sr = new StreamReader(mem);
				string s = sr.ReadLine();
				// Reads "Key=Value" lines until the first empty line or end of data. Unknown keys
				// are ignored.
				while (!string.IsNullOrEmpty(s))
				{
					string[] si = s.Split('=');
					switch (si[0])
					{
					case "VersionCode": m_newVersionCode = int.Parse(si[1]);
						break;
					case "VersionDisplayCode": m_newVersionDisplay = si[1];
						break;
					default: break;
					}
					s = sr.ReadLine();
				}
				m_newVersionAvailable = m_newVersionCode > m_CurrentVersionCode;
			}
			catch
			{
				// Any parse failure, such as a line without '=', resets all version info to "no
				// update".
				m_newVersionAvailable = false;
				m_newVersionDisplay = string.Empty;
				m_newVersionCode = 0;
			}
		}

		if (NewVersionAvailable)
			Debug.Log("new version :" + NewVersionDisplay);
		else Debug.Log("no new version");
	}


	#endregion


	#region charger level

	private void OnLevelWasLoaded(int levelid)
	{
		//on sauve le compte de l'utilisateur
		OnApplicationQuit();

		//deploiement de la barre de menu principal
		if (f_deploy_main)
		{
			f_deploy_main = false;
			MenuMain menu = (MenuMain)MonoBehaviour.FindObjectOfType(typeof(MenuMain));
			if (menu != null)
				menu.target = MenuMain.Target.coucou;
		}
	}
	private bool f_deploy_main = true;

	public void load(string level)
	{
		//vidange de la cache
		Cache.ForgetAll();

		//tutoriel !
		int nro = m_account.get_counter("tuto");
		// Tutorial counter: values 0, 1 and 4 redirect to Tutorial_Partie1, 2 and 5, and the
		// requested level is kept in m_level_to_load. Values 2 and 3 advance the counter to 3 and
		// 4 while still loading the requested level. Values of 5 and above skip the tutorial.
		switch (nro)
		{
		case 0:
		case 1:
		case 4:
			//on commence le tuto
			nro++;
			m_account.set_counter("tuto", nro);
			m_account_dirty = true;
			m_level_to_load = level;
			Application.LoadLevel(string.Format("Tutorial_Partie{0}", nro));
			return;
		case 2:
		case 3:
			//on charge la partie suivante du tuto
			nro++;
			m_account.set_counter("tuto", nro);
			m_account_dirty = true;
			break;
		default:
			break;
		}

		//plus d'acces tuto
		Application.LoadLevel(level);
	}

	#endregion
}
