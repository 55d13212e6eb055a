/*
 * Portable extinguisher whose maximum, starting amount and power all come from Config for its tool
 * type. ConsumeExtinguishant scales its use by Time.deltaTime, so each call spends one frame's
 * worth of agent. Creating its scene object also attaches an ExtinguisherObject whose RelatedTool
 * points back to this tool.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;

public class PortableExtinguisher : Extinguisher
{
    private const string PrefabName = "PortableExtinguisher";

    public PortableExtinguisher() : base(true, Config.GetExtinguishantAmount(ToolType.PortableExtinguisher))
    {

    }

    private ToolCategory[] _toolCategories;

    private ICommandCreator _cmdCreator;


    public override string GetPathToPrefab()
    {
        return System.IO.Path.Combine("Prefabs/Tools/", 
                                      PrefabName);
    }

    public override void CreateToolObject(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        if (AppManager.Game != null)
        {
            ToolObject = AppManager.Game.InstantiatePrefab(GetPathToPrefab(), position, rotation, parent);
        }

        // The added component is linked back to this tool right away through RelatedTool.
        var extinguisherObject = AddMonoBehaviour<ExtinguisherObject>(ToolObject);

        extinguisherObject.RelatedTool = this;
    }

    #region Public methods
	
    /// <summary>
    /// Returns whether any agent remains after this frame's use; it is false once the amount
    /// reaches zero or goes below it.
    /// </summary>
    public override bool ConsumeExtinguishant()
    {
        DoConsumeExtinguishant();

        return extinguishantAmount > 0;
    }

    private void DoConsumeExtinguishant()
    {
        // Power is a rate per second: with power 2 and a 0.02 s frame, one call removes 0.04 and
        // raises StatusChanged.
        ExtinguishantAmount -= _extinguishingPower * Time.deltaTime;
    }

    protected override void InitExtinguishantAmount()
    {
        ExtinguishantAmount = Config.GetExtinguishantAmount(ToolType.PortableExtinguisher);
    }

    protected override void InitExtinguishingPower()
    {
        ExtinguishingPower = Config.GetExtinguishingPower(ToolType.PortableExtinguisher);
    }

    public override bool HasRange
    {
        get { return true; }
    }

    /// <summary>
    /// Sets the maximum to the amount left now, so MaxAmountOfExtinguishant can shrink as well as
    /// grow.
    /// </summary>
    public void AlignMaxAmount()
    {
        _maxAmountOfExtinguishant = ExtinguishantAmount;
	}

    public override float Range
    {
        get
        {
            return 6;
        }
    }

    /// <summary>
    /// Only logs, so dropping never detaches the object or clears the user.
    /// </summary>
    public override void DropTool(Staff user)
    {
        Debug.Log("Let's not drop the portable extinguisher!");
    }

    #endregion
}
