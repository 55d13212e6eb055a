/*
 * The scene object of an extinguishing tool (pump, hydrant, hand extinguisher): a back-link from
 * the object to its tool. It is not carried; the carried wrapper is Fragment.ExtinguisherObject.
 */
using UnityEngine;

public class ExtinguisherObject : MonoBehaviour
{
    public BaseTool RelatedTool { get; set; }
}
