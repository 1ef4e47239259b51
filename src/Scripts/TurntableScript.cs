/*
 * Lets a click on this marker spin a lone locomotive and its tender half a turn on the turntable.
 * Awake caches the other scripts and the turntable's horizontal span. MouseButtonDown starts a
 * turn only when the loco is uncoupled, level with the turntable, inside its span and clear of
 * cars. FixedUpdate then steps the angle and tells LocoScript, calling StartTurn, TurnCCW and
 * EndTurn in that order.
 */
using UnityEngine;


//  spins loco around to face the other way
public class TurntableScript : MonoBehaviour
{
    //  children
    public GameObject turntable;
    float turntableLength;
    float turntableY;
    float turntableXmin;
    float turntableXmax;

    public GameObject loco;
    public GameObject tender;

    bool turning;
    float angle;

    LocoScript LS;
    RunMasterScript RMS;
    SpriteRenderer SR;

    void Awake()
    {
        LS = FindObjectOfType<LocoScript>();
        RMS = FindObjectOfType<RunMasterScript>();
        SR = GetComponent<SpriteRenderer>();

        SpriteRenderer ttSR = turntable.GetComponent<SpriteRenderer>();
        turntableLength = ttSR.sprite.bounds.size.x;
        turntableY = turntable.transform.position.y;
        // The span is centred on the turntable's position and sized by its sprite width: centre x
        // 5 and width 4 give 3 to 7.
        turntableXmin = turntable.transform.position.x - turntableLength / 2;
        turntableXmax = turntable.transform.position.x + turntableLength / 2;

        SetReady();
    }

    //  when clicked in the world
    public bool MouseButtonDown(Vector3 worldPosition)
    {
        float radius = 0.15F;
        // Clicks farther than the radius are left for other handlers; refusals below still return
        // true, so the click counts as handled.
        if (Vector3.Distance(worldPosition, transform.position) <= radius)
        {
            //  already turning
            if (turning)
            {
                return true;
            }

            //  coupled to anything
            if (LS.frontCoupled || LS.rearCoupled)
            {
                return true;
            }

            //  is locomotive on the same y as turntable
            if (Mathf.Abs(loco.transform.position.y - turntable.transform.position.y) > radius)
            {
                return true;
            }

            float frontX = loco.transform.position.x;
            float rearX = tender.transform.position.x;
            // Which piece sits leftmost depends on facing. With loco x 6, tender x 5 and both
            // lengths 1, the ends are 4.5 and 6.5, inside 3 to 7.
            if (frontX > rearX)
            {
                float leftEnd = rearX - LS.tenderLength / 2;
                float rightEnd = frontX + LS.locoLength / 2;
                if (leftEnd < turntableXmin)
                {
                    return true;
                }
                if (rightEnd > turntableXmax)
                {
                    return true;
                }
            }
            else
            {
                float leftEnd = frontX - LS.locoLength / 2;
                float rightEnd = rearX + LS.tenderLength / 2;
                if (leftEnd < turntableXmin)
                {
                    return true;
                }
                if (rightEnd > turntableXmax)
                {
                    return true;
                }
            }

            //  check if cars are in the way
            if (RMS.CarTouchingTurntable(turntableY, turntableXmin, turntableXmax))
            {
                // Unlike the other refusals, a car on the turntable reports the click as not
                // handled.
                return false;
            }

            //  start turning
            SetTurning();
            return true;
        }

        return false;
    }

    void FixedUpdate()
    {
        // While the global flag is set, the rotation pauses at its current angle.
        if (Global.DoNotRun)
        {
            return;
        }

        if (turning)
        {
            angle += RunMasterScript.TURNTABLE_DELTA_ANGLE;
            turntable.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            LS.TurnCCW(angle);
            // The turn ends only when the summed angle equals 180 exactly, so the step size must
            // add up to exactly 180.
            if (angle == 180F)
            {
                LS.EndTurn();
                SetReady();
            }
        }
    }

    //
    //  state changes
    //

    void SetReady()
    {
        SR.color = Color.green;
        turning = false;
    }

    void SetTurning()
    {
        SR.color = Color.red;
        turning = true;
        // The angle and the table's rotation are reset before LocoScript records the pivot.
        angle = 0F;
        turntable.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        LS.StartTurn(turntable.transform.position);
    }

}
