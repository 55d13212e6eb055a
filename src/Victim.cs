/*
 * Models one victim: health clamped to 0–100, the lowest health reached, and triage and stability
 * flags. Static events announce creation, pickup and rescue. The per-instance StatusChanged event
 * reports health and triage changes.
 */
using System;
using Fragment.RescueMobile;
using UnityEngine;

public class Victim : IObservable<Victim>
{
    public static event Action<Victim> VictimCreated;
	public static event Action<Victim> VictimPickedUp;
	public static event Action<Victim> VictimRescued;

	public const float MaxHealth = 100;
	private const float MinStableHealth = 99.9f;

	public GameObject relatedObject;

	private bool _isTriaged; // not stable yet
	private float _health;
	private bool _isStable = false; // ready to move to hospital

	public event Action<Victim> StatusChanged;

	/// <summary>
	/// Stores the given health as passed, without clamping. It raises VictimCreated before the
	/// caller has had a chance to subscribe to StatusChanged.
	/// </summary>
	public Victim (float health = MaxHealth, bool isTriaged = false)
	{
		_health = health;
        MinReachedHealth = health;

		_isTriaged = isTriaged;

        if (VictimCreated != null)
            VictimCreated(this);
	}

	public static void OnVictimPickedUp(Victim victim)
	{
		if (VictimPickedUp != null)
			VictimPickedUp(victim);
	}

	public bool IsStable
	{
		get { return _isStable; }
		// Raises VictimRescued on every assignment of true, even when the victim is already
		// stable. Assigning false raises nothing.
		set 
		{
			_isStable = value;
            if (_isStable && VictimRescued != null)
                VictimRescued(this);
		}
	}

	public bool IsTriaged
	{
		get { return _isTriaged; }
		// Raises StatusChanged on every assignment, even when the value does not change.
		set 
		{ 
			_isTriaged = value;
            OnStatusChanged();
		}
	}

	public float Health
	{
		get { return _health; }
		// The value is clamped before it is compared. Example: setting 120 while at 100 gives 100,
		// so nothing changes and no event is raised. Setting -5 gives 0, which also updates
		// MinReachedHealth.
		set
		{
			float newValue = ClampHealth(value);
			if (newValue != _health)
			{
				_health = newValue;
				if(newValue < MinReachedHealth)
					MinReachedHealth = newValue;
				OnStatusChanged();
			}
		}
	}

	public float MinReachedHealth { get; private set; }

	protected virtual void OnStatusChanged()
	{
        if (StatusChanged != null)
        {
            StatusChanged(this);
        }
	}

	private static float ClampHealth(float health)
	{
		if (health < 0)
			health = 0;
		else if (health > MaxHealth)
			health = MaxHealth;
		return health;
	}
}
