/*
 * Builds a fire engine vehicle whose stats come from two saved records for the truck index stored
 * under "currentFireEngine": the truck's base info and its upgrade data. LoadVehicleData fills
 * both fields, and the constructor, the stat getters and InitStaffSlots call it whenever either
 * field is null. Each stat is a base value scaled by one plus an upgrade fraction. Setting up the
 * view puts a FireEngineObject on a new or existing GameObject, and makes this vehicle the
 * selected unit if nothing is selected. The crew slot count depends on the game mode. The vehicle
 * cannot move while its pump has an input or output connection.
 */
using UnityEngine;
using System;
using Fragment.RescueMobile;
using Fragment.Utility;

public class FireEngine : Vehicle
{
    private const string PathToVehicleGameObject = "Prefabs/Vehicle/FireEngine";
    
    private IxberioStatics.FireTruckUpgradeData upgradeData;
    private FireEngineInfo.InfoWrapper fireEngineInfo;
    
    /// <summary>
    /// Both fields start null here, so the load always runs during construction.
    /// </summary>
    public FireEngine()
    {
        // load data first, no need to do it every time another getter is called.
        if(fireEngineInfo == null || upgradeData == null)
        {
            LoadVehicleData();
        }
        
        // Speed is power divided by 40, scaled by the engine upgrade; for example, power 200 with
        // an increase of 0.25 gives 5 * 1.25 = 6.25.
        Speed = ((fireEngineInfo.power/40f)*(1f+(upgradeData.enginePowerIncrease)));
        
        Price = 100;

        EquipmentSlotAmount = 4;
        
        UnitType = Unit.Type.FireEngine;
    }
    
    public float GetEngineSpeed()
    {
        if(fireEngineInfo == null || upgradeData == null)
        {
            LoadVehicleData();   
        }
        return ((fireEngineInfo.power/40f)*(1f+(upgradeData.enginePowerIncrease)));
    }
    
    public float GetTankSize()
    {
        if(fireEngineInfo == null || upgradeData == null)
        {
            LoadVehicleData();   
        }
        // For example, a tank size of 1000 with a capacity increase of 0.5 gives 1000 * 1.5 =
        // 1500.
        return (fireEngineInfo.tankSize*(1f+(upgradeData.tankCapacityIncrease)));
    }
    
    public float GetTankPower()
    {
        if(fireEngineInfo == null || upgradeData == null)
        {
            LoadVehicleData();   
        }
        return (fireEngineInfo.tankPower*(1f+(upgradeData.tankPowerIncrease)));   
    }
    
    private void LoadVehicleData()
    {
        // Both records use the same saved index; the stats key is ffTruckData with the index
        // appended, so index 2 reads ffTruckData + "2".
        upgradeData = CurrencyUtility.LoadVehicleUpgradeData(PlayerPrefs.GetInt("currentFireEngine", 0)); 
        string fireTruckStats = CurrencyUtility.GetDecryptedStringFromPrefs(IxberioStatics.ffTruckData + PlayerPrefs.GetInt("currentFireEngine", 0));
        // An empty saved string leaves the truck with a freshly constructed InfoWrapper and its
        // default values.
        if(fireTruckStats != string.Empty)
        {
            fireEngineInfo = SerializingMobile.XmlDeserializeFromString<FireEngineInfo.InfoWrapper>(fireTruckStats);
            // A locked truck falls back to truck 0's stats. If truck 0 has no saved string, the
            // locked truck's record is kept. The upgrade data stays that of the selected index
            // either way.
            if(!fireEngineInfo.isUnlocked)
            {
                fireTruckStats = CurrencyUtility.GetDecryptedStringFromPrefs(IxberioStatics.ffTruckData + "0"); //first fire truck is unlocked by default
                if(fireTruckStats != string.Empty)
                {
                    fireEngineInfo = SerializingMobile.XmlDeserializeFromString<FireEngineInfo.InfoWrapper>(fireTruckStats);
                }
            }
        }
        else
        {
            fireEngineInfo = new FireEngineInfo.InfoWrapper();    
        }
    }
    
    /// <summary>
    /// Hides the base property and returns null when the view component is not a FireEngineObject.
    /// </summary>
    public new FireEngineObject RelatedObject
    {
        get
        {
            return base.RelatedObject as FireEngineObject;
        }        
    }

    /// <summary>
    /// Creates the view from the prefab path. The created event is sent last, so listeners see a
    /// finished RelatedObject.
    /// </summary>
    public override void InitViews()
    {
        InitUnitObject(PathToVehicleGameObject);

        InitActionTarget();
        
        SendVehicleViewCreatedEvent();
    }

    /// <summary>
    /// Same sequence as InitViews, but adopts an object that already exists in the scene, such as
    /// the one a PrePlacedVehicle passes in.
    /// </summary>
    public override void InitView(GameObject viewObject)
    {
        InitUnitObject(viewObject);
                 
        InitActionTarget();
        
        SendVehicleViewCreatedEvent();
    }
    
    protected override void InitUnitObject(string pathToPrefab = "Prefabs/UnitObject")
    {
        // The loaded prefab is cloned, and the result is kept in _vehicleGameObject before being
        // wired up by the GameObject overload.
        _vehicleGameObject = UnityEngine.Object.Instantiate(Resources.Load(pathToPrefab)) as GameObject;
        
        InitUnitObject(_vehicleGameObject);
    }

    protected override void InitUnitObject(GameObject viewObject)
    {            
        // A null view skips the component setup, but the selection and base calls still run.
        if(viewObject != null)
        {                
            _unitGameObjectScript = viewObject.GetOrAddComponent<FireEngineObject>();
            _unitGameObjectScript.CurrentUnit = this;
            _unitGameObjectScript.DrawObject(true);
        }
        if(Unit.SelectedUnit == null)
        {
            // Assigning SelectedUnit calls SelectUnit on this vehicle and raises SelectionChanged.
            Unit.SelectedUnit = this;
        }
        
        base.InitUnitObject(viewObject);
    }

    protected override void InitStaffSlots()
    {
        if(fireEngineInfo == null || upgradeData == null)
        {
            LoadVehicleData();
        }
        
        // Vanilla uses the saved truck's crew capacity; Stormfront counts one slot per selected
        // "storm_" entry.
        if(LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Vanilla)
        {
            int teamCapacity = fireEngineInfo.crewCapacity;
            _staffSlots = new StaffSlot[teamCapacity];
            for(int i = 0; i < teamCapacity; i++)
            {
                  _staffSlots[i] = new StaffSlot();
            }
        }
        else
        {
            int crewCapacity = 0;
            // The two loops together check the keys storm_0 to storm_8. Only a stored value of
            // exactly 1 counts, so with storm_1 and storm_5 set to 1 the vehicle gets 2 slots.
            for(int i = 0; i < 4; i++)
            {
                if(PlayerPrefs.GetInt("storm_" + i + "_selected", 0) == 1)
                {
                    crewCapacity++;   
                }
            }
            for(int i = 0; i < 5; i++)
            {
                if(PlayerPrefs.GetInt("storm_" + (i+4) + "_selected", 0) == 1)
                {
                    crewCapacity++;   
                }
            }
            _staffSlots = new StaffSlot[crewCapacity];
            for(int i = 0; i < crewCapacity; i++)
            {
                  _staffSlots[i] = new StaffSlot();
            }
        }
    }

    protected override void InitEquipmentInVehicle()
    {
    }
    
    /// <summary>
    /// A new empty array is returned on each call.
    /// </summary>
    public override ToolType[] UsableToolTypes
    {
        get
        {
            // fire truck doesn't support tools
            return new ToolType[0];
        }
    }

    protected void InitActionTarget()
    {
    }

    public override bool CanMove()
    {
        // Movement needs the base check to pass, a running game, and AssociatedPump to be
        // unconnected on both its input and its output in the extinguishing system.
        return base.CanMove() && AppManager.Game != null 
            && !AppManager.Game.ExtinguishingSystem.IsNodeInputConnected(AssociatedPump)
            && !AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(AssociatedPump);
    }
}
