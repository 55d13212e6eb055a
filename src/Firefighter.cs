/*
 * Builds a firefighter staff unit that spawns the fireman prefab or adopts an existing object, and
 * links it through a StaffObject component. Construction sets speed 5 and subscribes to
 * GameManager.StaffAssociatedWithVehicle. It also gives the firefighter its own extinguisher and
 * axe. Its tool list is filled by InitToolTypes, which the Staff constructor calls before this
 * constructor's body runs. To pick up a tool, the firefighter first sends any held tool object
 * back to its container. Placing a tool drops the current one only when the type matches. The
 * position setter moves the view and its movement target together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;

public class Firefighter : Staff
{
    public enum FirefighterSpecialSkill
    {
        None,
        BreakDoors,
        RoughTerrain,
        OperateLadder,
        TreatVictim
    }
    
    private GameObject _characterGameObject;

    private FirefighterSpecialSkill _specialSkill;

    public event Action<BaseTool> ToolPickedUp;
       
    /// <summary>
    /// By the time this body runs, the Unit and Staff constructors have already registered the unit
    /// and filled _toolTypes.
    /// </summary>
    public Firefighter()
    {
        Speed = 5f;
        UnitType = Unit.Type.Firefighter;

        RegisterEventListeners();
        HandExtinguisher = new PortableExtinguisher();
        Axe = new Axe();
    }

    public PortableExtinguisher HandExtinguisher { get; private set; }
    
    public Axe Axe { get; private set; }

    public FirefighterSpecialSkill SpecialSkill
    {
        get
        {
            return _specialSkill;
        }
        // The skill is copied to the UnitAI only when a view exists; before that, only the field
        // changes.
        set
        {
            _specialSkill = value;
            if(RelatedObject != null) {
                RelatedObject.GetComponent<UnitAI>().UnitSkill = value;
            }
        }
    }

    public const string PathToPicture = "GUI/Temp/Textures/UnitCard";
    private const string PathToFirefighterPrefab = "Prefabs/Characters/fireman";

    public override void InitViews() {
        InitUnitObject(PathToFirefighterPrefab);

        SendViewCreatedEvent();
    }

    public override void InitView(GameObject viewObject) {
        InitUnitObject(viewObject);

        SendViewCreatedEvent();
    }

    private void RegisterEventListeners() {
        GameManager.StaffAssociatedWithVehicle += HandleStaffAssociatedWithVehicle;
    }

    /// <summary>
    /// Reacts only when the association concerns this firefighter's own vehicle, which is looked up
    /// through AppManager.Game.
    /// </summary>
    private void HandleStaffAssociatedWithVehicle(Vehicle obj, Staff staff) {
        if(AssociatedVehicle == obj && RelatedObject != null) {
            RelatedObject.InitAssociatedVehicle();
        }
    }

    protected override void InitToolTypes()
    {
        // Replaces the list created by the Staff field initializer, giving these five tool types.
        _toolTypes = new List<ToolType>();
        _toolTypes.Add(ToolType.MainCoupler);
        _toolTypes.Add(ToolType.WaterPump);
        _toolTypes.Add(ToolType.Axe);
        _toolTypes.Add(ToolType.Nozzle);
        _toolTypes.Add(ToolType.PortableExtinguisher);
    }

    public override Vector3 Position {
        get {
            // Reads from the view, so a view must exist before this is called.
            return _unitGameObjectScript.transform.position;
        }
        // The movement target is moved to the same spot as the unit, so following it doesn't pull
        // the unit back toward the old location.
        set {
            _unitGameObjectScript.Position = value;
            
            var followMovementTarget = _unitGameObjectScript.GetComponent<FollowMovementTarget>();
            MovementTarget target = followMovementTarget != null ? followMovementTarget.Target : null;         
            if(target != null)
            {
                target.transform.position = value;
            }
        }
    }
    
    public StaffObject StaffObjectComponent {
        get {
            return _unitGameObjectScript as StaffObject;
        }
    }
    
    public override ToolType[] UsableToolTypes
    {
        get
        {
            return _toolTypes.ToArray();
        }
    }
    
    protected override void InitUnitObject(string pathToPrefab = "Prefabs/Characters/fireman")
    {
        _characterGameObject = UnityEngine.Object.Instantiate(Resources.Load(pathToPrefab)) as GameObject;
  
        InitUnitObject(_characterGameObject);            
    }

    protected override void InitUnitObject(GameObject viewObject) {
        // Reuses an existing StaffObject or adds one. Unlike the fire engine, it does not draw the
        // object here.
        _unitGameObjectScript = viewObject.GetComponent<StaffObject>();
        if(_unitGameObjectScript == null) {
            _unitGameObjectScript = viewObject.AddComponent<StaffObject>();
        }
        _unitGameObjectScript.CurrentUnit = this;
    }

    public override void SelectUnit()
    {
        // Needs a view; DeselectUnit checks for one, but this method does not.
        RelatedObject.UnitSelected();
    }

    public override void DeselectUnit()
    {
        if(RelatedObject != null)
        {
            RelatedObject.UnitDeselected();
        }
    }

    public override void DrawStaffMember(bool doDraw)
    {
        if(_unitGameObjectScript != null)
        {
            _unitGameObjectScript.DrawObject(doDraw);
        }
    }

    public override bool PickUpTool(BaseTool tool)
    {
        // The held tool is returned only when it has a scene object; a bare Hand is simply
        // replaced.
        if(CurrentTool != null && CurrentTool.ToolObject != null)
        {
            CurrentTool.DeleteToolObject();
            CurrentTool.ReturnToContainer();
        }

        
        // Setting CurrentTool goes through the Staff setter, which raises ToolChanged before
        // PickUp runs.
        CurrentTool = tool;
        CurrentTool.PickUp(this);

        // Picking up a tool always reports success.
        return true;
    }

    public override void PlaceTool(ToolType tool)
    {
        if(CurrentTool != null && CurrentTool.Type == tool)
        {
            CurrentTool.DropTool(this);
            // Clearing the tool makes the Staff setter put a Hand in its place.
            CurrentTool = null;
        }
    }
}
