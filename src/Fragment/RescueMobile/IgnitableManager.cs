/*
 * Keeps a scene-wide list of Flammable objects and answers which of them lie within a radius of a
 * point, measured as straight-line distance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile
{
  public class IgnitableManager : MonoSingleton<IgnitableManager>
  {
    public List<Flammable> ignitables = new List<Flammable>();

    protected override void Init()
    {
      DontDestroy = false;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      ignitables.Clear();
    }

    public void Add(Flammable flam)
    {
      // Contains keeps each flammable listed once, at the cost of a linear search.
      if (!ignitables.Contains(flam))
      {
        ignitables.Add(flam);
      }
    }

    public void Remove(Flammable flam)
    {
      ignitables.Remove(flam);
    }

    /// <summary>
    /// Gets an array of ignitables near a certain position.
    /// Note, this doesn't take into account walls yet.
    /// </summary>
    /// <param name="pos">The position</param>
    /// <param name="radius">The search radius</param>
    public Flammable[] GetIgnitablesNearPosition(Vector3 pos, float radius = 20f)
    {
      if (ignitables == null)
      {
        return null;
      }
      // Every entry is checked, and the result is a new array that is empty when nothing is in
      // range.
      List<Flammable> retVal = new List<Flammable>();
      for (int i = 0; i < ignitables.Count; i++)
      {
        Flammable flam = ignitables[i];

        float dist = Vector3.Distance(pos, flam.transform.position);
        // The radius is inclusive: an entry at (12, 0, 16) is exactly 20 from the origin and
        // counts with the default radius.
        bool isNearby = (dist <= radius);
        if (isNearby)
        {
          retVal.Add(flam);
        }
      }
      return retVal.ToArray();
    }
  }
}
