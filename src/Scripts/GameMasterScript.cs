using UnityEngine;
using TMPro;

//---------------------------------------------------------
//the scene's game master: sets the game up, runs the train
//test when the scene has one, and ends the game
//---------------------------------------------------------
public class GameMasterScript : MonoBehaviour
{
    public enum enumEndGameReason { FUN, TIMED, DERAILED }

    public GameObject EndPanel;
    public TMP_Text EndText;

    LocoScript LS;
    TrainTestScript TTS;

    //where the real game starts: the loco where SetupMasterScript.Awake
    //put it, the order cars where Setup put them
    Global.strucLocoLocation StartLocation;
    Vector3[] CarLocations;
    Quaternion[] CarRotations;

    //a point on the main line, on screen
    readonly Vector3 TEST_LOCATION = new Vector3(12.0f, 0.035f, 0.0f);

    void Start()
    {
        LS = FindObjectOfType<LocoScript>();
        TTS = FindObjectOfType<TrainTestScript>();
        StartLocation = Global.LocoLocation;
        EndPanel.SetActive(false);

        FindObjectOfType<SetupMasterScript>().Setup();

        CarLocations = new Vector3[Global.nOrderCars];
        CarRotations = new Quaternion[Global.nOrderCars];
        for (int i = 0; i < Global.nOrderCars; i++)
        {
            CarLocations[i] = Global.Cars[i].GO.transform.position;
            CarRotations[i] = Global.Cars[i].GO.transform.rotation;
        }

        if (TTS != null)
        {
            TTS.SetupTest(TEST_LOCATION);
        }
        StartGame();
    }

    //the setup's change to the reverse toggle must not flip the direction
    void StartGame()
    {
        Global.DoNotRun = true;
        LS.Setup();
        Global.StartTime = Time.time;
        Global.DoNotRun = false;
    }

    void Update()
    {
        if (Global.DoNotRun || TTS == null)
        {
            return;
        }

        //the train test is over once the loco is off the left of the screen
        if (LS.transform.position.x < Camera.main.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f)).x)
        {
            TTS = null;
            Global.LocoLocation = StartLocation;
            LS.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            LS.tender.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            for (int i = 0; i < Global.nOrderCars; i++)
            {
                Global.Cars[i].GO.transform.position = CarLocations[i];
                Global.Cars[i].GO.transform.rotation = CarRotations[i];
                Global.Cars[i].RB2.velocity = Vector2.zero;
            }
            StartGame();
        }
    }

    public void EndGame(enumEndGameReason reason)
    {
        Global.DoNotRun = true;
        Global.GameTime = Time.time - Global.StartTime;

        if (reason == enumEndGameReason.FUN)
        {
            EndText.text = "All cars delivered!";
        }
        else if (reason == enumEndGameReason.TIMED)
        {
            EndText.text = "All cars delivered in " + Global.FormatTime(Global.GameTime);
        }
        else
        {
            EndText.text = "Derailed on the Montgomery curves!";
        }
        EndPanel.SetActive(true);
    }
}
