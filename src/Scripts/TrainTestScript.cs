using UnityEngine;
//this script is just here so we can have a simple train test
//before we start the real game. We just use the Loco and multiple frt cars
//and the test will wait until it sees the train off the left side of the 
//screen, and will then start the "real" gameplay by calling Awake in
//setupmaster script 

public class TrainTestScript : MonoBehaviour
{
    public GameObject Loco;
    public GameObject Tender;

    public void SetupTest(Vector3 Location)
    {
        // The tender is placed 0.6 units behind the loco. The first car goes 2 units further back
        // and each next car 1 unit more. Example: loco at x=10 puts the tender at 9.4 and cars at
        // 7.4, 6.4, 5.4. Only order cars are moved.
        Global.LocoLocation.locoLocation = Location;
        Location.x -= 0.6f;
        Global.LocoLocation.tenderLocation = Location;
        Global.LocoLocation.Zangle = 0;
        Global.LocoLocation.forward = true;
        Global.LocoLocation.direction = Vector3.right;

        //space out cars
        Location.x -= 2f;
        float delta = 1f;

        for(int i=0;i<Global.nOrderCars;i++)
        {
            Global.Cars[i].GO.transform.position = Location;
            Global.Cars[i].GO.transform.rotation = Quaternion.identity;
            Location.x -= delta;
        }
    }
}
