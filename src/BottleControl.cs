using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The player's bottle. A tap kicks it forward and up; in the air its own gravity pulls it and it
/// flips forward, finishing the turn after overshootTimeKoeff of the flight. Landing upright stands,
/// landing tilted or falling below the track loses the level.
/// </summary>
public class BottleControl : MonoBehaviour {
    public static BottleControl Instance { get; private set; }

    public float firstKickPower = 1f;
    public float gravity = 20f;
    public Vector3 firstKickVector = new Vector3(3f, 8f, 0f);
    public float overshootTimeKoeff = 0.9f;
    public float speedKoeff = 1f;

    [SerializeField]
    Rigidbody body;
    [SerializeField]
    Collider bottleCollider;
    [SerializeField]
    BottlesSettings bottlesSettings;
    [SerializeField]
    Transform modelRoot;
    /// <summary>
    /// Kicks allowed before landing, so a second tap in the air jumps again.
    /// </summary>
    [SerializeField]
    int maxJumps = 2;
    [SerializeField]
    float fallDepth = 4f;
    [SerializeField]
    float uprightTolerance = 20f;

    int jumps;
    float angle;
    float flipTarget;
    float flipSpeed;
    float fallLimitY;
    GameObject model;

    public bool IsInAir { get; private set; }

    /// <summary>
    /// Degrees turned forward since the bottle was placed.
    /// </summary>
    public float FlipAngle {
        get { return angle; }
    }

    void Awake() {
        Instance = this;
        body.useGravity = false;
        body.freezeRotation = true;
        GameData.Instance.OnCurrentBottleChanged += UpdateModel;
    }

    void Start() {
        UpdateModel();
    }

    void OnDestroy() {
        GameData.Instance.OnCurrentBottleChanged -= UpdateModel;
    }

    /// <summary>
    /// Shows the model of the player's current bottle.
    /// </summary>
    void UpdateModel() {
        if (model != null) {
            Destroy(model);
        }
        var bottleData = bottlesSettings.GetBottleData(GameData.Instance.CurrentBottle);
        if (bottleData != null) {
            model = Instantiate(bottleData.bottlePrefab, modelRoot, false);
        }
    }

    public void SetSpeedKoeff(float value) {
        speedKoeff = value;
    }

    public void SetOvershootKoeff(float value) {
        overshootTimeKoeff = value;
    }

    public void PlaceAt(Vector3 position) {
        transform.parent = null;
        transform.position = position;
        transform.rotation = Quaternion.identity;
        body.isKinematic = false;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        angle = 0f;
        flipSpeed = 0f;
        IsInAir = false;
        fallLimitY = position.y - fallDepth;
        ResetJumps();
    }

    public void ResetJumps() {
        jumps = 0;
    }

    public void Kick() {
        if (jumps >= maxJumps) {
            return;
        }
        jumps++;
        IsInAir = true;
        body.velocity = firstKickVector * firstKickPower;
        // The flip ends on the next upright turn, overshootTimeKoeff into the time the kick takes
        // to come back to its height.
        float flightTime = 2f * body.velocity.y / gravity;
        flipTarget = (Mathf.Floor(angle / 360f) + 1f) * 360f;
        flipSpeed = (flipTarget - angle) / (flightTime * overshootTimeKoeff) * speedKoeff;
        Debug.Log("[BottleControl] Kick " + jumps + " from " + transform.position);
    }

    void Update() {
        if (Input.GetMouseButtonDown(0) && GamePlayControl.Instance.IsPlaying && !EventSystem.current.IsPointerOverGameObject()) {
            Kick();
        }
    }

    void FixedUpdate() {
        if (body.isKinematic) {
            return;
        }
        body.AddForce(Vector3.down * gravity, ForceMode.Acceleration);
        if (IsInAir) {
            angle = Mathf.Min(angle + flipSpeed * Time.deltaTime, flipTarget);
            body.angularVelocity = new Vector3(0f, 0f, angle < flipTarget ? -flipSpeed * Mathf.Deg2Rad : 0f);
            body.rotation = Quaternion.Euler(0f, 0f, -angle);
        }
        if (transform.position.y < fallLimitY) {
            Debug.Log("[BottleControl] Fell off the track");
            body.isKinematic = true;
            GamePlayControl.Instance.LoseLevel();
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (!IsInAir || collision.collider.isTrigger) {
            return;
        }
        // Only a landing on top of a surface counts; a side hit keeps the bottle in the air.
        if (bottleCollider.bounds.min.y < collision.collider.bounds.max.y - 0.05f) {
            return;
        }
        IsInAir = false;
        ResetJumps();
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        if (flipTarget - angle > uprightTolerance) {
            Debug.Log("[BottleControl] Landed tilted at " + Mathf.Floor(angle % 360f) + " degrees");
            GamePlayControl.Instance.LoseLevel();
        } else {
            angle = flipTarget;
            body.rotation = Quaternion.Euler(0f, 0f, -angle);
            Debug.Log("[BottleControl] Landed at " + transform.position);
        }
    }
}
