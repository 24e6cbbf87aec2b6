/*
 * Runs the player's base: it hooks its Damageable and TeamMember events to handlers that pick a
 * new sprite sheet, spawn explosions, shake the game and update mission counters, and it owns the
 * mounted weapon instance. Start picks the basic weapon from account markers, then sets the
 * defence level, which redraws the sprite and sets max health from dmg_per_level. The sheet name
 * joins a prefix chosen by an account key, the defence level, the damage state 0 to 3 and the
 * colour string, so every change to defence, health, team or colour goes through UpdateSprite.
 * Death disables the click zone, chains explosions while the base stays dead and shows the
 * game-over page after three seconds.
 */
using UnityEngine;


[RequireComponent(typeof(Targettable))]
[RequireComponent(typeof(Damageable))]
[RequireComponent(typeof(TeamMember))]
[RequireComponent(typeof(Regenerable))]
public class Base : MonoBehaviour
{

    /// <summary>
    /// Cached lookup; the getter searches the scene again whenever the cached reference is null or
    /// its object was destroyed, since Unity's bool test treats a destroyed object as false.
    /// </summary>
    static Base s_Instance = null;
    public static Base Instance
    {
        get
        {
            if (!s_Instance)
            {
                s_Instance = FindObjectOfType(typeof(Base)) as Base;
            }
            return s_Instance;
        }
    }

    Sprite m_Sprite;
    SpriteLibrary m_Library;
    Damageable m_Damageable;
    Targettable m_Targettable;
    TeamMember m_Membership;
    Transform m_WeaponAnchor;

    string m_CurrentSheetName;
    /// <summary>
    /// Last damage state seen by HitHandler; it starts at 0, the full-health state, so the first
    /// hit that crosses a quarter band triggers the state effects.
    /// </summary>
    int m_CurrentState;

    /// <summary>
    /// Weapon prefabs: set_basic_weapon reads indices 0 to 2, so the array needs three entries
    /// whenever an account marker can select index 2.
    /// </summary>
    public Weapon[] m_Weapons;
    /// <summary>
    /// The live clone made by the Weapon setter, not a prefab; ColorChangeHandler and the time-up
    /// check both use this instance.
    /// </summary>
    public Weapon m_Weapon;

    /// dmg_per_level[d] gives the max life of the base for the defence level d
    public int[] dmg_per_level;
    public GameObject[] m_SpecialWeapons;

    /// <summary>
    /// Used both as the index into dmg_per_level and as part of the sheet name; setting it through
    /// Defence also redraws the sprite.
    /// </summary>
    int m_Defence;
    public int Defence
    {
        get { return m_Defence; }
        set
        {
            m_Defence = value;
            UpdateSprite();
        }
    }

    public int State
    {
        // Maps the health fraction to 0 to 3. With max 100: 100 health gives floor(0) = 0, 60
        // gives floor(1.6) = 1, 10 gives floor(3.6) = 3, and 0 gives 4, which the clamp caps at 3.
        get { return Mathf.Clamp(Mathf.FloorToInt(4f - 4f * m_Damageable.m_Health / m_Damageable.m_MaxHealth), 0, 3); }
    }

    public Weapon Weapon
    {
        get { return m_Weapon; }
        set
        {
            // The aim survives a swap: the old instance's target goes to the new one. With no
            // previous weapon, the new one aims at Vector3.zero.
            Vector3 target = Vector3.zero;
            if (m_Weapon != null && m_Weapon != value)
            {
                target = m_Weapon.Target;
                // Unsubscribing before Destroy stops the removed instance's time-up event from
                // calling back into this base.
                m_Weapon.OnTimeUp -= WeaponTimeUpHandler;
                Destroy(m_Weapon.gameObject);
            }
            if (value != null)
            {
                // The value is treated as a prefab: a clone is placed on the weapon anchor and
                // takes this base's team and colour.
                m_Weapon = Instantiate(value) as Weapon;
                Transform form = m_Weapon.transform;
                form.position = m_WeaponAnchor.position;
                form.rotation = m_WeaponAnchor.rotation;
                m_Weapon.Membership.Team = Membership.Team;
                m_Weapon.Membership.Color = Membership.Color;
                // When the clone's time runs out, WeaponTimeUpHandler puts the basic weapon back.
                m_Weapon.OnTimeUp += WeaponTimeUpHandler;
                m_Weapon.Target = target;
            }
        }
    }

    void Awake()
    {
        m_Sprite = GetComponentInChildren<Sprite>();
        m_Library = GetComponent<SpriteLibrary>();
        m_Damageable = GetComponent<Damageable>();
        m_Membership = GetComponent<TeamMember>();
        m_Targettable = GetComponent<Targettable>();
        // A child named weapon_anchor must exist, because the Weapon setter reads its position and
        // rotation.
        m_WeaponAnchor = transform.FindChild("weapon_anchor");
        m_Damageable.OnHeal += HealHandler;
        m_Damageable.OnHit += HitHandler;
        m_Damageable.OnDie += DieHandler;
        m_Damageable.OnRespawn += RespawnHandler;
        m_Membership.OnColorChange += ColorChangeHandler;
        m_Membership.OnTeamChange += TeamChangeHandler;

        // Game.Instance must exist at Awake. An account change picks the weapon again, and
        // OnDestroy removes this subscription.
        Game.Instance.AccountChanged += HandleGameInstanceAccountChanged;
    }

    /// <summary>
    /// qui doit appeler la fonction set_basic_weapon()
    /// </summary>
    void HandleGameInstanceAccountChanged(Stockage.Account account)
    {
        set_basic_weapon();
    }
    public MunitionCategory MunitionCat
    {
        get { return get_munition_category(); }
    }
    /// <summary>
    /// Get the munition category equipped for the base's team.
    /// </summary>
    MunitionCategory get_munition_category()
    {
        // Reads the ammo key for this team from the account. Any value not listed gives Basic. So
        // does a team other than Alien or Human, which also logs an error.
        switch (Membership.Team)
        {
            case Team.Alien:
                switch (Game.Instance.m_account.get_key("ammo_a"))
                {
                    case "idAmmo11": return MunitionCategory.Slowing;
                    case "idAmmo12": return MunitionCategory.Armor;
                    case "idAmmo13": return MunitionCategory.Repulsiv;
                }
                break;

            case Team.Human:
                switch (Game.Instance.m_account.get_key("ammo_h"))
                {
                    case "idAmmo04": return MunitionCategory.Slowing;
                    case "idAmmo05": return MunitionCategory.Armor;
                    case "idAmmo06": return MunitionCategory.Repulsiv;
                }
                break;
            default:
                {
                    UnityEngine.Debug.LogError("category unknow for undefined team");

                }
                break;
        }
        return MunitionCategory.Basic;
    }

    public void set_basic_weapon()
    {
        // For each team the higher marker is tested first, so an account that holds both markers
        // gets index 2.
        Weapon wpn = m_Weapons[0];
        if (Membership.Team == Team.Alien)
        {
            if (Game.Instance.m_account.test_marker("idAmmo09"))
            {
                wpn = m_Weapons[2];
            }
            else if (Game.Instance.m_account.test_marker("idAmmo08"))
            {
                wpn = m_Weapons[1];
            }
            else
            {
                wpn = m_Weapons[0];
            }
        }
        else
        {
            if (Game.Instance.m_account.test_marker("idAmmo02"))
            {
                wpn = m_Weapons[2];
            }
            else if (Game.Instance.m_account.test_marker("idAmmo01"))
            {
                wpn = m_Weapons[1];
            }
            else
            {
                wpn = m_Weapons[0];
            }
        }
        // The setter clones the prefab. The category is then pushed to every launcher of the new
        // clone, so its shots carry the account's ammo category.
        this.Weapon = wpn;
        MunitionCategory cat = get_munition_category();
        foreach (BulletLauncher bl in this.Weapon.BulletLaunchers)
            bl.Category = cat;

    }

    void Start()
    {
        // The weapon is set first. Then the defence, which sets max health and the sprite. Then
        // the counter that marks the battle start.
        set_basic_weapon();

        UpdateDefense();
        MissionCounters.on_battle_begin(Membership.Team);
    }

    void WeaponTimeUpHandler(Weapon weapon)
    {
        // Only the mounted instance brings back the basic weapon; a time-up from an instance
        // already replaced is ignored.
        if (weapon == m_Weapon)
        {
            set_basic_weapon();
        }
    }

    void HitHandler(Damageable damageable, int damage)
    {
        // Effects fire only when a hit moves health into another quarter band. With max 100, going
        // from 76 to 74 moves state 0 to 1, while 70 to 60 stays in state 1 and does nothing.
        if (m_CurrentState != State)
        {
            m_CurrentState = State;
            Explosion e = Explosion.Create(gameObject, Membership.Team, transform.localScale.x);
            e.transform.Translate(0f, 0f, -1f);
            UpdateSprite();
            Game.Instance.Shake();
        }
    }

    void HealHandler(Damageable damageable, int bonus)
    {
        UpdateSprite();
        MissionCounters.on_building_repair(bonus);
        Achievements.repair(bonus);

    }

    void DieHandler(Damageable damageable)
    {
        // Clearing m_CanBeHit makes Damageable.Dead true, because Dead needs both the dead flag
        // and no hits allowed; HandleExOnMaskingExplosion relies on this to keep chaining.
        Damageable.m_CanBeHit = false;
        Explosion e = Explosion.Create(gameObject, m_Membership.Team);
        e.OnMaskingExplosion += HandleExOnMaskingExplosion;
        // Stops click input for the whole death sequence.
        ClickZone.Instance.enabled = false;
        // gameover is invoked by its name as a string, so renaming the method would stop this call
        // without a compile error.
        Invoke("gameover", 3f);
    }

    void HandleExOnMaskingExplosion(Explosion sender)
    {
        // Each explosion unsubscribes itself and, while the base is still dead, starts the next
        // one, so the chain runs until Respawn clears the dead flag.
        sender.OnMaskingExplosion -= HandleExOnMaskingExplosion;
        if (Damageable.Dead)
        {
            Explosion e = Explosion.Create(gameObject, m_Membership.Team);
            e.OnMaskingExplosion += HandleExOnMaskingExplosion;
        }
    }

    void gameover()
    {
        UI.Page("Base Destroyed").Display(true);
    }

    void RespawnHandler(Damageable damageable, int health)
    {
        UpdateSprite();
    }

    void ColorChangeHandler(TeamMember member, UnitColor color)
    {
        UpdateSprite();
        // A weapon must be mounted here; the new colour goes to the live instance so its launchers
        // shoot in that colour.
        m_Weapon.Membership.Color = m_Membership.Color;
        MissionCounters.on_building_color_changed();
    }

    void TeamChangeHandler(TeamMember member, Team team)
    {
        UpdateSprite();
    }

    string SheetPrefix
    {
        get
        {
            // Human reads the human patch key, and every other team reads the alien one. A value
            // not listed gives the "defence" prefix.
            string patchKey = (this.Membership.Team == Team.Human) ? "base_h_patch" : "base_a_patch";
            switch (Game.Instance.m_account.get_key(patchKey))
            {
                case "idCusto06": return "redStar";
                case "idCusto07": return "stellar";
                case "idCusto10": return "neptune";
                default:
                    break;
            }
            return "defence";
        }
    }

    public void UpdateSprite()
    {
        // get new sheet
        string sheetName = SheetPrefix + m_Defence + "-state" + State + "-" + m_Membership.ColorString;

        m_CurrentSheetName = sheetName;

        // The library must hold a sheet for every combination of prefix, level, state and colour
        // that can occur.
        m_Sprite.SpriteSheet = m_Library.GetSpriteSheet(sheetName);

        // update sprite
        m_Sprite.UpdateSprite();
    }

    public void ToggleColor()
    {
        // Only Green and Red swap; any other colour stays as it is.
        switch (m_Membership.Color)
        {
            case UnitColor.Green:
                m_Membership.Color = UnitColor.Red;
                break;

            case UnitColor.Red:
                m_Membership.Color = UnitColor.Green;
                break;
        }
    }

    void OnDestroy()
    {
        // These guards cover an object destroyed before Awake set its references.
        if (m_Damageable != null)
        {
            m_Damageable.OnHeal -= HealHandler;
            m_Damageable.OnHit -= HitHandler;
            m_Damageable.OnDie -= DieHandler;
            m_Damageable.OnRespawn -= RespawnHandler;
        }

        if(m_Membership != null)
        {
            m_Membership.OnColorChange -= ColorChangeHandler;
            m_Membership.OnTeamChange -= TeamChangeHandler;
        }
        Game.Instance.AccountChanged -= HandleGameInstanceAccountChanged;
    }

    public UnityEngine.Transform WeaponAnchor { get { return m_WeaponAnchor; } }

    public Sprite Sprite { get { return m_Sprite; } }
    public SpriteLibrary Library { get { return m_Library; } }
    public Damageable Damageable { get { return m_Damageable; } }
    public TeamMember Membership { get { return m_Membership; } }
    public Targettable Targettable { get { return m_Targettable; } }

    public void UpdateDefense()
    {
        Stockage.Account a = Game.Instance.m_account;
        // The higher marker is tested first for each team. A team other than Human or Alien keeps
        // its current Defence.
        if (m_Membership.Team == Team.Human)
        {
            if (a.test_marker("idEquipment15"))
                Defence = 2;
            else if (a.test_marker("idEquipment14"))
                Defence = 1;
            else
                Defence = 0;
        }
        else if (m_Membership.Team == Team.Alien)
        {
            if (a.test_marker("idEquipment18"))
                Defence = 2;
            else if (a.test_marker("idEquipment17"))
                Defence = 1;
            else
                Defence = 0;
        }
        else
        { }
        // Only the maximum changes here; current health stays as it is. dmg_per_level needs an
        // entry for every reachable level, 0 to 2.
        Damageable.m_MaxHealth = dmg_per_level[Defence];
    }
}
