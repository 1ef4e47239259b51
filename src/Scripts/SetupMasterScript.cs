////////////////////////////////////////////////////////
// SetupMasterScript.cs
// This script sets up the order cars and static cars
// it also checks to see if a car has arrived at its
// destination/
////////////////////////////////////////////////////////
using System.Collections.Generic;
using UnityEngine;

public class SetupMasterScript : MonoBehaviour
{
    /// <summary>
    /// Counts per difficulty. Each order car uses two slots from its type's list and each static
    /// car uses one.
    /// </summary>
    const int EASY_STATIC_CARS = 4;
    const int HARD_STATIC_CARS = 7;
    const int EASY_ORDER_CARS = 3;
    const int HARD_ORDER_CARS = 6;

    //since there are different numbers assigned to each car
    //we have to create a standard struct of type car
    [System.Serializable]
    public struct strucCar
    {
        public Sprite CarSprite;
        public int Number;
    }

    //the list of all the available cars
    public List<strucCar> Boxes;
    public List<strucCar> Flats;
    public List<strucCar> Stocks;
    public List<strucCar> Gondolas;
    public List<strucCar> Combines;

    //this is created on setup and contains 
    //the list of ALL cars used in this game
    //it is pulled from to setup both 
    //the static and order cars
    private List<strucAvailableCars> AllCars;

    //----------------------------------
    //these are the lists of the 
    //storage tracks with their
    //x,y,z locations
    //----------------------------------
    private List<strucCarLocation> BoxLocations = new List<strucCarLocation>
    {
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(16f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(16.8f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(17.6f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(98.85f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(99.65f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(100.45f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(209.44f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(210.24f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(211.04f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(292.24f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(291.44f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(290.64f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(361.55f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(360.74f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(359.94f, 0.515f, 0f), 0f)
    };
    private List<strucCarLocation> FlatLocations = new List<strucCarLocation>
    {
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(10.95f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(11.85f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(19.41f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(96.13f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(96.93f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(97.73f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(205.56f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(212.45f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(213.28f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(289.38f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(288.58f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(287.77f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(358.01f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(357.2f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(356.4f, 0.515f, 0f), 0f)
    };
    private List<strucCarLocation> StockLocations = new List<strucCarLocation>
    {
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(11.31f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(12.23f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(102.29f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(104.05f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(104.85f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(205.86f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(207.48f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(296.85f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(296.04f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(357.53f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(356.72f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(355.92f, 0.035f, 0f), 0f)
    };
    private List<strucCarLocation> GondolaLocations = new List<strucCarLocation>
    {
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(1.01f, -0.695f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(1.78f, -0.509f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(2.59f, -0.316f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(211.85f, -0.205f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(212.66f, -0.205f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(213.48f, -0.205f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(293.17f, 1.672f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(292.22f, 1.444f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(291.3f, 1.223f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(348.18f, -0.316f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(347.38f, -0.512f, 0f), 13.5f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(346.6f, -0.696f, 0f), 13.5f)
    };
    private List<strucCarLocation> CombineLocations = new List<strucCarLocation>
    {
        new strucCarLocation(Global.enumStations.KEELER, new Vector3(14.16f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.LAWS, new Vector3(102.32f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MINA, new Vector3(207.61f, 0.515f, 0f), 0f),
        new strucCarLocation(Global.enumStations.HAWTHORNE, new Vector3(294.1f, 0.035f, 0f), 0f),
        new strucCarLocation(Global.enumStations.MOUND_HOUSE, new Vector3(359.76f, 0.035f, 0f), 0f)
    };

    //------------------------------------------------
    //used to temporarily store the locations
    //when they are used in order cars
    //so that they cant be used
    //for a static car
    //--------------------------------------------------
    private List<strucCarLocation> BoxLoc;
    private List<strucCarLocation> FlatLoc;
    private List<strucCarLocation> StockLoc;
    private List<strucCarLocation> GondolaLoc;

    //------------------------------------------------------------------
    //each station has need 2 or 3 groups of cars, each group being of 
    //the same type. To keep things simple, this struct keeps track of
    //the lowest and highest indices into the locations list.
    //these indices are used when determining if a car has been delivered
    //------------------------------------------------------------------
    struct strucIndices
    {
        public int iStart;
        public int iEnd;
        public strucIndices(int istart,int iend)
        {
            iStart = istart;
            iEnd = iend;
        }
    }

    //---------------------------------------------------
    //list of storage track locations and indices
    //so we can determine if a car is fully in a
    //storage track
    //---------------------------------------------------
    List<strucIndices> BoxIndices = new List<strucIndices>
    {
        new strucIndices(0, 2),
        new strucIndices(3, 5),
        new strucIndices(6, 8),
        new strucIndices(9, 11),
        new strucIndices(12, 14)
    };
    List<strucIndices> FlatIndices = new List<strucIndices>
    {
        new strucIndices(0, 2),
        new strucIndices(3, 5),
        new strucIndices(6, 8),
        new strucIndices(9, 11),
        new strucIndices(12, 14)
    };
    /// <summary>
    /// The ranges follow the group sizes in StockLocations: 2, 3, 2, 2, 3 slots, so 12 in all.
    /// </summary>
    List<strucIndices> StockIndices = new List<strucIndices>
    {
        new strucIndices(0, 1),
        new strucIndices(2, 4),
        new strucIndices(5, 6),
        new strucIndices(7, 8),
        new strucIndices(9, 11)
    };
    /// <summary>
    /// A range here must only cover slots of the station at this position, or cars would count as
    /// delivered at the wrong station.
    /// </summary>
    List<strucIndices> GondolaIndices = new List<strucIndices>
    {
        new strucIndices(0, 2),
        new strucIndices(0, 0),
        new strucIndices(3, 5),
        new strucIndices(6, 8),
        new strucIndices(9, 11)
    };

    //------------------------------------------------
    //used for the prefab
    //--------------------------------------------------
    public GameObject CarPrefab;

    OrdersScript OS;

    private void Awake()
    {
        // OS must be found here; DoOrderCars calls OS.SetOrders at its end.
        OS = FindObjectOfType<OrdersScript>();

        //set the starting location of the loco
        Global.LocoLocation.locoLocation = new Vector3(381.437f, -2.649f, 0f);
        Global.LocoLocation.tenderLocation = new Vector3(382.019f, -2.793f, 0f);
        Global.LocoLocation.Zangle = 166.33f;
        Global.LocoLocation.forward = true;
        Global.LocoLocation.direction = -Vector3.right;

        // These copies keep every slot, so the indices in BoxIndices etc. stay valid for
        // CheckDelivered after setup has removed used slots from BoxLocations and the other
        // originals.
        BoxLoc = new List<strucCarLocation>(BoxLocations);
        FlatLoc = new List<strucCarLocation>(FlatLocations);
        StockLoc = new List<strucCarLocation>(StockLocations);
        GondolaLoc = new List<strucCarLocation>(GondolaLocations);
    }


    /// <summary>
    /// Must run after Awake, which snapshots the full location lists; the steps below remove
    /// entries from BoxLocations and the others as they place cars.
    /// </summary>
    public void Setup()
    {
        MakeAllCarsList();
        DoOrderCars();
        DoStaticCars();
    }
    //--------------------------------------------------------
    //combines the list of all different cars into 1 list and
    //adds type and sprite info
    //------------------------------------------------
    private void MakeAllCarsList()
    {
        AllCars = new List<strucAvailableCars>();
        for (int i=0;i<Boxes.Count;i++)
        {
            AllCars.Add(new strucAvailableCars(Boxes[i].CarSprite, Boxes[i].Number, Global.enumCarType.BOX));
        }
        for(int i=0;i<Flats.Count;i++)
        {
            AllCars.Add(new strucAvailableCars(Flats[i].CarSprite, Flats[i].Number, Global.enumCarType.FLAT));
        }
        for(int i=0;i<Stocks.Count;i++)
        {
            AllCars.Add(new strucAvailableCars(Stocks[i].CarSprite, Stocks[i].Number, Global.enumCarType.STOCK));
        }
        for(int i=0;i<Gondolas.Count;i++)
        {
            AllCars.Add(new strucAvailableCars(Gondolas[i].CarSprite, Gondolas[i].Number, Global.enumCarType.GONDOLA));
        }
    }
    //-----------------------------------------------------------
    //sets up the cars used in the order section of the
    //gameplay. Picks a car from the list of cars then
    //puts it into the correct list of locations for its type
    //------------------------------------------------------
    private void DoOrderCars()
    {
        //set the number of cars needed for the mission
        if (Global.Difficulty == Global.enumDifficulty.EASY)
            Global.nOrderCars = EASY_ORDER_CARS;
        else
            Global.nOrderCars = HARD_ORDER_CARS;

        //create the list of cars
        Global.Cars = new List<Global.classCars>();

        int num;
        GameObject obj = null;

        //create the order cars
        for (int i = 0; i < Global.nOrderCars; i++)
        {
            // Random.Range with ints excludes the max, so num is a valid index. AllCars must still
            // hold a car here, which needs at least nOrderCars + nStaticCars cars in total.
            num = Random.Range(0, AllCars.Count);
            //depending on car type, find 2 different positions
            //for that car and create the car with its location,
            //rotation and model (sprite)
            //dont forget to delete the locations taken
            if (AllCars[num].Type == Global.enumCarType.BOX)
            {
                GetOrderLocations(BoxLocations);
                obj = Instantiate(CarPrefab, BoxLocations[k].Location, Quaternion.Euler(0, 0, BoxLocations[k].Zangle));

                Global.Cars.Add(new Global.classCars(obj,
                    Global.enumCarType.BOX,
                    AllCars[num].Number ,
                    BoxLocations[k].Station ,
                    BoxLocations[k2].Station ,
                    BoxLocations[k2].Location
                    ));
                // Both the start and the destination slot are removed, so no later order car or
                // static car can be put on them.
                RemoveOrderLocations(BoxLocations);
            }else if(AllCars[num].Type == Global.enumCarType.FLAT)
            {
                GetOrderLocations(FlatLocations);
                obj = Instantiate(CarPrefab, FlatLocations[k].Location, Quaternion.Euler(0, 0, FlatLocations[k].Zangle));

                Global.Cars.Add(new Global.classCars(obj,
                    Global.enumCarType.FLAT,
                    AllCars[num].Number ,
                    FlatLocations[k].Station ,
                    FlatLocations[k2].Station ,
                    FlatLocations[k2].Location
                    ));
                RemoveOrderLocations(FlatLocations);
            }else if(AllCars[num].Type == Global.enumCarType.STOCK)
            {
                GetOrderLocations(StockLocations);
                obj = Instantiate(CarPrefab, StockLocations[k].Location, Quaternion.Euler(0, 0, StockLocations[k].Zangle));

                Global.Cars.Add(new Global.classCars(obj,
                    Global.enumCarType.STOCK,
                    AllCars[num].Number,
                    StockLocations[k].Station,
                    StockLocations[k2].Station,
                    StockLocations[k2].Location
                    ));
                RemoveOrderLocations(StockLocations);
            }else if(AllCars[num].Type == Global.enumCarType.GONDOLA)
            {
                GetOrderLocations(GondolaLocations);
                obj = Instantiate(CarPrefab, GondolaLocations[k].Location, Quaternion.Euler(0, 0, GondolaLocations[k].Zangle));

                Global.Cars.Add(new Global.classCars(obj,
                    Global.enumCarType.GONDOLA,
                    AllCars[num].Number,
                    GondolaLocations[k].Station,
                    GondolaLocations[k2].Station,
                    GondolaLocations[k2].Location
                    ));
                RemoveOrderLocations(GondolaLocations);
            }

            // AllCars only holds the four handled types, so each pass adds exactly one car and
            // Global.Cars[i] is the car just made.
            Global.Cars[i].GO.GetComponent<SpriteRenderer>().sprite = AllCars[num].CarSprite;
            // Drops the picked car so a car number is never used twice; static cars draw from what
            // is left.
            AllCars.RemoveAt(num);
        }
        // Runs before the order text is built, so a destination changed there shows in the orders.
        DoKeeler();
        //store all orders in a List
        for (int i=0;i<Global.Cars.Count;i++)
        {
            int start = (int)Global.Cars[i].StartStation;
            int end = (int)Global.Cars[i].FinalStation;
            // Example: a car numbered 12 gives "Car 12 " + StationNames[start] + " to " +
            // StationNames[end]. The station enum values are used directly as indices into
            // StationNames.
            Global.Cars[i].Orders = "Car " + Global.Cars[i].Number.ToString() + " " 
                + Global.StationNames[start]
                + " to "
                + Global.StationNames[end];
        }
        OS.SetOrders();
    }

    /// <summary>
    /// Shared between GetOrderLocations, DoOrderCars and RemoveOrderLocations; only valid between
    /// those calls for the same list.
    /// </summary>
    int k;
    int k2;
    //get 2 different locations
    private void GetOrderLocations(List<strucCarLocation> carlocations)
    {
        k = Random.Range(0, carlocations.Count);
        do
        {
            k2 = Random.Range(0, carlocations.Count);
        }
        while (carlocations[k].Station == carlocations[k2].Station);
    }

    private void RemoveOrderLocations(List<strucCarLocation> carlocations)
    {
        // Removes the higher index first so the lower one still points at the same entry. Example:
        // k=5, k2=2 removes 5, then 2.
        if(k > k2)
        {
            carlocations.RemoveAt(k);
            carlocations.RemoveAt(k2);
        } else
        {
            carlocations.RemoveAt(k2);
            carlocations.RemoveAt(k);
        }
    }

    //need to have atleast one order at each station
    private void DoKeeler()
    {
        //check to see if any order car has keeler
        //as destination. If so, then we are done
        for (int i=0;i<Global.Cars.Count;i++)
        {
            if (Global.Cars[i].StartStation == Global.enumStations.KEELER)
                return;
            if (Global.Cars[i].FinalStation == Global.enumStations.KEELER)
                return;
        }

        //pick an order car and a location randomly
        int num = Random.Range(0, Global.Cars.Count);
        // loc is 0 or 1, one of the first two entries still left in the list for this car's type.
        // Only the destination changes; the car stays at its start slot.
        int loc = Random.Range(0, 2);
        Global.Cars[num].FinalStation = Global.enumStations.KEELER;
        if (Global.Cars[num].Type == Global.enumCarType.BOX)
            Global.Cars[num].FinalLocation = BoxLocations[loc].Location;
        else if (Global.Cars[num].Type == Global.enumCarType.FLAT)
            Global.Cars[num].FinalLocation = FlatLocations[loc].Location;
        else if (Global.Cars[num].Type == Global.enumCarType.STOCK)
            Global.Cars[num].FinalLocation = StockLocations[loc].Location;
        else if (Global.Cars[num].Type == Global.enumCarType.GONDOLA)
            Global.Cars[num].FinalLocation = GondolaLocations[loc].Location;
    }

    private void DoStaticCars()
    {
        if (Global.Difficulty == Global.enumDifficulty.EASY)
            Global.nStaticCars = EASY_STATIC_CARS;
        else
            Global.nStaticCars = HARD_STATIC_CARS;

        int num =0;
        //create the static cars
        for (int i = 0; i < Global.nStaticCars; i++)
        {
            num = Random.Range(0, AllCars.Count);
            // Static cars use slots left after the order cars, so they never sit on an order car's
            // start or destination slot.
            if (AllCars[num].Type == Global.enumCarType.BOX)
            {
                AddStaticCar(BoxLocations);
            }
            else if (AllCars[num].Type == Global.enumCarType.FLAT)
            {
                AddStaticCar(FlatLocations);
            }
            else if (AllCars[num].Type == Global.enumCarType.STOCK)
            {
                AddStaticCar(StockLocations);
            }
            else if (AllCars[num].Type == Global.enumCarType.GONDOLA)
            {
                AddStaticCar(GondolaLocations);
            }
            // Order cars take the first nOrderCars slots of Global.Cars and AddStaticCar appends
            // exactly one car per pass, so this index is the static car just added.
            Global.Cars[Global.nOrderCars + i].GO.GetComponent<SpriteRenderer>().sprite = AllCars[num].CarSprite;
            AllCars.RemoveAt(num);
        }
    }

    //-----------------------------------------------
    //this is used when a static car is added to 
    //the Cars array, so we don't have to 
    //create a GameObject outside this function.
    //for order cars, this allows us to use an index into the 
    //GameObject array based on the # of orders and current index,
    //giving us the appropriate reference into the original list.
    private void AddStaticCar(List<strucCarLocation> CarLocations)
    {
        // The slot is removed after use, so two static cars never share a spot.
        int num = Random.Range(0, CarLocations.Count);
        Global.Cars.Add(new Global.classCars(
            Instantiate(CarPrefab, CarLocations[num].Location, Quaternion.Euler(0, 0, CarLocations[num].Zangle))
            ));
        CarLocations.RemoveAt(num);
    } 

    //------------------------------------------------
    //struct for defining the sprite and
    //number of railroad cars
    //------------------------------------------------
    private struct strucAvailableCars
    {
        public Sprite CarSprite;
        public int Number;
        public Global.enumCarType Type;
        public strucAvailableCars(Sprite spr,int n,Global.enumCarType typ)
        {
            CarSprite = spr;
            Number = n;
            Type = typ;
        }
    }

    //-------------------------------------------------
    //when we need to get a location for a car,
    //we use one of these structs and randomly access
    //one of them in the list
    //-------------------------------------------------
    private struct strucCarLocation
    {
        public Global.enumStations Station;
        public Vector3 Location;
        public float Zangle;
        public strucCarLocation(Global.enumStations station,Vector3 loc,float zangle)
        {
            Station = station;
            Location = loc;
            Zangle = zangle;
        }
    }
    public bool CheckDelivered(int index)
    {
        // The enum value of the destination picks the entry in the indices lists, so those lists
        // must stay in the same order as Global.enumStations.
        int s = (int)Global.Cars[index].FinalStation;
        Global.enumCarType type =  Global.Cars[index].Type;
        Vector3 carLoc = Global.Cars[index].GO.transform.position;
        if (type == Global.enumCarType.BOX)
        {
            // iEnd is inclusive, hence +1. Example: BoxIndices entry (3, 5) checks slots 3, 4 and
            // 5. A car counts as delivered when it is within 0.15 units of any slot of its
            // destination station.
            for (int i = BoxIndices[s].iStart;i<BoxIndices[s].iEnd+1;i++)
            {
                if (Vector3.Distance(BoxLoc[i].Location,carLoc) < 0.15f)
                    return true;
            }
        }else if(type == Global.enumCarType.FLAT)
        {
            for (int i = FlatIndices[s].iStart;i<FlatIndices[s].iEnd+1;i++)
            {
                if (Vector3.Distance(FlatLoc[i].Location, carLoc) < 0.15f)
                    return true;
            }
        }else if(type == Global.enumCarType.STOCK)
        {
            for (int i = StockIndices[s].iStart;i<StockIndices[s].iEnd+1;i++)
            {
                if (Vector3.Distance(StockLoc[i].Location, carLoc) < 0.15f)
                    return true;
            }
        }else if(type == Global.enumCarType.GONDOLA)
        {
            for (int i = GondolaIndices[s].iStart;i<GondolaIndices[s].iEnd+1;i++)
            {
                if (Vector3.Distance(GondolaLoc[i].Location, carLoc) < 0.15f)
                    return true;
            }
        }
        return false;
    }
}
