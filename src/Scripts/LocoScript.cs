/*
 * Drives the player's locomotive and tender as 2D rigid bodies. Setup must run first: it restores
 * the pose saved in Global.LocoLocation, measures coupler offsets and creates the speed FIFOs.
 * Update reads the throttle and brake sliders and writes the pose back each frame. FixedUpdate
 * turns recent movement into the speed readout, chuffs and smoke, and throttle or brake force. A
 * coupler hit test records which end was clicked for the following Couple call. StartTurn, TurnCCW
 * and EndTurn carry both bodies around a turntable, and FixedUpdate does nothing while that turn
 * is under way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LocoScript : MonoBehaviour
{
    public Slider throttleSlider;
    public Toggle reverseToggle;
    public Slider brakeSlider;
    public Image brakeImage;
    public TMP_Text speedText;

    /// <summary>
    /// Together with MODEL_TO_REAL_SF this gives 2.237 × 12 = 26.844 displayed mph per world unit
    /// per second, so a Speed of 1.0 shows as 27.
    /// </summary>
    private const float MPS_TO_MPH = 2.237f;
    private const float THROTTLE_MULTIPLIER = 0.12f;
    /// <summary>
    /// Throttle force is only added below this Speed, about 30 mph on the readout (1.12 × 26.844 ≈
    /// 30.1); the Montgomery force is not limited by it.
    /// </summary>
    private const float MAXIMUM_SPEED = 1.12f;

    [HideInInspector] public float throttle;

    private const float BRAKE_MULTIPLIER = 0.09f;
    [HideInInspector] public float brake;
    private Color brakeGreen = new Color(0.25f, 0.5f, 0.25f, 1.0f);

    private Vector3 LastPosition;
    /// <summary>
    /// Holds the distance moved in each of the last 25 fixed steps; Speed is its Output scaled to
    /// per second.
    /// </summary>
    Global.strucFIFO Speed_FIFO;
    float Speed;
    float RealSpeed;
    Global.strucFIFO Movement_FIFO;

    public GameObject tender;
    private float locoRadius;
    private float tenderRadius;
    private float locoAngle;
    private float tenderAngle;
    private Vector3 turntableCenter;
    bool turning;

    Rigidbody2D loco_rb2D;
    Rigidbody2D tender_rb2D;

    [HideInInspector] public float locoLength;
    [HideInInspector] public float tenderLength;
    public DistanceJoint2D frontHinge;
    public DistanceJoint2D rearHinge;
    [HideInInspector] public Vector3 frontOffset;
    [HideInInspector] public Vector3 rearOffset;
    [HideInInspector] public bool frontCoupled;
    [HideInInspector] public bool rearCoupled;
    bool OnFrontCoupler;

    public AudioSource coupleSoundSource;
    public AudioClip coupleSound;
    public AudioClip uncoupleSound;

    const float MODEL_TO_REAL_SF = 12.0f;
    const float MAX_VELOCITY = 1.12f;

    const float CHUFF_DISTANCE = 0.25f;
    private float ChuffDistance;
    public AudioSource chuffSoundSource;
    [HideInInspector] public bool enableChuff;
    const float MAX_CHUFF_VOLUME = 0.3f;
    const float MIN_CHUFF_VOLUME = 0.1f;
    float ChuffTime;
    const float CHUFF_PERIOD = 5.0f;

    public AudioSource whistleSoundSource;
    public const float MAX_WHISTLE_VOLUME = 0.3f;
    public const float MIN_WHISTLE_VOLUME = 0.1f;

    private ParticleSystem smoke;

    const float MONTGOMERY_MULTIPLIER = 1.4f;

    public GameObject SpeedLimitSign;

    private List<float> CurveX = new List<float>() { 142.0f, 150.0f, 161.0f };

    /// <summary>
    /// Must run before the first Update or FixedUpdate, which use the rigidbodies, offsets and
    /// FIFOs set here; it also leaves both hinges uncoupled.
    /// </summary>
    public void Setup()
    {
        loco_rb2D = GetComponent<Rigidbody2D>();
        tender_rb2D = tender.GetComponent<Rigidbody2D>();

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        locoLength = spriteRenderer.sprite.bounds.size.x;
        // Half the sprite width, so rotating it and adding it to the centre gives the front
        // coupler point used by MouseButtonDown.
        frontOffset = new Vector3(locoLength / 2.0f, 0.0f, 0.0f);

        spriteRenderer = tender.GetComponent<SpriteRenderer>();
        tenderLength = spriteRenderer.sprite.bounds.size.x;
        rearOffset = new Vector3(tenderLength / 2.0f, 0.0f, 0.0f);

        smoke = GetComponentInChildren<ParticleSystem>();
        enableChuff = true;
        ChuffTime = Time.time + CHUFF_PERIOD;

        frontHinge.connectedBody = null;
        frontHinge.enabled = false;
        frontCoupled = false;

        rearHinge.connectedBody = null;
        rearHinge.enabled = false;
        rearCoupled = false;

        transform.position = Global.LocoLocation.locoLocation;
        transform.eulerAngles = new Vector3(0.0f, 0.0f, Global.LocoLocation.Zangle);

        tender.transform.position = Global.LocoLocation.tenderLocation;
        tender.transform.eulerAngles = transform.eulerAngles;

        if (Global.LocoLocation.forward)
        {
            reverseToggle.isOn = false;
        }
        else
        {
            reverseToggle.isOn = true;
        }

        Speed_FIFO = new Global.strucFIFO(25);
        Movement_FIFO = new Global.strucFIFO(25);
        // Seeding LastPosition here keeps the first speed sample from measuring the jump from the
        // origin.
        LastPosition = transform.position;
    }

    void Update()
    {
        if (Global.DoNotRun)
        {
            return;
        }

        throttle = throttleSlider.value * THROTTLE_MULTIPLIER;
        brake = brakeSlider.value * BRAKE_MULTIPLIER;

        Global.LocoLocation.locoLocation = transform.position;
        Global.LocoLocation.tenderLocation = tender.transform.position;
        Global.LocoLocation.Zangle = transform.eulerAngles.z;
    }

    void FixedUpdate()
    {
        if (Global.DoNotRun)
        {
            return;
        }

        // While turning, the bodies are kinematic and placed by TurnCCW, so no forces, speed
        // samples or chuffs happen.
        if (turning)
        {
            return;
        }

        DoMontgomery();

        Speed_FIFO.AddItem(Vector3.Distance(transform.position, LastPosition));
        Movement_FIFO.AddItem(transform.position.x - LastPosition.x);
        LastPosition = transform.position;

        // Assumes a fixed step of 0.02 s, so distance per step × 50 gives units per second.
        const float MPS_TO_FPS = 50.0f; //LastPosition was 0.02s ago
        Speed = Speed_FIFO.Output * MPS_TO_FPS;

        RealSpeed = Speed * MPS_TO_MPH * MODEL_TO_REAL_SF; //units are miles per hour

        speedText.text = RealSpeed.ToString("F0");

        // Above 0.03 units/s chuffs are spaced by distance: at Speed 0.5 each step adds 0.01, so
        // roughly every 26th step passes 0.25 and chuffs, about every 0.52 s, also pushing back
        // the idle chuff; slower than that, one chuff plays every CHUFF_PERIOD seconds.
        if (Speed > 0.03f)
        {
            ChuffDistance += Mathf.Abs(Speed * 0.02f);

            if (ChuffDistance > CHUFF_DISTANCE)
            {
                ChuffDistance = 0.0f;
                ChuffTime = Time.time + CHUFF_PERIOD;
                DoChuff();
            }
        }
        else if (Time.time > ChuffTime)
        {
            ChuffTime = Time.time + CHUFF_PERIOD;
            DoChuff();
        }

        int sign = -1;
        if (Global.LocoLocation.forward)
        {
            sign = 1;
        }

        int MoveSign = -1;
        if (Movement_FIFO.Output >= 0)
        {
            MoveSign = 1;
        }

        // direction.x is negated by each EndTurn, so it and the sign of recent x movement together
        // decide which way the brake force pushes along -transform.right.
        int LocoVector = -1;
        if (Global.LocoLocation.direction.x >= 0)
        {
            LocoVector = 1;
        }

        if (brake > 0.0f)
        {
            brakeImage.color = Color.red;
            throttle = 0.0f;
            throttleSlider.value = 0.0f;

            // Above 0.1 units/s the brake is a force; below it the loco's velocity is set to zero
            // outright.
            if (Speed > 0.1f)
            {
                loco_rb2D.AddForce(brake * LocoVector * MoveSign * -transform.right);
            }
            else
            {
                loco_rb2D.velocity = Vector2.zero;
            }
        }
        else
        {
            brakeImage.color = brakeGreen;

            if (Speed < MAXIMUM_SPEED)
            {
                loco_rb2D.AddForce(throttle * sign * transform.right);
            }
        }
    }

    private void DoChuff()
    {
        chuffSoundSource.pitch = Random.Range(0.8f, 1.2f);
        chuffSoundSource.volume = Random.Range(MIN_CHUFF_VOLUME, MAX_CHUFF_VOLUME);
        chuffSoundSource.Play();
        smoke.Emit(5);
    }

    public void OnValueChanged()
    {
        if (Global.DoNotRun)
        {
            return;
        }

        // Flips the flag rather than reading the toggle, so it stays matched to reverseToggle only
        // while every toggle change reaches here; changes while Global.DoNotRun is set leave it
        // unchanged.
        Global.LocoLocation.forward = !Global.LocoLocation.forward;
    }
    /// <summary>
    /// Returns true when the click is within 0.15 units of the loco front or tender rear coupler,
    /// testing the front first, and remembers which end for Couple; anchor holds the last point
    /// tested.
    /// </summary>
    public bool MouseButtonDown(Vector3 worldPosition, out Vector3 anchor)
    {
        Quaternion rotation = Quaternion.AngleAxis(transform.eulerAngles.z, Vector3.forward);
        anchor = transform.position + rotation * frontOffset;
        anchor.z = 0.0f;

        if (Vector3.Distance(worldPosition, anchor) <= 0.15f)
        {
            OnFrontCoupler = true;
            return true;
        }

        rotation = Quaternion.AngleAxis(tender.transform.eulerAngles.z, Vector3.forward);
        anchor = tender.transform.position - rotation * rearOffset;
        anchor.z = 0.0f;

        if (Vector3.Distance(worldPosition, anchor) <= 0.15f)
        {
            OnFrontCoupler = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Toggles the end chosen by the last MouseButtonDown: an open coupler is hinged to car iCar's
    /// body, while a coupled one is released and iCar is ignored.
    /// </summary>
    public void Couple(int iCar)
    {
        if (OnFrontCoupler)
        {
            if (frontCoupled)
            {
                frontHinge.connectedBody = null;
                frontHinge.enabled = false;
                frontCoupled = false;

                coupleSoundSource.PlayOneShot(uncoupleSound, 0.7f);
            }
            else
            {
                frontHinge.connectedBody = Global.Cars[iCar].RB2;
                frontHinge.enabled = true;
                frontCoupled = true;

                coupleSoundSource.PlayOneShot(coupleSound, 0.7f);
            }
        }
        else
        {
            if (rearCoupled)
            {
                rearHinge.connectedBody = null;
                rearHinge.enabled = false;
                rearCoupled = false;

                coupleSoundSource.PlayOneShot(uncoupleSound, 1.0f);
            }
            else
            {
                rearHinge.connectedBody = Global.Cars[iCar].RB2;
                rearHinge.enabled = true;
                rearCoupled = true;

                coupleSoundSource.PlayOneShot(coupleSound, 1.0f);
            }
        }
    }

    public void StartTurn(Vector3 center)
    {
        turntableCenter = center;

        locoAngle = transform.rotation.eulerAngles.z;
        // Radius is the signed x offset from the centre: with centre x 100, loco x 101.5 and
        // tender x 99, the radii are 1.5 and -1, so the tender stays on the opposite side of the
        // centre.
        locoRadius = transform.position.x - center.x;
        tenderAngle = tender.transform.rotation.eulerAngles.z;
        tenderRadius = tender.transform.position.x - center.x;

        loco_rb2D.velocity = Vector2.zero;
        loco_rb2D.isKinematic = true;
        tender_rb2D.isKinematic = true;
        turning = true;
    }

    /// <summary>
    /// angle is measured from the pose captured by StartTurn, not added to the current one; at 90
    /// degrees the loco from the example above sits at centre + (0, 1.5).
    /// </summary>
    public void TurnCCW(float angle)
    {
        float rotation = locoAngle + angle;
        transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        float anglerad = angle * Mathf.Deg2Rad;
        Vector3 x1 = new Vector3(Mathf.Cos(anglerad), Mathf.Sin(anglerad), 0);
        transform.position = turntableCenter + locoRadius * x1;

        rotation = tenderAngle + angle;
        tender.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        tender.transform.position = turntableCenter + tenderRadius * x1;
    }

    public void EndTurn()
    {
        Global.LocoLocation.direction = Global.LocoLocation.direction * -1.0f;
        loco_rb2D.isKinematic = false;
        tender_rb2D.isKinematic = false;
        turning = false;
    }

    /// <summary>
    /// Between x 130 and 168 pushes the loco toward lower x each step whichever way it faces:
    /// facing +x, sign is -1; facing -x, transform.right itself points along -x.
    /// </summary>
    private void DoMontgomery()
    {
        SpeedLimitSign.SetActive(false);

        const float LowLimit_limit = 130.0f;
        float Xpos = transform.position.x;
        if (Xpos < LowLimit_limit)
        {
            return;
        }

        const float HighLimit_limit = 178.0f;
        if (Xpos < HighLimit_limit)
        {
            SpeedLimitSign.SetActive(true);
        }

        const float Montgomery_limit = 168.0f;
        if (Xpos > Montgomery_limit)
        {
            return;
        }

        float sign = 1;
        if (Vector3.Dot(Vector3.right, transform.right) > 0.0f)
        {
            sign = -1;
        }

        loco_rb2D.AddForce(MONTGOMERY_MULTIPLIER * sign * transform.right);
        CheckCurves();
    }

    private void CheckCurves()
    {
        float Xpos = transform.position.x;
        const float LowCheck_limit = 132.0f;
        const float HighCheck_limit = 171.0f;
        if (Xpos < LowCheck_limit || Xpos > HighCheck_limit)
        {
            return;
        }

        for (int i = 0; i < CurveX.Count; i++)
        {
            // For example, x 149.7 is within 0.5 of the curve at 150, and at 33 mph that ends the
            // game as a derailment.
            if ((Mathf.Abs(Xpos - CurveX[i]) < 0.5f) && (RealSpeed > 32.0f))
            {
                GameMasterScript GMS = FindObjectOfType<GameMasterScript>();
                GMS.EndGame(GameMasterScript.enumEndGameReason.DERAILED);
            }
        }
    }
}
