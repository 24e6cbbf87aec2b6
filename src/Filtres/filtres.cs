using UnityEngine;

namespace Filtres
{
	// Filtre passe-bas:
	// S(t) = S(t-1) + [ E(t) - S(t-1) ] * dt / tau
	public class TimeDependant  {
		protected float time;

        /// <summary>
        /// When set, the filter uses the interface clock instead of game time.
        /// </summary>
        public bool f_for_ui = false;

        protected float CurrentTime
        {
            get
            {
                return f_for_ui ? UI.CurrentTime : Time.time;
            }
        }
    }
	
	public class PasseBas : TimeDependant  {
		private Vector2 s;  // Sortie du filtre

		public float tau = 0.05f;	// Constante de temps du filtre (en secondes)

		public Vector2 output
		{
			get
			{
				return s;
			}
		}
		
		public void reset(Vector2 s0)
		{
			time = CurrentTime;
			s = s0;
		}
		
		public void set(Vector2 e)
		{
			float t = CurrentTime;
			float dt = t - time;
			time = t;
			// A zero or negative time step leaves the output unchanged.
			if (dt <= 0.0f)
			{
				return;
			}
			// When dt is larger than tau the gain passes 1 and the output overshoots the input.
			s = s + (e - s) * (dt / tau);
		}
	}

	// Filtre dérivé:
	// sn = ( e(t) - e(t-Dt) ) / Dt;	
	public class Derivee : TimeDependant  {
		private Vector2 s;  // Sortie du filtre
		private Vector2 mem;

		public Vector2 input
		{
			get
			{
				return mem;
			}
		}

		public Vector2 output
		{
			get
			{
				return s;
			}
		}

		public void reset(Vector2 e0)
		{
			s = Vector2.zero;
			mem = e0;
            time = CurrentTime;
		}
		
		public void set(Vector2 e)
		{
            float t = CurrentTime;
            float dt = t - time;
			// Without a positive time step neither the output nor the stored input changes, so the
			// next sample measures across the full interval.
			if (dt <= 0.0f)
			{
				return;
			}

			s = (e - mem)  / dt;
			mem = e;
			time = t;
		}
	}

}
