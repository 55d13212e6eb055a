/*
 * Models a pump whose tank starts full, drains at ExtinguishingPower per second while consumed and
 * refills with clamping, taking supply hoses in and attack hoses out. Sounds mark the tank running
 * empty and, once per supply hose connection, becoming full.
 */
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

public class Pump : ExtinguishantConnectionPoint
{
    private ToolCategory[] _toolCategories;
    public bool isFromFireEngine;

    public Pump(int inputs, int outputs, float maxPower, float amountOfExtinguishant, bool isFireEngine, bool isFloating, float tPowerIncrease = 1.0f)
        : base(inputs, outputs, maxPower, amountOfExtinguishant, false, true)
    {
        IsFloating = isFloating;
        tankPowerIncrease = tPowerIncrease;
        isFromFireEngine = isFireEngine;
        // Extinguishing power starts at maxPower; InitIsRemovable is a virtual hook run last.
        ExtinguishingPower = maxPower;
        ConnectionType = Hose.ConnectionType.Output;
        InitIsRemovable();
    }

    public bool InputConnected { get { return _supplyHose != null; } }
    public float hoseLenght = 15f, tankPowerIncrease = 1f;
    public bool IsFloating;  

    private SupplyHoseObject _supplyHose;
    public SupplyHoseObject SupplyHose
    {
        get
        {
            return _supplyHose;
        }
        // Assigning any non-null hose, even a second one, runs OnInputConnected and re-arms the
        // tank-full sound; null runs OnInputDisconnected.
        set {
            _supplyHose = value;
            if (_supplyHose != null)
            {
                OnInputConnected();
                _allowPlayTankFullSound = true;
            }
            else
            {
                OnInputDisconnected();
            }
        }
    }

    public override void CreateToolObject(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        ExtinguisherObject obj = CreateGameObject<ExtinguisherObject>();
        ToolObject = obj.gameObject;
        SetTransform(ref position, ref rotation, parent);
        obj.RelatedTool = this;
    }

    protected override void InitExtinguishantAmount()
    {
        ExtinguishantAmount = MaxAmountOfExtinguishant;
    }

    public override bool ConsumeExtinguishant()
    {
        float extinguishantBeforeConsume = ExtinguishantAmount;
       
        DoConsumeExtinguishant();

        // The empty sound plays only on the step that crosses from above zero to zero or below:
        // for example, 2 left at power 10 and 0.3 s gives -1, the sound, and false.
        if (extinguishantBeforeConsume > 0 && ExtinguishantAmount <= 0)
        {
            AudioManager.Instance.PlayGeneralSound(
               GeneralNotificationSound.Command.TankEmpty);
        }

        return ExtinguishantAmount > 0;
    }

    void DoConsumeExtinguishant()
    {
        // Not clamped, so the amount can go below zero.
        extinguishantAmount -= ExtinguishingPower * Time.deltaTime;
    }

    protected virtual void InitIsRemovable()
    {
    }

    protected override void SetupHoseType()
    {
        _inputHoseType = Hose.Type.SupplyHose;
        _outputHoseType = Hose.Type.AttackHose;
    }

    private bool _allowPlayTankFullSound;

    public override float RefillTank(float amount)
    {
        float extinguishantBeforeRefill = ExtinguishantAmount;
        // For example, with a maximum of 100, 95 plus 10 stores 100 and returns 5; the full sound
        // plays only if a hose connection re-armed it since it last played.
        ExtinguishantAmount = Mathf.Clamp(ExtinguishantAmount + amount, 0.0f, MaxAmountOfExtinguishant);


        if (extinguishantBeforeRefill < ExtinguishantAmount)
        {
            if (ExtinguishantAmount == MaxAmountOfExtinguishant)
            {
               if (_allowPlayTankFullSound)
               {
                  AudioManager.Instance.PlayGeneralSound(
                     GeneralNotificationSound.Command.TankFull);
                  _allowPlayTankFullSound = false;
               }
            }
        }

        return ExtinguishantAmount - extinguishantBeforeRefill;
    }

    public bool IsBeingFilled { get; set; }

}
