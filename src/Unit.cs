/*
 * Serves as the base for all units. It keeps a static registry of units and a single static
 * selection. Changing the selection deselects the old unit, selects the new one and raises
 * SelectionChanged. Each unit adds itself to the registry when built, and the finalizer removes
 * it. Health raises HealthChanged only when the value differs. Position and RelatedObject read
 * through the unit's UnitObject view component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class Unit : HasGameObject {

    public enum Type
    {
        FireEngine,
        LadderVehicle,
        Firefighter,
        Paramedic,
        Engineer
    }
    
    public bool isVictim;
    
    private static Unit _selectedUnit;

    private static List<Unit> _allUnits = new List<Unit>();

    public static event Action SelectionChanged;
    public static event Action SelectionChangedFromTroopCard;
            
    /// <summary>
    /// This is the view component, which is null until a subclass's InitUnitObject sets it.
    /// </summary>
    protected UnitObject _unitGameObjectScript;
    
    protected float _speed;
    
    protected float _health;
    public event Action<float> HealthChanged;

    public static Unit SelectedUnit
    {
        get
        {
            return _selectedUnit;
        }
        // Assigning the unit that is already selected still calls DeselectUnit and then SelectUnit
        // on it, and raises SelectionChanged.
        set
        {
            if(SelectedUnit != null) 
            {
                SelectedUnit.DeselectUnit();
            }
            _selectedUnit = value;
            if(_selectedUnit != null)
            {
                _selectedUnit.SelectUnit();
            }
            if(SelectionChanged != null)
            {
                SelectionChanged();
            }
        }
    }

    public static void ZoomToCurrentlySelected() {
        if(SelectionChangedFromTroopCard != null) {
            SelectionChangedFromTroopCard();
        }
    }

    public void SetUnitSelectedTroopCard() {
        // SelectionChanged fires first, then the troop card event.
        SelectedUnit = this;
        if(SelectionChangedFromTroopCard != null) {
            SelectionChangedFromTroopCard();
        }
    }

    protected Unit()
    {
        AddUnit(this);
    }

    public static void AddUnit(Unit unit)
    {
        // Duplicates are ignored, so adding the same unit twice leaves one entry.
        if(!_allUnits.Contains(unit))
        {
            _allUnits.Add(unit);
        }
    }

    public static bool RemoveUnit(Unit unit)
    {
        return _allUnits.Remove(unit);
    }

    public static Unit[] GetAllUnits()
    {
        return _allUnits.ToArray();
    }
    
    public static T[] GetAllUnits<T>() where T: Unit
    {
        return null;
    }

    public Unit.Type UnitType { get; protected set; }
    public virtual Vector3 Position {
        get
        {
            return _unitGameObjectScript.Position;
        }
        // The base setter ignores the value; subclasses such as Firefighter override it to move
        // the view.
        set {}
    }

    public float Speed
    {
        get 
        {
            return _speed;
        }
        protected set 
        {
            _speed = value;
        }
    }
    
    public float Health
    {
        get
        {
            return _health;
        }
        
        // Handlers run before the field is updated. When going from 100 to 80, they receive 80
        // while Health still reads 100.
        set
        {
            if(_health != value)
            {
                if(HealthChanged != null)
                {
                    HealthChanged(value);
                }
            }
            _health = value;
        }
    }

    public UnitObject RelatedObject
    {
        get
        {
            return _unitGameObjectScript;
        }
    }

    public abstract ToolType[] UsableToolTypes
    {
        get;
    }

    ~Unit()
    {
        RemoveUnit(this);
    }
       
    protected abstract void InitUnitObject(string pathToPrefab);

    public abstract void InitViews();

    public delegate void MovementTargetReached();

    protected virtual void InitUnitObject(GameObject viewObject)
    {
    }

    /// <summary>
    /// The default ignores viewObject and builds a new view instead.
    /// </summary>
    public virtual void InitView(GameObject viewObject)
    {
        InitViews();
    }
    protected virtual void TargetReached()
    {
    }

    public virtual void PathCompleted(Vector3[] path)
    {
    }
    
    public virtual void MoveUnitToTarget(Vector3 target)
    {
    }

    public virtual void MoveDistance(Vector3 targetPosition, float distance)
    {
    }

    public abstract void SelectUnit();
    public abstract void DeselectUnit();
}
