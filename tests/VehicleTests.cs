using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.Interaction;
using UnityEngine;
using Xunit;

/// <summary>
/// The vehicles of the mission level as the player drives them: the add-on's support vehicles
/// (behind its purchase) with their buttons, rough ground, the traffic, the turret on the truck and
/// the look bought in the menu.
/// </summary>
[Collection("engine")]
public class VehicleTests
{
    [Fact]
    public void AddOnIsShutUnpaidAndWhenPaidItsLadderRescuesFromAboveAndItsErrorButtonLowersTheBasketAndItGoesBack()
    {
        string prefs = Rigs.NewPrefsFile();
        try
        {
            StartAtTheMenu(prefs, PlayedTheAddOnsFirstMissions);
            Program.Run("click RightButton");
            Program.Run("wait 1");

            // Unpaid, the add-on's button offers the purchase, which billing refuses.
            Program.Run("click DlcButton");
            Program.Run("click BuyContentButton");
            Assert.True(GameObject.Find("Failed").activeSelf);
            Program.Run("click ResultOkButton");
            Assert.Equal(MenuRotator.GameMode.Vanilla, LevelStartArguments.Instance.GameMode);
            Assert.DoesNotContain(Cards(), c => c.infoBtnMessage.relatedMission == MissionObjective.Missions.Storm_mission5);

            Purchases()[AddOn] = 1;
            PlayAddOnMission(MissionObjective.Missions.Storm_mission5);
            Assert.Equal(IxberioStatics.LevelOffset + 11, Application.loadedLevel);
            Vector3 spawn = GameObject.FindWithTag("SpecialVehicleSpawnPoint").transform.position;
            VictimObject victim = UnityEngine.Object.FindObjectsOfType<VictimObject>().Single(v => v.transform.position.y > 4f);
            // The fire engine parks a few steps from where the basket comes down.
            GameObject engine = GameObject.FindWithTag("FireEngine");
            Program.Run("tap " + Screen(engine.transform.position));
            Program.Run("drag " + Screen(engine.transform.position) + " " + Screen(spawn + new Vector3(0, 0, 20)));
            Program.Run("wait 8");

            // The ladder truck drives up below the balcony and lowers its basket.
            Program.Run("click CallLadder");
            Program.Run("wait 2");
            GameObject ladderTruck = GameObject.FindWithTag("SupportVehicle");
            LadderVehicleController ladder = ladderTruck.GetComponentInChildren<LadderVehicleController>();
            Program.Run("drag " + Screen(spawn) + " " + Screen(spawn + new Vector3(0, 0, 11)));
            Program.Run("wait 8");
            Program.Run("click RescueVictimFromAbove");
            Program.Run("wait 4");
            Assert.Equal(LadderVehicleController.State.WaitForFireman, ladder.CurrentState);
            Assert.True(ladderTruck.GetComponent<RestrictedMovement>().BlockAllMovement);
            Vector3 landing = ladder.basketPickupPoint.position;

            // A fireman holding a hose doesn't board; once he has put it back, the basket still
            // takes an empty-handed one up.
            Program.Run("tap " + Screen(engine.transform.position));
            Program.Run("click Disembark");
            Firefighter[] crew = StaffManager.Instance.allUnits.OfType<Firefighter>().ToArray();
            Vector3 pump = engine.GetComponentInChildren<PumpObject>().transform.position + new Vector3(2, 0, 0);
            Rigs.Order(crew[0], pump, 3f, "TakeHose", 3f);
            Program.Run("drag " + Screen(crew[0].Position) + " " + Screen(landing));
            Program.Run("wait 8");
            Assert.Equal(LadderVehicleController.State.WaitForFireman, ladder.CurrentState);
            Rigs.Order(crew[0], pump, 8f, "RemoveHose", 3f);
            Assert.Null(crew[0].RelatedObject.GetComponent<ObjectCarrier>().CurrentCarried);
            Program.Run("drag " + Screen(crew[0].Position) + " " + Screen(landing));
            Program.Run("wait 8");
            Assert.Equal(LadderVehicleController.State.WaitToPickupVictim, ladder.CurrentState);
            Assert.True(crew[0].Position.y > 2f);

            // Up there he picks the victim up. The other stands on the landing spot: the basket
            // stops above him, with the error on. He climbs into the fire engine, unseen by the
            // basket, which stays up until the ladder truck's error button lowers it.
            Program.Run("click PickUpVictim");
            Program.Run("drag " + Screen(crew[1].Position) + " " + Screen(landing));
            Program.Run("wait 6");
            Assert.Same(victim, crew[0].RelatedObject.GetComponent<ObjectCarrier>().CurrentCarried);
            Assert.Equal(LadderVehicleController.State.LowerBasketToGround, ladder.CurrentState);
            Assert.True(ladder.CheckErrorStatus());
            Program.Run("click EnterVehicle");
            Program.Run("wait 4");
            Assert.True(crew[1].IsInVehicle);
            Assert.True(ladder.CheckErrorStatus());
            Program.Run("tap " + Screen(ladderTruck.transform.position));
            Program.Run("click LadderErrorButton");
            Program.Run("wait 4");
            Assert.Equal(LadderVehicleController.State.WaitForFiremanExit, ladder.CurrentState);

            // He carries the victim off the basket; the ladder packs up and the truck is sent back.
            Program.Run("drag " + Screen(crew[0].Position) + " " + Screen(crew[0].Position + new Vector3(2, 0, -2)));
            Program.Run("wait 4");
            Assert.Equal(LadderVehicleController.State.Idle, ladder.CurrentState);
            Assert.Same(victim, crew[0].RelatedObject.GetComponent<ObjectCarrier>().CurrentCarried);
            Program.Run("tap " + Screen(ladderTruck.transform.position));
            Program.Run("drag " + Screen(ladderTruck.transform.position) + " " + Screen(spawn));
            Program.Run("wait 6");
            Assert.True(ladderTruck == null);
        }
        finally
        {
            Purchases().Remove(AddOn);
            Close(prefs);
        }
    }

    /// <summary>
    /// The add-on's crane drives up beside the fallen load but won't lift it while it burns; once a
    /// fireman has put the fire out, it lifts the load and sets it down away from where it lay.
    /// </summary>
    [Fact]
    public void PaidAddOnsCraneLiftsTheFallenLoadOnlyOnceItsFireIsOut()
    {
        PlayPaidAddOnMission(() =>
        {
            Vector3 spawn = GameObject.FindWithTag("SpecialVehicleSpawnPoint").transform.position;
            GameObject load = GameObject.FindWithTag("LiftableObject");
            Vector3 blocking = load.transform.position;
            Fire fire = load.GetComponent<RemovebleObstacleFireDependency>().relatedFires[0];
            Program.Run("click CallCrane");
            Program.Run("wait 2");
            GameObject craneTruck = GameObject.FindWithTag("SupportVehicle");
            Program.Run("drag " + Screen(spawn) + " " + Screen(spawn + new Vector3(0, 0, 8)));
            Program.Run("wait 6");
            Assert.Null(GameObject.Find("MoveObstacle"));

            // A fireman of the fire engine puts the fire out.
            Program.Run("tap " + Screen(GameObject.FindWithTag("FireEngine").transform.position));
            Firefighter[] crew = Rigs.Disembark();
            Rigs.Order(crew[0], fire.transform.position + new Vector3(0, 0, -2.5f), 4f, "Extinguish", 5f);
            Assert.False(fire.IsBurning);
            // The crane, chosen again by a short drag, now lifts the load.
            Program.Run("drag " + Screen(craneTruck.transform.position) + " " + Screen(spawn + new Vector3(0, 0, 8.5f)));
            Program.Run("wait 2");
            Program.Run("click MoveObstacle");
            Program.Run("wait 1");
            Assert.True(craneTruck.GetComponent<RestrictedMovement>().BlockAllMovement);
            Program.Run("wait 25");

            Assert.Equal("Untagged", load.tag);
            Assert.True(Vector3.Distance(load.transform.position, blocking) > 4f);
            Assert.Equal(0.5f, load.transform.position.y, 1);
            Assert.False(craneTruck.GetComponent<RestrictedMovement>().BlockAllMovement);
        });
    }

    /// <summary>
    /// The add-on's water: no hose is taken straight from the floating pump or the hydrant kept for
    /// the water carrier, but a supply hose from the floating pump reaches the truck; the water
    /// carrier's own pump gives hoses.
    /// </summary>
    [Fact]
    public void PaidAddOnsFloatingPumpAndTankerHydrantGiveOnlySupplyHosesAndTheWaterCarrierGivesHoses()
    {
        PlayPaidAddOnMission(() =>
        {
            PumpObject pump = GameObject.FindWithTag("FireEngine").GetComponentInChildren<PumpObject>();
            Firefighter[] crew = Rigs.Disembark();

            Rigs.DragOver(crew[1].Position, GameObject.Find("FloatingPump").transform.position + new Vector3(0, 0, 1.5f));
            UnityHost.Run(8f);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ActionButton>(), b => b.name == "TakeHose");
            Program.Run("click ConnectRefillHoseToHydrant");
            UnityHost.Run(4f);
            Rigs.Order(crew[1], pump.transform.position + new Vector3(2, 0, 1), 6f, "ConnectRefillHoseToFiretruck", 4f);
            Assert.True(pump.Pump.InputConnected);

            Rigs.DragOver(crew[0].Position, GameObject.Find("TankerHydrant").transform.position + new Vector3(0, 0, 1.5f));
            UnityHost.Run(8f);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ActionButton>(), b => b.name == "TakeHose");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ActionButton>(), b => b.name == "ConnectRefillHoseToHydrant");

            // The water carrier's own pump gives hoses.
            Program.Run("click CallWaterCarrier");
            Program.Run("wait 2");
            PumpObjectSupportVehicle carrierPump = GameObject.FindWithTag("SupportVehicle").GetComponentInChildren<PumpObjectSupportVehicle>();
            Rigs.Order(crew[0], carrierPump.transform.position + new Vector3(-2, 0, 0), 8f, "TakeHose", 3f);
            Assert.True(carrierPump.IsConnected());
        });
    }

    [Fact]
    public void PaidAddOnsAmbulanceAndWaterCarrierDeployAndUndeployFromTheirButtons()
    {
        PlayPaidAddOnMission(() =>
        {
            Vector3 spawn = GameObject.FindWithTag("SpecialVehicleSpawnPoint").transform.position;
            foreach (string type in new[] { "Ambulance", "WaterCarrier" })
            {
                // The called vehicle comes in selected, with its deploy button.
                Program.Run("click Call" + type);
                Program.Run("wait 2");
                GameObject vehicle = GameObject.FindWithTag("SupportVehicle");
                RestrictedMovement mover = vehicle.GetComponent<RestrictedMovement>();
                Assert.DoesNotContain("sprite Undeploy" + type + "Button", Program.Screen());
                Program.Run("click Deploy" + type + "Button");
                Program.Run("wait 2");
                Assert.True(mover.BlockAllMovement);
                Assert.DoesNotContain("sprite Deploy" + type + "Button", Program.Screen());
                Program.Run("click Undeploy" + type + "Button");
                Assert.False(mover.BlockAllMovement);
                Assert.Contains("sprite Deploy" + type + "Button", Program.Screen());

                // It drives off and back to the spawn point, where it leaves.
                Program.Run("drag " + Screen(spawn) + " " + Screen(spawn + new Vector3(-4, 0, 6)));
                Program.Run("wait 5");
                Program.Run("drag " + Screen(vehicle.transform.position) + " " + Screen(spawn));
                Program.Run("wait 6");
                Assert.True(vehicle == null);
            }
        });
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RoughGroundSlowsTheTruckButNotTheAddOnsOffRoadTruckAndItsTyresThrowMud(bool offRoadTruck)
    {
        string prefs = Rigs.NewPrefsFile();
        try
        {
            if (offRoadTruck)
            {
                // A player who has bought the add-on and chosen its truck.
                Purchases()[AddOn] = 1;
                StartAtTheMenu(prefs, () =>
                {
                    PlayerPrefs.SetInt("SelectedGameMode", (int)MenuRotator.GameMode.Stormfront);
                    PlayerPrefs.SetInt("currentFireEngine", 3);
                });
                Program.Run("click RightButton");
                PlayAddOnMission(MissionObjective.Missions.Storm_mission1);
            }
            else
            {
                StartMission(prefs);
            }
            GameObject engine = GameObject.FindWithTag("FireEngine");
            FollowMovementTarget mover = engine.GetComponent<FollowMovementTarget>();
            Transform wheel = engine.GetComponentsInChildren<Transform>().First(t => t.name.StartsWith("Wheel"));
            Quaternion wheelAtRest = wheel.localRotation;
            GameObject mud = engine.GetComponentInChildren<MovementTargetReference>().roughEffectParent;
            Vector3 rough = GameObject.Find("RoughGround").transform.position;
            // The add-on's truck comes with its turret mounted.
            Assert.Equal(offRoadTruck, engine.GetComponent<FireEngineObject>().TurretActive);

            Program.Run("tap " + Screen(engine.transform.position));
            Program.Run("drag " + Screen(engine.transform.position) + " " + Screen(rough + new Vector3(0, 0, -8)));
            while (engine.transform.position.z > rough.z + 1f)
            {
                UnityHost.Step();
            }
            Vector3 from = engine.transform.position;
            UnityHost.Run(0.5f);
            float driven = Vector3.Distance(from, engine.transform.position);

            Assert.Equal(offRoadTruck ? 1f : 0.25f, driven / (mover.CurrentSpeed * 0.5f), 2);
            Assert.True(mud.activeSelf && mud.transform.GetChild(0).gameObject.activeSelf);
            Assert.NotEqual(wheelAtRest, wheel.localRotation);
            Program.Run("wait 6");
            Assert.False(mud.activeSelf);
        }
        finally
        {
            Purchases().Remove(AddOn);
            Close(prefs);
        }
    }

    [Fact]
    public void TrafficDrivesAlongTheRoadWithItsWheelsTurningAndLeavesAtItsEnd()
    {
        string prefs = Rigs.NewPrefsFile();
        StartMission(prefs);
        Transform car = GameObject.Find("Traffic").transform.GetChild(1);
        Transform wheel = car.GetChild(0).Find("WheelFront");
        Vector3 start = car.position;
        Quaternion wheelAtStart = wheel.localRotation;

        Program.Run("wait 1");
        Assert.True(Vector3.Distance(car.position, start) > 5f);
        Assert.NotEqual(wheelAtStart, wheel.localRotation);
        Program.Run("wait 12");
        Assert.True(car == null);
        Close(prefs);
    }

    [Fact]
    public void LookBoughtInTheMenuShowsOnTheTruckAndTheCrewInTheMission()
    {
        string prefs = Rigs.NewPrefsFile();
        StartAtTheMenu(prefs, () =>
        {
            PlayerPrefs.SetInt("vehicle_Body_Cl", (int)CustomizingMenu.UsableColors.Blue);
            PlayerPrefs.SetInt("selected_decal", 2);
            PlayerPrefs.SetInt("French_purhased", 1);
            PlayerPrefs.SetInt("selectedUnitCustomization", (int)CustomizingMenu.UnitCustomizations.French);
            CurrencyUtility.StoreVehicleUpgradeData(0, new IxberioStatics.FireTruckUpgradeData { tankCapacityIncrease = 2 * IxberioStatics.increasePrecentage });
        });
        foreach (string button in new[] { "RightButton", "RightButton", "CustomizeButton", "FirefighterTabButton" })
        {
            Program.Run("click " + button);
            Program.Run("wait 1");
        }
        Assert.Equal("French", UnityEngine.Object.FindObjectOfType<FiremanMaterialChanger>().meshRenderer.sharedMaterial.name);

        LevelStartArguments.Instance.startMission = MissionObjective.Missions.HouseAndVictim_1;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        Program.Run("click StartMission");
        Program.Run("wait 2");
        FireEngineInfo truck = GameObject.FindWithTag("FireEngine").GetComponentInChildren<FireEngineInfo>();
        Assert.Equal(CustomizingMenu.colorMap[(int)CustomizingMenu.UsableColors.Blue].customColor, truck.baseRenderers[0].material.color);
        Assert.Equal(new[] { "Decal3" }, truck.stripesParent.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(new[] { false, true, false, false, false }, truck.waterCapacityVisualUpgrades.Select(m => m.activeSelf));
        Assert.All(truck.enginePowerVisualUpgrades, m => Assert.False(m.activeSelf));

        Program.Run("tap " + Screen(truck.transform.position));
        Program.Run("click Disembark");
        GameObject fireman = StaffManager.Instance.allUnits.OfType<Firefighter>().First().RelatedObject.gameObject;
        Assert.Equal("French", fireman.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name);
        // His extinguisher's reach is drawn around him.
        ActionSelector selector = fireman.GetComponent<ActionPerformer>().ActionSelector;
        VectrosityRangeIndicator range = selector.GetComponent<VectrosityRangeIndicator>();
        Assert.True(range.enabled);
        Assert.Equal(selector.AllActions.OfType<Extinguish>().Single().PerformRadius, range.Range);
        Close(prefs);
    }

    // ---- The player's start, the add-on's purchase and where things are on the screen ----

    const string AddOn = "com.cyderix.upg1";

    /// <summary>
    /// The billing stand-in's record of what was bought: test code alone marks the add-on paid.
    /// </summary>
    static Dictionary<string, int> Purchases()
    {
        return (Dictionary<string, int>)typeof(Unibiller).GetField("purchaseCounts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    /// <summary>
    /// The saved game of a player who has played the add-on's first four missions.
    /// </summary>
    static void PlayedTheAddOnsFirstMissions()
    {
        foreach (string mission in new[] { "Tutorial1", "Tutorial2", "Storm_mission1", "Storm_mission2", "Storm_mission3", "Storm_mission4" })
        {
            PlayerPrefs.SetInt("Level_" + mission + "_passed", 1);
        }
        PlayerPrefs.SetInt("lastPassedLevel", (int)MissionObjective.Missions.Tutorial2);
    }

    /// <summary>
    /// A start of the program on the given saved game, through the splash up to the main menu.
    /// </summary>
    static void StartAtTheMenu(string prefs, Action savedGame)
    {
        Rigs.StartProcess(prefs);
        savedGame();
        Scenes.Register();
        Application.LoadLevel(0);
        Program.Run("wait 10");
    }

    /// <summary>
    /// A start with the add-on paid (by test code alone), its fifth mission played from the map and
    /// the given play in it; then the purchase and the run's saved game go.
    /// </summary>
    static void PlayPaidAddOnMission(Action play)
    {
        string prefs = Rigs.NewPrefsFile();
        try
        {
            Purchases()[AddOn] = 1;
            StartAtTheMenu(prefs, PlayedTheAddOnsFirstMissions);
            Program.Run("click RightButton");
            PlayAddOnMission(MissionObjective.Missions.Storm_mission5);
            play();
        }
        finally
        {
            Purchases().Remove(AddOn);
            Close(prefs);
        }
    }

    /// <summary>
    /// From the mission map, paid: the add-on's button turns the menu to its missions, and the given
    /// one is played and started.
    /// </summary>
    static void PlayAddOnMission(MissionObjective.Missions mission)
    {
        Program.Run("click DlcButton");
        Program.Run("wait 2");
        Assert.Equal(MenuRotator.GameMode.Stormfront, LevelStartArguments.Instance.GameMode);
        Cards().First(c => c.infoBtnMessage.relatedMission == mission).infoBtnMessage.SendMessage("OnClick");
        Program.Run("click PlayMissionButton");
        Program.Run("wait 2");
        Program.Run("click StartMission");
        Program.Run("wait 2");
    }

    /// <summary>
    /// The first mission's level loaded as the menu loads it, on a new saved game, and started.
    /// </summary>
    static void StartMission(string prefs)
    {
        Rigs.StartProcess(prefs);
        Scenes.Register();
        LevelStartArguments.Instance.startMission = MissionObjective.Missions.HouseAndVictim_1;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        UnityHost.Step();
        Program.Run("click StartMission");
        Program.Run("wait 2");
    }

    /// <summary>
    /// The run's saved game closes with its scenes and goes.
    /// </summary>
    static void Close(string prefs)
    {
        UnityHost.Reset();
        File.Delete(prefs);
    }

    static MissionInfo[] Cards()
    {
        return UnityEngine.Object.FindObjectsOfType<MissionInfo>().Where(c => c.name == "MissionButton").ToArray();
    }

    /// <summary>
    /// Where a point of the level is on the screen, as the command's "x y".
    /// </summary>
    static string Screen(Vector3 world)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        return point.x.ToString(CultureInfo.InvariantCulture) + " " + point.y.ToString(CultureInfo.InvariantCulture);
    }
}
