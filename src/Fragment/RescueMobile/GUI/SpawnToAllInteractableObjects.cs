/*
 * Puts a floating NGUI icon over each interactive object in the level and keeps the icon's
 * visibility in step with its target. Start finds the LevelRandomizer by tag, subscribes to the
 * mission's fire-or-victim event, then runs the handler once at once. Each run walks the category
 * parents on the randomizer plus any victim units, and creates an icon for each highlightable
 * object it has not seen before. The itemsThatHaveSprites list is shared by both passes, so later
 * events add icons only for new objects and never make a second icon for the same one.
 */
using System.Collections.Generic;
using System.Linq;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class SpawnToAllInteractableObjects : MonoBehaviour
    {
        public GameObject sprite;
        private LevelRandomizer randomizer;

        /// <summary>
        /// Objects that already got an icon; checked before each spawn so repeated events never
        /// make duplicates.
        /// </summary>
        private List<GuiHighlightableObject> itemsThatHaveSprites = new List<GuiHighlightableObject>();

        private void Start()
        {
            randomizer = GameObject.FindGameObjectWithTag("LevelRandomizer").GetComponent<LevelRandomizer>();
            RegisterEventHandlers();
            // Run once at start so objects that exist before any status change still get icons.
            Instance_FireOrVictimStatusChanged();
        }

        private void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            // Unsubscribing first means a second call cannot leave the handler attached twice.
            UnregisterEventHandlers();
            MissionController.FireOrVictimStatusChanged += Instance_FireOrVictimStatusChanged;
        }

        private void UnregisterEventHandlers()
        {
            MissionController.FireOrVictimStatusChanged -= Instance_FireOrVictimStatusChanged;
        }

        private void Instance_FireOrVictimStatusChanged()
        {
            GoThruParent(randomizer.hydrantParent, "refill_ver1", false);
            GoThruParent(randomizer.fireParent, "mission_fire", false);
            GoThruParent(randomizer.victimParent, "mission_victim", false);
            GoThruParent(randomizer.obstrictionParent, "break_obstriction", false);
            GoThruParent(randomizer.flammablesParent, "interact_objective2", true);
            GoThruParent(randomizer.dependencyParent, "interact_safe", false);
            // This parent is optional, so it is only scanned when the randomizer has one.
            if (randomizer.removableObstaclesParent != null) GoThruParent(randomizer.removableObstaclesParent, "lift_item", false);

            // Victim units get the same icon setup as the parents above but always use the victim
            // sprite; GetOrAddComponent makes sure each one has a highlightable component to
            // track.
            if (MissionStatusManager.Instance.NumberOfInjuredFirefighters() > 0)
            {
                var allUnits = StaffManager.Instance.allUnits;
                for (int i = 0; i < allUnits.Count; i++)
                {
                    if (allUnits[i].isVictim)
                    {
                        var hObj = allUnits[i].RelatedObject.gameObject.GetOrAddComponent<GuiHighlightableObject>();
                        if (hObj != null && !itemsThatHaveSprites.Contains(hObj))
                        {
                            itemsThatHaveSprites.Add(hObj);

                            var newSprite = NGUITools.AddChild(gameObject, sprite);
                            var uiSprite = newSprite.GetComponent<UISprite>();
                            uiSprite.SetAnchor(allUnits[i].RelatedObject.gameObject, -15, 25, 30, 65);
                            uiSprite.spriteName = "mission_victim";
                            var progBar = newSprite.GetComponent<UIProgressBar>();
                            if (progBar != null)
                            {
                                progBar.foregroundWidget.GetComponent<UISprite>().spriteName = "mission_victim";
                            }
                            uiSprite.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
                            hObj.guiObject = newSprite;
                            newSprite.SetActive(hObj.gameObject.activeSelf);
                        }
                    }
                }
            }
        }

        private void GoThruParent(GameObject parentObj, string iconName, bool requireMissionCritical)
        {
            // Children with no children of their own are skipped entirely, even if they carry the
            // component themselves.
            for (int i = 0; i < parentObj.transform.childCount; i++)
            {
                if (parentObj.transform.GetChild(i).childCount > 0)
                {
                    GuiHighlightableObject hObj = parentObj.transform.GetChild(i).GetChild(0).GetComponent<GuiHighlightableObject>();
                    Transform hObjTransform = parentObj.transform.GetChild(i).GetChild(0);
                    // Search order is the first grandchild, then the child itself (which also
                    // becomes the anchor), then every grandchild in turn. Example: child A with
                    // grandchildren G0 (no component) and G1 (component) finds G1 on the loop's
                    // second pass, but the icon stays anchored to G0.
                    if (hObj == null)
                    {
                        hObj = parentObj.transform.GetChild(i).GetComponent<GuiHighlightableObject>();
                        if (hObj == null)
                        {
                            for (int k = 0; k < parentObj.transform.GetChild(i).childCount; k++)
                            {
                                hObj = parentObj.transform.GetChild(i).GetChild(k).GetComponent<GuiHighlightableObject>();
                                if (hObj != null)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            hObjTransform = parentObj.transform.GetChild(i);
                        }
                    }

                    if (hObj != null && !itemsThatHaveSprites.Contains(hObj))
                    {
                        var flammable = hObj.gameObject.GetComponent<Flammable>();
                        // For mission-critical scans, a flammable that cannot fail the mission
                        // gets no icon. Because it is not added to the list, it is checked again
                        // on every event; objects without a Flammable still get an icon.
                        if (requireMissionCritical && flammable != null && !flammable.failMissionIfIgnited)
                        {
                            continue;
                        }

                        itemsThatHaveSprites.Add(hObj);

                        var newSprite = NGUITools.AddChild(gameObject, sprite);
                        var uiSprite = newSprite.GetComponent<UISprite>();
                        uiSprite.SetAnchor(hObjTransform.gameObject, -15, 25, 30, 65);
                        uiSprite.spriteName = iconName;
                        var progBar = newSprite.GetComponent<UIProgressBar>();
                        if (progBar != null)
                        {
                            progBar.foregroundWidget.GetComponent<UISprite>().spriteName = iconName;
                            if (flammable != null)
                            {
                                // A red progress-bar background marks icons whose target can burn.
                                progBar.backgroundWidget.color = Color.red;
                            }
                        }
                        // In Stormfront, a flammable under a removable obstacle also gets a link
                        // to the icon.
                        if (LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Stormfront &&
                            parentObj == randomizer.removableObstaclesParent)
                        {
                            var fl = hObj.GetComponentInChildren<Flammable>();
                            if (fl != null)
                            {
                                fl.guiObject = newSprite;
                                progBar.backgroundWidget.color = Color.red;
                            }
                        }
                        
                        uiSprite.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
                        hObj.guiObject = newSprite;
                        newSprite.SetActive(hObj.gameObject.activeSelf);
                        // The icon is hidden if the first grandchild or the object's parent is
                        // inactive, even when the object itself is active.
                        if (!parentObj.transform.GetChild(i).GetChild(0).gameObject.activeSelf || !hObj.transform.parent.gameObject.activeSelf)
                        {
                            newSprite.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
