// Stand-in for the game's own classes that the four parts use, each doing the small part of the game that they rely
// on. The methods that the parts patch are kept from inlining, so that their patches run.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class EnemyParent : MonoBehaviour
{
    public string enemyName;
    public bool SetupDone;
}

public class Enemy : MonoBehaviour
{
    public EnemyParent EnemyParent;
    public Transform CenterTransform;

    void Awake()
    {
        EnemyParent = GetComponent<EnemyParent>();
        CenterTransform = transform;
    }

    public void EnemyTeleported(Vector3 teleportPosition) => EnemyParent.transform.position = teleportPosition;
}

public class EnemyHealth : MonoBehaviour
{
    public int health = 100;
    public int healthCurrent;
    public Enemy enemy;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Awake()
    {
        enemy = GetComponent<Enemy>();
        healthCurrent = health;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hurt(int _damage, Vector3 _hurtDirection)
    {
        healthCurrent -= _damage;
        if (healthCurrent <= 0) Death();
    }

    /// <summary>The enemy leaves the level.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Death() => Destroy(enemy.EnemyParent.gameObject);
}

public class EnemySetup
{
    public List<GameObject> spawnObjects = new();
}

public class EnemyDirector : MonoBehaviour
{
    public static EnemyDirector instance;
    public List<EnemySetup> enemiesDifficulty3 = new();

    void Awake() => instance = this;
}

public class LevelPoint : MonoBehaviour { }

public class LevelGenerator : MonoBehaviour
{
    public static LevelGenerator Instance;
    public List<LevelPoint> LevelPathPoints = new();

    void Awake() => Instance = this;
}

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public int gameMode;

    void Awake() => instance = this;

    public static bool Multiplayer() => instance.gameMode == 1;
}

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;
    public GameObject cameraGameObjectLocal;
    public PlayerAvatar playerAvatarScript;
    public bool physGrabActive;
    public GameObject physGrabObject;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void FixedUpdate() { }
}

public class PlayerAvatar : MonoBehaviour
{
    private string playerName;
    public PlayerHealth playerHealth;
    internal bool dead;
}

public class PlayerHealth : MonoBehaviour
{
    private int health = 100;

    public void Hurt(int damage, bool savingGrace) => health -= damage;
}

public class PlayerDeathHead : MonoBehaviour
{
    public PlayerAvatar playerAvatar;
    private bool inExtractionPoint;

    /// <summary>Brings the player back only from an extraction point; the head then leaves.</summary>
    public void Revive()
    {
        if (!inExtractionPoint) return;
        playerAvatar.dead = false;
        Destroy(gameObject);
    }
}

public class PhysGrabCart : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Update() { }
}

public class ItemInfoExtraUI : MonoBehaviour
{
    public static ItemInfoExtraUI instance;
    internal string text;
    internal Color color;
    internal int frame = -1;

    void Awake() => instance = this;

    /// <summary>Shows the text in this frame.</summary>
    public void ItemInfoText(string message, Color color)
    {
        text = message;
        this.color = color;
        frame = Engine.frameCount;
    }
}

public static class SemiFunc
{
    internal static bool shop;
    internal static string focusText;
    internal static float focusUntil;

    public static bool RunIsShop() => shop;

    public static void UIFocusText(string message, Color mainColor, Color flashColor, float time = 3f)
    {
        focusText = message;
        focusUntil = Time.time + time;
    }
}

public class ShopManager : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    void Awake() { }
}

public class BigMessageUI : MonoBehaviour
{
    public static BigMessageUI instance;
    private float bigMessageTimer;
    internal string message;

    void Awake() => instance = this;

    internal void BigMessage(string text, float time)
    {
        message = text;
        bigMessageTimer = time;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Update()
    {
        if (bigMessageTimer > 0) bigMessageTimer -= Time.deltaTime;
        if (bigMessageTimer <= 0) message = null;
    }
}

public class ExtractionPoint : MonoBehaviour
{
    void Update() => StateActive();

    [MethodImpl(MethodImplOptions.NoInlining)]
    void StateActive() { }
}

public class AssetManager : MonoBehaviour
{
    public static AssetManager instance;
    public Color colorYellow = Color.yellow;

    void Awake() => instance = this;
}

/// <summary>A UI element that the game keeps over a point of the world.</summary>
public class WorldSpaceUIChild : MonoBehaviour
{
    public Vector3 worldPosition;

    public virtual void Start() { }

    public virtual void Update() { }
}

public class WorldSpaceUIParent : MonoBehaviour
{
    public static WorldSpaceUIParent instance;

    void Awake() => instance = this;
}
