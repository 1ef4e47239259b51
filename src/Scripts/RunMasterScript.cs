/*
 * Runs the game clock and routes each left click. The click becomes a world point, goes to the
 * first station band it falls in, where that station's turnouts and then its turntable may claim
 * it, and is then handed to the coupling logic. MouseButtonDown pairs two coupler hits, loco and
 * car or car and car, into one couple or uncouple action, and CarTouchingTurntable tells whether
 * any car overlaps a span of track.
 */
using UnityEngine;
using TMPro;

public class RunMasterScript : MonoBehaviour
{
    /// <summary>
    /// Width of each station's click band, measured from its GameObject's x.
    /// </summary>
    const float STATION_WIDTH = 38.4f;

    public GameObject Keeler;
    public GameObject Laws;
    public GameObject Montgomery;
    public GameObject Mina;
    public GameObject Hawthorne;
    public GameObject MoundHouse;

    public const float TURNTABLE_DELTA_ANGLE = 0.5f;

    public TMP_Text GameTimeText;

    LocoScript locoScript;
    int count;

    public TurntableScript Keeler_Turntable;
    public TurnoutScript Keeler_CattlePenNorth;
    public TurnoutScript Keeler_StationNorth;
    public TurnoutScript Keeler_CattlePenSouth;
    public TurnoutScript Keeler_StationSouth;
    public TurnoutScript Keeler_EngineSiding;
    public TurnoutScript Keeler_TurntableSiding;
    public TurnoutScript Keeler_OreLoaderSiding;

    public TurntableScript Laws_Turntable;
    public TurnoutScript Laws_CattlePenNorth;
    public TurnoutScript Laws_StationNorth;
    public TurnoutScript Laws_CattlePenSouth;
    public TurnoutScript Laws_StationSouth;
    public TurnoutScript Laws_EngineSiding;
    public TurnoutScript Laws_TurntableSiding;
    public TurnoutScript Laws_EngineHouseSiding;

    public TurnoutScript MontgomerySiding_North;
    public TurnoutScript MontgomerySiding_South;

    public TurntableScript Mina_Turntable;
    public TurnoutScript Mina_EngineSiding;
    public TurnoutScript Mina_TurntableSiding;
    public TurnoutScript Mina_OreDockNorth;
    public TurnoutScript Mina_CattlePenNorth;
    public TurnoutScript Mina_StationNorth;
    public TurnoutScript Mina_OreDockSouth;
    public TurnoutScript Mina_CattlePenSouth;
    public TurnoutScript Mina_StationSouth;

    public TurntableScript Hawthorne_Turntable;
    public TurnoutScript Hawthorne_EngineHouseSiding;
    public TurnoutScript Hawthorne_TurntableSiding;
    public TurnoutScript Hawthorne_EngineSiding;
    public TurnoutScript Hawthorne_OreDockSouth;
    public TurnoutScript Hawthorne_StationSouth;
    public TurnoutScript Hawthorne_OreDockSiding;
    public TurnoutScript Hawthorne_OreDockNorth;
    public TurnoutScript Hawthorne_StationNorth;

    public TurntableScript MoundHouse_Turntable;
    public TurnoutScript MoundHouse_OreDockSiding;
    public TurnoutScript MoundHouse_TransferSouth;
    public TurnoutScript MoundHouse_StationSouth;
    public TurnoutScript MoundHouse_TransferNorth;
    public TurnoutScript MoundHouse_StationNorth;
    public TurnoutScript MoundHouse_EngineSiding;
    public TurnoutScript MoundHouse_TurntableSiding;

    private void Awake()
    {
        // Found once at startup; MouseButtonDown uses it on each click.
        locoScript = FindObjectOfType<LocoScript>();
    }

    void FixedUpdate()
    {
        if (Global.DoNotRun)
        {
            return;
        }

        count += 1;
        // The clock text is refreshed on every 26th fixed step, about every 0.52 s at 0.02 s per
        // step.
        if (count > 25)
        {
            Global.GameTime = Time.time - Global.StartTime;
            GameTimeText.text = Global.FormatTime(Global.GameTime);
            count = 0;
        }
    }

    void Update()
    {
        if (Global.DoNotRun)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // ScreenToWorldPoint returns a z taken from the camera, so z is cleared before the 2D
            // distance tests downstream.
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldPosition.z = 0.0f;

            // Bands are tested in order, so each station covers x from the previous band's end to
            // its own x + 38.4; this needs the stations in increasing x, and clicks past Mound
            // House's band reach no station. For example, with Keeler at 0 and Laws at 50, a click
            // at x 40 goes to Laws.
            if (worldPosition.x < (Keeler.transform.position.x + STATION_WIDTH))
            {
                DoKeeler(worldPosition);
            }
            else if (worldPosition.x < (Laws.transform.position.x + STATION_WIDTH))
            {
                DoLaws(worldPosition);
            }
            else if (worldPosition.x < (Montgomery.transform.position.x + STATION_WIDTH))
            {
                DoMontgomery(worldPosition);
            }
            else if (worldPosition.x < (Mina.transform.position.x + STATION_WIDTH))
            {
                DoMina(worldPosition);
            }
            else if (worldPosition.x < (Hawthorne.transform.position.x + STATION_WIDTH))
            {
                DoHawthorne(worldPosition);
            }
            else if (worldPosition.x < (MoundHouse.transform.position.x + STATION_WIDTH))
            {
                DoMoundHouse(worldPosition);
            }
            // Runs whatever the station handler did, so one click can both throw a turnout and
            // register a coupler hit.
            MouseButtonDown(worldPosition);
        }
    }

    /// <summary>
    /// Turnouts are offered the click in a fixed order and the first that returns true takes it;
    /// the turntable only sees clicks no turnout claimed. The other station handlers follow the
    /// same pattern.
    /// </summary>
    private void DoKeeler(Vector3 worldPosition)
    {
        if (Keeler_CattlePenNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Keeler_StationNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Keeler_CattlePenSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Keeler_StationSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Keeler_EngineSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Keeler_TurntableSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Keeler_OreLoaderSiding.MouseButtonDown(worldPosition))
        {
            return;
        }

        Keeler_Turntable.MouseButtonDown(worldPosition);
    }

    private void DoLaws(Vector3 worldPosition)
    {
        if (Laws_CattlePenNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Laws_StationNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Laws_CattlePenSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Laws_StationSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Laws_EngineSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Laws_TurntableSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Laws_EngineHouseSiding.MouseButtonDown(worldPosition))
        {
            return;
        }

        Laws_Turntable.MouseButtonDown(worldPosition);
    }

    private void DoMontgomery(Vector3 worldPosition)
    {
        if (MontgomerySiding_North.MouseButtonDown(worldPosition))
        {
            return;
        }

        MontgomerySiding_South.MouseButtonDown(worldPosition);
    }

    private void DoMina(Vector3 worldPosition)
    {
        if (Mina_EngineSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_TurntableSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_OreDockNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_CattlePenNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_StationNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_OreDockSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_CattlePenSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Mina_StationSouth.MouseButtonDown(worldPosition))
        {
            return;
        }

        Mina_Turntable.MouseButtonDown(worldPosition);
    }

    private void DoHawthorne(Vector3 worldPosition)
    {
        if (Hawthorne_EngineHouseSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_TurntableSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_EngineSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_OreDockSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_StationSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_OreDockSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_OreDockNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (Hawthorne_StationNorth.MouseButtonDown(worldPosition))
        {
            return;
        }

        Hawthorne_Turntable.MouseButtonDown(worldPosition);
    }

    private void DoMoundHouse(Vector3 worldPosition)
    {
        if (MoundHouse_OreDockSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (MoundHouse_TransferSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (MoundHouse_StationSouth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (MoundHouse_TransferNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (MoundHouse_StationNorth.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (MoundHouse_EngineSiding.MouseButtonDown(worldPosition))
        {
            return;
        }
        if (MoundHouse_TurntableSiding.MouseButtonDown(worldPosition))
        {
            return;
        }

        MoundHouse_Turntable.MouseButtonDown(worldPosition);
    }

    /// <summary>
    /// Hit indices for the current click: int.MinValue means none yet, -1 means the loco, 0 and up
    /// index Global.Cars.
    /// </summary>
    int couple1;
    int couple2;
    /// <summary>
    /// The loco is tested first, then cars in index order; the first car hit fills couple1 unless
    /// the loco already did, and the next hit completes a pair and acts at once. Returns true only
    /// when a pair was found; a single hit does nothing.
    /// </summary>
    public bool MouseButtonDown(Vector3 worldPosition)
    {
        couple1 = int.MinValue;
        couple2 = int.MinValue;
        if (locoScript.MouseButtonDown(worldPosition, out _))
        {
            couple1 = -1;
        }

        for (int i = 0; i < Global.Cars.Count; i++)
        {
            if (Global.Cars[i].CS.MouseButtonDown(worldPosition, i, out _))
            {
                // int.MinValue is below -1 but -1 is not, so after a loco hit the first car hit
                // goes straight to pairing. For example, loco and car 3 give locoScript.Couple(3);
                // cars 2 and 5 give couple1 2 and couple2 5.
                if (couple1 < (-1))
                {
                    couple1 = i;
                }
                else
                {
                    couple2 = i;
                    if (couple1 == -1)
                    {
                        locoScript.Couple(i);
                    }
                    else
                    {
                        // Between two cars the coupling is made on one car toward the other: on
                        // car couple2 when its OnNorthCoupler is set, otherwise on car couple1.
                        if (Global.Cars[couple2].CS.OnNorthCoupler)
                        {
                            Global.Cars[couple2].CS.Couple(Global.Cars[couple1].RB2, Global.Cars[couple1].offset);
                        }
                        else
                        {
                            Global.Cars[couple1].CS.Couple(Global.Cars[couple2].RB2, Global.Cars[couple2].offset);
                        }
                    }
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true if any car's centre is within 0.15 of Y and its span, centre x ± offset,
    /// overlaps the open interval Xmin to Xmax; touching an end exactly does not count. For
    /// example, with Xmin 10 and Xmax 12, a car at x 9.5 with offset 0.6 reaches 10.1 and counts,
    /// while offset 0.5 reaches exactly 10 and does not.
    /// </summary>
    public bool CarTouchingTurntable(float Y, float Xmin, float Xmax)
    {
        for (int i = 0; i < Global.Cars.Count; i++)
        {
            if (Mathf.Abs(Global.Cars[i].GO.transform.position.y - Y) > 0.15f)
            {
                continue;
            }

            if (Global.Cars[i].GO.transform.position.x + Global.Cars[i].offset <= Xmin)
            {
                continue;
            }

            if (Global.Cars[i].GO.transform.position.x - Global.Cars[i].offset >= Xmax)
            {
                continue;
            }

            return true;
        }

        return false;
    }
}
