/*
 * Builds whole game scenes and drives them through text commands, then checks what the player
 * would see: cars and orders after setup, driving, turnouts, the turntable, couplers, delivery and
 * the end of the game, the Montgomery limit, the clock, map and pause, the train test, delivery
 * spots and the FIFO mean. Each test starts from Scene.Build and acts only through Do, Click and
 * Move, or by setting fields directly and reading them back, some through reflection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// one class: the game's state is static, so the tests run one at a time
public class GameTests
{
    /// <summary>
    /// each command must come back null, so a failing command stops the test there instead of
    /// letting later commands run on a scene it left half done.
    /// </summary>
    static void Do(Scene scene, params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Null(scene.Command(command));
        }
    }

    /// <summary>
    /// invariant formatting keeps the decimal point a dot on any machine's culture, giving commands
    /// such as "click 100.3 0".
    /// </summary>
    static void Click(Scene scene, float x, float y) => Do(scene, FormattableString.Invariant($"click {x} {y}"));

    /// <summary>
    /// the command names the car by its Number, not by its index in Global.Cars, and drops z.
    /// </summary>
    static void Move(Scene scene, Global.classCars car, Vector3 at) =>
        Do(scene, FormattableString.Invariant($"move car {car.Number} {at.x} {at.y}"));

    static Vector3 LocoAt(Scene scene) => scene.Loco.transform.position;

    [Fact]
    public void StartPlacesCarsAndShowsOrders()
    {
        // a few games each, since the setup is random
        for (int game = 0; game < 10; game++)
        {
            // easy games have 3 order cars among 7 cars, hard games 6 among 13.
            foreach (var (difficulty, orders, cars) in new[] { ("easy", 3, 7), ("hard", 6, 13) })
            {
                Scene scene = Scene.Build(difficulty);
                Assert.Equal(cars, Global.Cars.Count);
                // counting distinct positions proves no two cars were placed on one spot.
                Assert.Equal(cars, Global.Cars.Select(c => c.GO.transform.position).Distinct().Count());
                for (int i = 0; i < 6; i++)
                {
                    // the backreference in the negative lookahead rejects an order whose
                    // destination repeats its start, such as "Car 4 Mina to Mina"; order lines
                    // past the count must be empty.
                    Assert.Matches(i < orders ? @"^Car \d+ (.+) to (?!\1$).+$" : "^$", scene.Orders.Orders[i].text);
                }
                Assert.Equal(orders == 6, scene.Orders.OrderHardPanel.activeSelf);
                Assert.Contains(Global.Cars.Take(orders), c => c.Orders.Contains("Keeler"));
            }
        }
    }

    [Fact]
    public void ThrottleReverseAndBrakeDriveTheLoco()
    {
        Scene scene = Scene.Build();
        Vector3 start = LocoAt(scene);
        Do(scene, "throttle 1", "run 3");
        // the dot product with transform.right measures travel along the way the loco faces,
        // whichever way it stands.
        Assert.True(Vector3.Dot(LocoAt(scene) - start, scene.Loco.transform.right) > 0.2f);
        Assert.True(int.Parse(scene.Loco.speedText.text) > 0);

        Do(scene, "move loco 100 0 0", "reverse", "run 3");
        Assert.True(LocoAt(scene).x < 99.8f);

        // held by the brake for 5 s, the brake button turns red, the throttle is zeroed and one
        // more second moves the loco less than 0.001.
        Do(scene, "brake 1", "run 5");
        Assert.Equal(Color.red, scene.Loco.brakeImage.color);
        Assert.Equal(0.0f, scene.Loco.throttleSlider.value);
        float x = LocoAt(scene).x;
        Do(scene, "run 1");
        Assert.Equal(x, LocoAt(scene).x, 3);
    }

    [Fact]
    public void ClickingATurnoutControlSwitchesIt()
    {
        Scene scene = Scene.Build();
        TurnoutScript turnout = scene.Turnouts["Mina_StationNorth"];
        Vector3 control = turnout.turnoutControl.transform.position;
        // a click 0.3 above the control misses it, so the main line stays set.
        Click(scene, control.x, control.y + 0.3f);
        Assert.True(turnout.mainEdgeCollider.enabled);

        // the first click switches to the branch: red control, branch and main-block colliders on,
        // main and branch-block off; the second click switches back to green.
        Click(scene, control.x, control.y);
        Assert.Equal(Color.red, turnout.turnoutControl.GetComponent<SpriteRenderer>().color);
        Assert.True(turnout.branchEdgeCollider.enabled && turnout.mainBlockEdgeCollider.enabled);
        Assert.False(turnout.mainEdgeCollider.enabled || turnout.branchBlockEdgeCollider.enabled);

        Click(scene, control.x, control.y);
        Assert.Equal(Color.green, turnout.turnoutControl.GetComponent<SpriteRenderer>().color);
        Assert.True(turnout.mainEdgeCollider.enabled && !turnout.branchEdgeCollider.enabled);
    }

    [Fact]
    public void TurntableTurnsOnlyAFreeLocoStandingOnIt()
    {
        Scene scene = Scene.Build();
        TurntableScript turntable = scene.Turntables["Laws_Turntable"];
        Vector3 table = turntable.turntable.transform.position;
        Vector3 control = turntable.transform.position;
        Global.classCars car = Global.Cars[0];
        // the control's red colour stands for a turn in progress.
        bool Turning() => turntable.GetComponent<SpriteRenderer>().color.Equals(Color.red);

        // a loco 0.5 from the table's centre is not standing on it, so the click is refused.
        Do(scene, FormattableString.Invariant($"move loco {table.x + 0.5f} {table.y} 0"));
        Click(scene, control.x, control.y);
        Assert.False(Turning());

        Do(scene, FormattableString.Invariant($"move loco {table.x + 0.3f} {table.y} 0"));
        // with the loco 0.3 from the centre but a car 1.0 along the table, the turn is still
        // refused.
        Move(scene, car, table + new Vector3(1.0f, 0.0f, 0.0f));
        Click(scene, control.x, control.y);
        Assert.False(Turning());

        // beside the table, coupled at the front
        Move(scene, car, table + new Vector3(1.0f, 0.2f, 0.0f));
        // this click lands on the loco's front coupler and couples the car beside the table; a
        // coupled loco can't turn.
        Click(scene, table.x + 0.6f, table.y + 0.1f);
        Assert.True(scene.Loco.frontCoupled);
        Click(scene, control.x, control.y);
        Assert.False(Turning());

        // a second click on the coupler frees the loco, and only then does the table turn,
        // stopping within 7.3 s with the loco at 180 degrees and facing negative x.
        Click(scene, table.x + 0.6f, table.y + 0.1f);
        Click(scene, control.x, control.y);
        Assert.True(Turning());
        Do(scene, "run 7.3");
        Assert.False(Turning());
        Assert.Equal(180.0f, scene.Loco.transform.eulerAngles.z, 2);
        Assert.Equal(-1.0f, Global.LocoLocation.direction.x);
    }

    [Fact]
    public void CouplersCoupleAndUncouple()
    {
        Scene scene = Scene.Build();
        Global.classCars a = Global.Cars[0], b = Global.Cars[1];
        Do(scene, "move loco 100 0 0");
        Move(scene, a, new Vector3(100.7f, 0.0f, 0.0f));
        // the point 100.3 lies between the loco at 100 and car a at 100.7, so it hits the loco's
        // front coupler; a second click there uncouples and disables the hinge.
        Click(scene, 100.3f, 0.0f);
        Assert.Same(a.RB2, scene.Loco.frontHinge.connectedBody);
        Click(scene, 100.3f, 0.0f);
        Assert.False(scene.Loco.frontCoupled || scene.Loco.frontHinge.enabled);

        // a's north coupler to b's south: then b pulled away takes a along
        Move(scene, a, new Vector3(110.0f, 0.0f, 0.0f));
        Move(scene, b, new Vector3(110.8f, 0.0f, 0.0f));
        // the joint keeps the distance the two cars had when joined, 110.8 - 110 = 0.8, so moving
        // b 1.2 further drags a past 110.5 within one 0.02 s step.
        Click(scene, 110.4f, 0.0f);
        Assert.Same(b.RB2, a.CS.hinge.connectedBody);
        Move(scene, b, new Vector3(112.0f, 0.0f, 0.0f));
        Do(scene, "run 0.02");
        Assert.True(a.GO.transform.position.x > 110.5f);
        // clicking midway between the cars hits the coupler again and lets go.
        Click(scene, (a.GO.transform.position.x + b.GO.transform.position.x) / 2.0f, 0.0f);
        Assert.False(a.CS.hinge.enabled);
    }

    [Fact]
    public void OrderCarsOnTheirDestinationAreDeliveredAndEndTheGame()
    {
        Scene scene = Scene.Build("free");
        // after 1 s on its spot the order is still shown; one more 0.02 s step clears it, so
        // delivery needs a little over a second on the spot.
        Move(scene, Global.Cars[0], Global.Cars[0].FinalLocation);
        Do(scene, "run 1");
        Assert.NotEmpty(scene.Orders.Orders[0].text);
        Do(scene, "run 0.02");
        Assert.Empty(scene.Orders.Orders[0].text);

        // leaving the spot starts the count over
        Global.classCars car = Global.Cars[1];
        // 0.6 s plus 0.6 s would be enough if unbroken, but the 0.02 s off the spot starts the
        // count over.
        Move(scene, car, car.FinalLocation);
        Do(scene, "run 0.6");
        Move(scene, car, car.FinalLocation + new Vector3(1.0f, 0.0f, 0.0f));
        Do(scene, "run 0.02");
        Move(scene, car, car.FinalLocation);
        Do(scene, "run 0.6");
        Assert.False(car.Delivered);

        // car 1 stays on its spot through this run too, so all three order cars end up delivered
        // and the free-roam game ends with play stopped.
        Move(scene, Global.Cars[2], Global.Cars[2].FinalLocation);
        Do(scene, "run 1.1");
        Assert.Equal("All cars delivered!", scene.GameMaster.EndText.text);
        Assert.True(scene.GameMaster.EndPanel.activeSelf && Global.DoNotRun);

        scene = Scene.Build("timed");
        Do(scene, "run 3");
        foreach (Global.classCars order in Global.Cars.Take(3))
        {
            Move(scene, order, order.FinalLocation);
        }
        Do(scene, "run 1.1");
        // about 3 s + 1.1 s of play, truncated by FormatTime to 4 whole seconds.
        Assert.Equal("All cars delivered in 0:04", scene.GameMaster.EndText.text);
    }

    [Fact]
    public void MontgomeryShowsTheLimitAndDerailsAFastLoco()
    {
        Scene scene = Scene.Build();
        // the sign shows only between x 130 and 178, checked just inside and just outside each
        // bound.
        foreach (var (x, shown) in new[] { (129.9f, false), (130.1f, true), (177.9f, true), (178.1f, false) })
        {
            Do(scene, FormattableString.Invariant($"move loco {x} 0 180"), "run 0.02");
            Assert.Equal(shown, scene.Loco.SpeedLimitSign.activeSelf);
        }

        // held on the grade by the brake, slowly over a curve
        Do(scene, "brake 1", "move loco 161.4 0 180", "run 2");
        Assert.False(scene.GameMaster.EndPanel.activeSelf);

        // at full throttle from 175 the loco reaches a curve too fast and derails before leaving
        // the stretch, ending the game.
        Do(scene, "brake 0", "move loco 175 0 180", "throttle 1", "run 20");
        Assert.Equal("Derailed on the Montgomery curves!", scene.GameMaster.EndText.text);
        Assert.True(LocoAt(scene).x > 150.0f);
    }

    [Fact]
    public void ClockShowsMinutesAndSeconds()
    {
        Scene scene = Scene.Build();
        Do(scene, "run 65");
        // 65 s gives 65 / 60 = 1 minute and 65 % 60 = 5 seconds padded to "05".
        Assert.Equal("1:05", scene.RunMaster.GameTimeText.text);
    }

    [Fact]
    public void MapAndPauseButtons()
    {
        Scene scene = Scene.Build();
        Do(scene, "map");
        Assert.True(scene.Orders.Map.activeSelf);
        Do(scene, "map");
        Assert.False(scene.Orders.Map.activeSelf);

        // while paused neither the loco nor Time.time moves; pausing again lets the loco roll on.
        Do(scene, "throttle 1", "run 2", "pause");
        Vector3 at = LocoAt(scene);
        float time = Time.time;
        Do(scene, "run 2");
        Assert.Equal(at, LocoAt(scene));
        Assert.Equal(time, Time.time);

        Do(scene, "pause", "run 1");
        Assert.NotEqual(at, LocoAt(scene));
    }

    [Fact]
    public void TrainTestLinesTheTrainUpThenTheRealGameStarts()
    {
        Scene scene = Scene.Build("test");
        // the test puts the loco at GameMasterScript's TEST_LOCATION and the order cars at 9.4,
        // 8.4, 8.4 - 1 and so on, one unit apart.
        Assert.Equal(new Vector3(12.0f, 0.035f, 0.0f), LocoAt(scene));
        for (int i = 0; i < Global.nOrderCars; i++)
        {
            Assert.Equal(9.4f - i, Global.Cars[i].GO.transform.position.x, 3);
        }
        // moving the loco past the left edge of the screen ends the test: GameMasterScript.Update
        // puts the loco and cars back and restarts the clock, which reads 0:01 after 1.6 s.
        Do(scene, "run 10", "move loco -1 0.035 0", "run 1.6");

        Assert.Equal(381.437f, LocoAt(scene).x, 2);
        Assert.Equal("0:01", scene.RunMaster.GameTimeText.text);
        foreach (Global.classCars car in Global.Cars.Take(Global.nOrderCars))
        {
            // back in its start station
            var station = (GameObject)typeof(RunMasterScript).GetField(Global.StationNames[(int)car.StartStation].Replace(" ", ""))
                .GetValue(scene.RunMaster);
            Assert.InRange(car.GO.transform.position.x, station.transform.position.x, station.transform.position.x + 38.4f);
        }

        // the test doesn't run again
        Do(scene, "move loco -5 0 0", "run 0.1");
        Assert.True(LocoAt(scene).x < 0.0f);
    }

    [Fact]
    public void CheckDeliveredOnlyOnTheSpotsOfTheDestination()
    {
        Scene scene = Scene.Build();
        SetupMasterScript setup = UnityEngine.Object.FindObjectOfType<SetupMasterScript>();
        Global.classCars car = Global.Cars[0];
        // reads public or private instance fields by name through reflection.
        object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        foreach (Global.enumCarType type in Enum.GetValues<Global.enumCarType>())
        {
            // the spot list's name comes from the car type, BOX giving "BoxLoc" and GONDOLA
            // "GondolaLoc"; each spot holds a Station and a Location.
            var spots = ((IEnumerable)Field(setup, type.ToString()[0] + type.ToString().Substring(1).ToLower() + "Loc")).Cast<object>()
                .Select(spot => ((Global.enumStations)Field(spot, "Station"), (Vector3)Field(spot, "Location"))).ToList();
            car.Type = type;
            foreach (var (station, location) in spots)
            {
                // on each spot the car counts as delivered only when that spot's station is its
                // destination, and 0.2 off the spot it never does.
                foreach (Global.enumStations destination in spots.Select(spot => spot.Item1).Distinct())
                {
                    car.FinalStation = destination;
                    car.GO.transform.position = location;
                    Assert.Equal(station == destination, setup.CheckDelivered(0));
                    car.GO.transform.position = location + new Vector3(0.2f, 0.0f, 0.0f);
                    Assert.False(setup.CheckDelivered(0));
                }
            }
        }
    }

    [Fact]
    public void FifoGivesTheMeanOfTheLastValues()
    {
        Global.strucFIFO fifo = new Global.strucFIFO(3);
        fifo.AddItem(2.0f);
        Assert.Equal(2.0f, fifo.Output);
        fifo.AddItem(4.0f);
        fifo.AddItem(6.0f);
        fifo.AddItem(8.0f);
        // with room for three, adding 8 drops the 2, so the mean is (4 + 6 + 8) / 3 = 6.
        Assert.Equal(6.0f, fifo.Output);
    }
}
