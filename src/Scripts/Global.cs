using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------
//what every script shares: the loco's location, the cars
//and their orders, the game's settings and its clock
//---------------------------------------------------------
public static class Global
{
    //play stops while true
    public static bool DoNotRun;

    public enum enumCarType { BOX, FLAT, STOCK, GONDOLA }

    //in the order of SetupMasterScript's index lists
    public enum enumStations { KEELER, LAWS, MINA, HAWTHORNE, MOUND_HOUSE }
    public static readonly string[] StationNames = { "Keeler", "Laws", "Mina", "Hawthorne", "Mound House" };

    public enum enumDifficulty { EASY, HARD }
    public static enumDifficulty Difficulty;

    public enum enumGameType { FREE_ROAM, TIMED }
    public static enumGameType GameType;

    public static int nOrderCars;
    public static int nStaticCars;

    //seconds
    public static float StartTime;
    public static float GameTime;

    public static string FormatTime(float seconds)
    {
        int s = (int)seconds;
        return (s / 60).ToString() + ":" + (s % 60).ToString("00");
    }

    //where the loco stands, and which way it goes
    public struct strucLocoLocation
    {
        public Vector3 locoLocation;
        public Vector3 tenderLocation;
        public float Zangle;
        public bool forward;    //throttle pushes ahead, not in reverse
        public Vector3 direction;   //the way the loco faces
    }
    public static strucLocoLocation LocoLocation;

    //the mean of the last N values added
    public struct strucFIFO
    {
        Queue<float> Items;
        int N;

        public strucFIFO(int n)
        {
            Items = new Queue<float>();
            N = n;
        }

        public void AddItem(float item)
        {
            Items.Enqueue(item);
            if (Items.Count > N)
            {
                Items.Dequeue();
            }
        }

        public float Output
        {
            get
            {
                float sum = 0.0f;
                foreach (float item in Items)
                {
                    sum += item;
                }
                return sum / Items.Count;
            }
        }
    }

    //order cars first, then static cars
    public static List<classCars> Cars;

    public class classCars
    {
        public GameObject GO;
        public Rigidbody2D RB2;
        public CarScript CS;
        public float offset;    //couplers' distance from the centre
        public enumCarType Type;
        public int Number;
        public enumStations StartStation;
        public enumStations FinalStation;
        public Vector3 FinalLocation;
        public string Orders;
        public bool Delivered;
        public int DeliveryCount;

        //order car
        public classCars(GameObject go, enumCarType type, int number, enumStations startStation, enumStations finalStation, Vector3 finalLocation)
            : this(go)
        {
            Type = type;
            Number = number;
            StartStation = startStation;
            FinalStation = finalStation;
            FinalLocation = finalLocation;
        }

        //static car
        public classCars(GameObject go)
        {
            GO = go;
            RB2 = go.GetComponent<Rigidbody2D>();
            CS = go.GetComponent<CarScript>();
            offset = go.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2.0f;
        }
    }
}
