using UnityEngine;

/// <summary>
/// Fixed ring of particles drawn as one mesh with one quad per particle. Active particles occupy
/// the range id_actif to id_actif+num_actif-1, wrapping modulo the pool size.
/// </summary>
public class FlamePool : MonoBehaviour {
	

	public int   sp_col = 4;
	public int   sp_row = 4;
	public int   num_frames = 15;
	public float df_dt = 15.0f;

	public float drag = 0.5f;
	public float duration = 1.0f;
	public float sx = 0.1f;
	public float sy = 0.1f;
	public float sx_speed = 0.2f;
	public Vector3 gravity = new Vector3(0,0,-10.0f);

	private Particule[] m_parts;
	
	int id_actif = 0;
	int num_actif = 0;
	
	public Color color00;
	public Color color33;
	public Color color66;
	public Color color100;

	public bool m_SimulateSlowFps = false; // for test purpose only

	Mesh mesh;

	//
	// on initialise le systeme de particule
	//
	void init(int num_particules)
	{
		m_parts = new Particule[num_particules];


		vertices = new Vector3[4*num_particules];
		uv       = new Vector2[4*num_particules];
		colors   = new Color[4*num_particules];
		
		int[] triangles = new int[6*num_particules];
	 
		for (int q = 0 ; q < num_particules ; q++)
		{
			int idx_tri = 6*q;
			int idx_ver = 4*q;
			triangles[ idx_tri + 0] = idx_ver + 0;				
			triangles[ idx_tri + 1] = idx_ver + 1;				
			triangles[ idx_tri + 2] = idx_ver + 2;				
			triangles[ idx_tri + 3] = idx_ver + 2;				
			triangles[ idx_tri + 4] = idx_ver + 1;				
			triangles[ idx_tri + 5] = idx_ver + 3;				

			vertices[idx_ver] = Vector3.zero;  
			uv[idx_ver]       = Vector2.zero;
			colors[idx_ver]   = Color.white;

			m_parts[q] = new Particule();
		}

		mesh = m_Filter.mesh;
	 
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv       = uv;
		mesh.colors   = colors;
		mesh.triangles = triangles;
	}

	public Particule this[int id]
	{
		get { return m_parts[id]; }
	}

	//
	// Creation d'une nouvelle particule
	// retourne :
	// 		l'id de la particule créée
	//  	-1 si aucune particule disponible
	//
	public int alloc_particle()
	{
		if (num_actif == m_parts.Length)
			return -1;

		// With 1000 slots, id_actif 998 and 5 active, the new particle goes to slot 3.
		int res = (id_actif + num_actif) % (m_parts.Length);
		num_actif ++;
		m_parts[res].f_active = true;
		m_parts[res].lifetime = 0;
		return res;
	}


	public MeshRenderer m_Renderer;
	public MeshFilter   m_Filter;

	Vector3[] vertices;
	Vector2[] uv;
	Color[] colors;

	void update_sprites()
	{
		// The fixed 1/15 s step lets a slow frame rate be reproduced.
		float dt = Time.deltaTime;
		
		if (m_SimulateSlowFps)
			dt = 1.0f/15.0f;
		
		int num = m_parts.Length;
	
		for (int i = 0 ; i < num ; i++)
		{
			Particule p = m_parts[i];
			if (!p.f_active)
				continue;
	
			int id = 4*i;
			// An expired particle collapses its quad to the origin so nothing is drawn, and its 2D
			// bounds are cleared.
			if (p.lifetime >= duration)
			{
				vertices[id] = Vector3.zero;
				vertices[id+1] = Vector3.zero;
				vertices[id+2] = Vector3.zero;
				vertices[id+3] = Vector3.zero;
				p.x0 = 0;
				p.x1 = 0;
				p.y0 = 0;
				p.y1 = 0;
				p.f_active = false;
				continue;
			}
		
			float v = p.speed.magnitude;
			// Quadratic drag opposes speed with magnitude drag*v², plus constant gravity. Explicit
			// Euler: position uses the old speed.
			Vector3 acc = -(drag*v)*p.speed + gravity;
			p.lifetime += dt;
			p.pos += p.speed * dt;
			p.speed += acc * dt;	

			// boites 2D : la position plus ou moins la demi taille, qui grandit avec l'age
			float s = sx_speed*p.lifetime;
			p.x0 = p.pos.x - (sx+s)/2;
			p.x1 = p.pos.x + (sx+s)/2;
			p.y0 = p.pos.y - (sy+s)/2;
			p.y1 = p.pos.y + (sy+s)/2;
			vertices[id]   = new Vector3(p.x0, p.y0, p.pos.z);
			vertices[id+1] = new Vector3(p.x0, p.y1, p.pos.z);
			vertices[id+2] = new Vector3(p.x1, p.y0, p.pos.z);
			vertices[id+3] = new Vector3(p.x1, p.y1, p.pos.z);

			// image de la planche sp_col x sp_row selon l'age
			int frame = Mathf.Min((int)(p.lifetime*df_dt), num_frames-1);
			float du = 1.0f/sp_col;
			float dv = 1.0f/sp_row;
			float u0 = (frame % sp_col)*du;
			float v0 = 1.0f - (frame / sp_col + 1)*dv;
			uv[id]   = new Vector2(u0, v0);
			uv[id+1] = new Vector2(u0, v0+dv);
			uv[id+2] = new Vector2(u0+du, v0);
			uv[id+3] = new Vector2(u0+du, v0+dv);

			// couleur selon l'age : color00, color33, color66 puis color100
			float t = 3*p.lifetime/duration;
			Color c = t < 1 ? Color.Lerp(color00, color33, t) : t < 2 ? Color.Lerp(color33, color66, t-1) : Color.Lerp(color66, color100, t-2);
			colors[id] = colors[id+1] = colors[id+2] = colors[id+3] = c;
		}

		mesh.vertices = vertices;
		mesh.uv       = uv;
		mesh.colors   = colors;


		// Only frees slots at the head of the ring. A dead particle behind a live one stays
		// counted until the head reaches it.
		while (num_actif > 0 && !m_parts[id_actif].f_active)
		{
			id_actif = (id_actif+1) % (m_parts.Length);
			num_actif --;
		}
	
	}

//
// update the min and max of the collider in 2D 
//
	// valeur de retour :
	// 		true  => le collider des particules n'est pas vide
	// 		fale  => le collider des particules est vide, 
	//      		 il faut l'ignorer
	public bool update_collider(ColliderInfo info)
	{
		// Walks info.num_particles slots from id_first_particle, wrapping at the pool end; only
		// active ones widen the box.
		float x0 = float.MaxValue;
		float x1 = float.MinValue;
		float y0 = float.MaxValue;
		float y1 = float.MinValue;
		
		int num  = 0;
		int id   = info.id_first_particle;
		for (int i = 0 ; i < info.num_particles ; i ++)
		{
			if (m_parts[id].f_active)
			{
				x0 = Mathf.Min(x0, m_parts[id].x0);
				x1 = Mathf.Max(x1, m_parts[id].x1);
				y0 = Mathf.Min(y0, m_parts[id].y0);
				y1 = Mathf.Max(y1, m_parts[id].y1);
				num ++;
			}
			id ++;
			if (id == m_parts.Length)
				id = 0;
		}

		// With no active particle the extremes stay at max/min, so the box is meaningless and the
		// caller must skip it.
		if (num == 0)
		{
			// no active particle
			// ignore this imprecision
			return false;
		}

		info.bounds.SetMinMax(new Vector3(x0,y0,0), new Vector3(x1,y1, 0));  
		return true;
	}
	
	//
	// register on the start Event
	// to initialise the list and manager structure 
	void Start ()
	{
		// The pool size is fixed at 1000; alloc_particle returns -1 once all are active.
		init(1000);
	}

	// register on the update Event
	// to update the flames' sprites
	void Update ()
	{
		update_sprites();
	}


}

//
// Particule structure
//
public class Particule
{
	public bool f_active = false;
	public float lifetime = 0;
	public Vector3 pos;
	public Vector3 speed;
	public Vector3 forward;
	public Vector3 up;

	public float x0,x1,y0,y1;
}

//
// structure utilisée pour communiquer les difféntes informations nécessaire 
// pour determiner les boders du collider correspondant à un groupe de 
// particule 
//
public class ColliderInfo
{	
	public int id_first_particle;
	public int num_particles;
	public Bounds bounds;
}
