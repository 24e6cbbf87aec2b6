using UnityEngine;

[AddComponentMenu("Menus/Panel Animation")]
[ExecuteInEditMode]
public class UIAnimation : MonoBehaviour 
{
	//
	// public

	public Vector2 m_DeployedPosition = new Vector2(0,0);
	public Vector2 m_ReducedPosition  = new Vector2(0,0);
	public float   m_TransitionTime   = 1.0f;
	public bool    m_DeployIsAim      = false;

	//
	// protected

	protected bool  m_deploy_was_aim = false;
	protected bool  m_is_moving  = false;
	protected float m_start_time = 0.0f;

	// call when deployment of this element is finished
	public delegate void delegate_moved();
	public event delegate_moved Deployed;
	
	// call when reduction of this element is finished
	public event delegate_moved Reduced;
	
	public bool IsMoving
	{
		get { return m_is_moving; }
	}

	// register on the Start Event
	// to initialise the list and manager structure 
	void Start()
	{	
		this.reset();
	}

	//
	// Remet l'element en position reduite
	//
	public void reset()
	{
		m_is_moving = false;
		m_DeployIsAim = false;
		m_deploy_was_aim = false;
		
		UIBaseItem item = this.gameObject.GetComponent<UIBaseItem>();
		item.m_localCoord = m_ReducedPosition;
		item.SetDirtyCoord(true);
	}
	
	/// <summary>
	/// Uses UI time, not Time.time.
	/// </summary>
	protected float MyTime
	{
		get {
			return UI.CurrentTime;
		}
	}

	public void deploy(bool f_deploy)
	{
		float t = this.MyTime;
		if (m_is_moving)
		{
			if (f_deploy == m_DeployIsAim)
			{
				// do nothing :
				//  * the move was asked 2 differents times faster than the duration of te animation 
				//  * the 2nd was identical than the 1rst
				// so the animation will continue to achieve the first deployed position choosen
			}
			else // they are not the same 
			{
				// On reversal mid-move the start time is shifted so the new lerp begins at the
				// current point. At 30% of the way out, the return starts at 70% of the reverse.
				float percent = (t - m_start_time) / m_TransitionTime;
				m_start_time  = t - (1 - percent) * m_TransitionTime; // adjust the time to begin at the same position 

				m_DeployIsAim = f_deploy;
				sound (f_deploy);
			}
		}
		else // not moving
		{
			if (f_deploy == m_DeployIsAim)
			{
				// do nothing
			}
			else // they are not the same, so begin the movement
			{
				m_DeployIsAim = f_deploy;
				m_start_time  = t;
				m_is_moving   = true;
				sound (f_deploy);
			}
		}
			
		m_deploy_was_aim = f_deploy;
	}

	void sound(bool f_deploy)
	{
		if (f_deploy)
			UISounds.Instance.play(UISounds.Snd.open);
		else
			UISounds.Instance.play(UISounds.Snd.close);
	}
	
	//
	// register on the On gui Event
	// pour les test editeur uniquement
	void OnGUI()
	{
		// In play mode in the editor, a toggle of m_DeployIsAim in the inspector replays as a
		// deploy call. m_DeployIsAim is restored first so that deploy sees a change.
		if (Application.isEditor) 
		{
			if (Application.isPlaying)
			{
				// this code is kept only to allow testing in play mode
				// in editor.

				if (m_DeployIsAim != m_deploy_was_aim)
				{
					bool f_aim = m_DeployIsAim;
					m_DeployIsAim = m_deploy_was_aim;
					deploy(f_aim);
					m_DeployIsAim = f_aim;
					m_deploy_was_aim = f_aim;
				}
			}
			else // in editor mode 
			{
				UIBaseItem item = this.gameObject.GetComponent<UIBaseItem>();
				if (m_DeployIsAim)
				{
					item.m_localCoord = m_DeployedPosition;
				}
				else
				{
					item.m_localCoord = m_ReducedPosition;
				}
				m_deploy_was_aim = m_DeployIsAim;
				item.SetDirtyCoord(true);
			}
		}
	}
	
	//
	// register on the Update Event
	// to update the manager 
	void Update()
	{
		float t = this.MyTime;
		if (m_is_moving)
		{
			UIBaseItem item = this.gameObject.GetComponent<UIBaseItem>();
			// A zero m_TransitionTime gives an infinite or NaN percent; either snaps to the end.
			float percent = (t - m_start_time) / m_TransitionTime;
			if (percent >= 1.0f || float.IsNaN(percent)) // finish 
			{
				percent = 1.0f;
				m_is_moving = false;
				// The event fires before the final position is written in this same frame; a move the
				// handler starts back begins from that position.
				if (m_DeployIsAim)
				{
					if (Deployed != null)
					{
						// appel event 
						Deployed();
					}
				}
				else 
				{
					if (Reduced != null)
					{
						Reduced();
					}
				}
				if (m_is_moving)
					percent = 0.0f;
			}
			
			if (m_DeployIsAim)
			{
				item.m_localCoord = Vector2.Lerp(m_ReducedPosition, m_DeployedPosition, percent);
			}
			else 
			{
				item.m_localCoord = Vector2.Lerp(m_DeployedPosition, m_ReducedPosition, percent);
			} 
			item.SetDirtyCoord(true);
		}
	}
}
