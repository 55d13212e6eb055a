/*
 * Shows character biographies: a grid of portrait icons built on enable and, for the chosen icon,
 * a large portrait with name, age, flag, rank and a localized story. OnEnable hooks panel geometry
 * updates, snaps the portrait to its visible marker and rebuilds the grid through SetCrew, which
 * ends by selecting index 0. CustomizingItemSelected highlights the icon and fills the text. When
 * the character changes, it slides the portrait down to the hidden marker, and TweenCompleted then
 * swaps the sprite and bounces it back. Indices 0 to 4 are standard characters, and higher ones
 * are Stormfront characters offset by 4.
 */
using System;
using UnityEngine;
using Fragment.RescueMobile.Localization;
using Fragment.Utility.TransformExtensions;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Fragment.RescueMobile.GUI
{
    public class BiographiesMenu : UpgradeInfo
    {
        public UISprite mainPortrait;
        public UILabel storyLabel;
        public UILabel nameLabel;
        public UILabel ageLabel;
        public UISprite cooLabel;
        public UISprite rankSprite;
        public UIScrollView storyScrollable;
        public UIWidget bigPictureVisiblePosition;
        public UIWidget bigPictureHiddenPosition;

        /// <summary>
        /// Stays -1 until the first selection; that first call only records the id and starts no
        /// tween, so the portrait sprite is not changed then.
        /// </summary>
        private int characterToBeSelected = -1;
        /// <summary>
        /// Full bounce-in time in seconds; the slide-out uses half of it, so a change takes 0.25 s
        /// out plus 0.5 s back.
        /// </summary>
        private float timeToTween = 0.5f;

        public override void Awake()
        {
            base.Awake();
            gridParent.SetActive(false);
            // Top and bottom anchors get the same values, which collapses the hidden marker to one
            // point one portrait height below the anchor edge.
            bigPictureHiddenPosition.bottomAnchor.Set(1, -mainPortrait.height);
            bigPictureHiddenPosition.topAnchor.Set(1, -mainPortrait.height);
        }

        private void PanelUpdated()
        {
            SetCharacterToCorrectPosition();
        }

        void OnEnable()
        {
            // This subscription must be removed in OnDisable; otherwise every re-enable adds
            // another handler.
            GetComponent<UIPanel>().onGeometryUpdated += PanelUpdated;
            SetCharacterToCorrectPosition();

            SetCrew();
        }

        private void SetCharacterToCorrectPosition()
        {
            // Snaps to the visible marker; it runs on enable and on every panel geometry change so
            // that the portrait follows layout changes.
            mainPortrait.transform.position = bigPictureVisiblePosition.transform.position;
        }

        protected override void OnDisable()
        {
            GetComponent<UIPanel>().onGeometryUpdated -= PanelUpdated;
            base.OnDisable();
        }

        private void ClearGrid()
        {
            for (int i = 0; i < scrollGrid.transform.childCount; i++)
            {
                // Unhooks click handlers from the existing items before SetCrew destroys them.
                scrollGrid.transform.GetChild(i).GetComponent<VehicleGridSelecting>().vehicleWasClicked -= this.CustomizingItemSelected;
            }
        }

        /// <summary>
        /// Sets the crew.
        /// </summary>
        private void SetCrew()
        {
            ClearGrid();
            // clear items
            scrollGrid.transform.ClearAllChildren();

            // Ends at 4, so Stormfront items take indices 5 upward, which CustomizingItemSelected
            // maps back by subtracting 4.
            int lastItteration = 0;
            for (int i = 0; i <= 4; i++)
            {
                GameObject obj = NGUITools.AddChild(scrollGrid.transform.gameObject, vehicleSelectPrefab);
                VehicleGridSelecting selectScript = obj.GetComponent<VehicleGridSelecting>();

                selectScript.index = i;
                selectableVehicles.Add(selectScript);
                selectScript.icon.spriteName = MissionObjective.GetCharacterPortrait((MissionObjective.Characters)i, MissionObjective.PortraitType.Icon);
                selectScript.vehicleWasClicked += this.CustomizingItemSelected;
                lastItteration = i;
            }

            // Add the 4 medclub characters as well
            if (MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront)
            {
                // Starts at 1, so StormfrontCharacters value 0 gets no item, and value i gets
                // index 4 + i.
                for (int i = 1; i < (int)MissionObjective.StormfrontCharacters.Last; i++)
                {
                    GameObject obj = NGUITools.AddChild(scrollGrid.transform.gameObject, vehicleSelectPrefab);
                    VehicleGridSelecting selectScript = obj.GetComponent<VehicleGridSelecting>();

                    selectScript.index = lastItteration + i;
                    selectableVehicles.Add(selectScript);
                    selectScript.icon.spriteName = MissionObjective.GetCharacterPortrait((MissionObjective.StormfrontCharacters)i, MissionObjective.PortraitType.Icon);
                    selectScript.vehicleWasClicked += this.CustomizingItemSelected;
                }
            }

            scrollGrid.Reposition();

            // Selecting index 0 fills the labels; if 0 is already the shown character, no swap
            // tween runs.
            CustomizingItemSelected(0);
        }

        /// <summary>
        /// Customizing item was selected.
        /// </summary>
        /// <param name="id">Index.</param>
        private void CustomizingItemSelected(int id)
        {
            // Highlights only the item whose index equals id: it gets the active sprite and depth
            // 5, and the others get idle and depth 3 so the chosen icon draws on top.
            for (int i = 0; i < selectableVehicles.Count; i++)
            {
                selectableVehicles[i].selectedSprite.spriteName = selectableVehicles[i].index == id ? "upgrade_active" : "upgrade_idle";
                if (selectableVehicles[i].index == id)
                {
                    selectableVehicles[i].icon.depth = 5;
                }
                else
                {
                    selectableVehicles[i].icon.depth = 3;
                }

            }

            if (characterToBeSelected >= 0)
            {
                // Choosing the shown character again only refreshes the text. A different one
                // starts the slide-out, and since TweenCompleted reads characterToBeSelected, the
                // latest click decides the sprite.
                if (characterToBeSelected != id)
                {
                    // new character selected, tween to big
                    // do resetposition when tween is complete
                    characterToBeSelected = id;
                    HOTween.To(mainPortrait.transform, timeToTween / 2, new TweenParms()
                        .Prop("position", bigPictureHiddenPosition.transform.position)
                        .Ease(EaseType.Linear)
                        .OnComplete(TweenCompleted));
                }
            }
            else
            {
                // first time the script is called up
                characterToBeSelected = id;
            }

            // Localization keys are one-based: id 5 reads CHARACTER_6_DESCRIPTION and
            // NAME_CHARACTER_6 from the Biographies sheet.
            storyLabel.text = Language.Get("CHARACTER_" + (id + 1) + "_DESCRIPTION", LocalizationSheets.GetName(LocalizationSheets.Sheet.Biographies));
            nameLabel.text = Language.Get("NAME_CHARACTER_" + (id + 1), LocalizationSheets.GetName(LocalizationSheets.Sheet.Biographies));
            
            // Ages, flags and ranks are fixed per character; any standard enum value without its
            // own case falls to the default entry.
            if (id <= 4)
            {
                switch ((MissionObjective.Characters)id)
                {
                    case MissionObjective.Characters.Char1:
                        cooLabel.spriteName = "flag_fr";
                        ageLabel.text = "32";
                        rankSprite.spriteName = "character_rank1";
                        break;
                    case MissionObjective.Characters.Char2:
                        cooLabel.spriteName = "flag_uk";
                        ageLabel.text = "28";
                        rankSprite.spriteName = "character_rank2";
                        break;
                    case MissionObjective.Characters.Char3:
                        cooLabel.spriteName = "flag_switz";
                        ageLabel.text = "59";
                        rankSprite.spriteName = "character_rank3";
                        break;
                    case MissionObjective.Characters.Char4:
                        cooLabel.spriteName = "flag_jp";
                        ageLabel.text = "35";
                        rankSprite.spriteName = "character_rank1";
                        break;
                    default:
                        cooLabel.spriteName = "flag_ger";
                        ageLabel.text = "70";
                        rankSprite.spriteName = "character_rank4";
                        break;
                }
            }
            else
            {
                // id 5 becomes StormfrontCharacters value 1, the same value SetCrew used to build
                // that item; a value with no case keeps the flag, age and rank of the previous
                // character.
                switch ((MissionObjective.StormfrontCharacters)(id - 4))
                {
                    case MissionObjective.StormfrontCharacters.Char1:
                        cooLabel.spriteName = "flag_uk";
                        ageLabel.text = "31";
                        rankSprite.spriteName = "character_rank1";
                        break;
                    case MissionObjective.StormfrontCharacters.Char2:
                        cooLabel.spriteName = "flag_swe";
                        ageLabel.text = "32";
                        rankSprite.spriteName = "character_rank1";
                        break;
                    case MissionObjective.StormfrontCharacters.Char3:
                        cooLabel.spriteName = "flag_spain";
                        ageLabel.text = "33";
                        rankSprite.spriteName = "character_rank1";
                        break;
                    case MissionObjective.StormfrontCharacters.Char4:
                        cooLabel.spriteName = "flag_ger";
                        ageLabel.text = "34";
                        rankSprite.spriteName = "character_rank1";
                        break;
                }
            }

            // Appends the special text after the description with a blank line between them; the
            // scroll view is reset 0.3 s later, once the new text is in place.
            storyLabel.text += "\n\n" + Language.Get("CHARACTER_" + (id + 1) + "_SPECIAL", LocalizationSheets.GetName(LocalizationSheets.Sheet.Biographies));

            // wait a little bit
            Invoke("ResetScrollBar", .3f);
        }

        private void TweenCompleted()
        {
            // Runs when the portrait is fully hidden: it starts the bounce back and changes the
            // sprite at that moment so the swap is not seen.
            HOTween.To(mainPortrait.transform, timeToTween, new TweenParms()
                       .Prop("position", bigPictureVisiblePosition.transform.position)
                       .Ease(EaseType.EaseOutBounce));

            // A value above 4 means a Stormfront character, and subtracting 4 gives its enum
            // value; for example, 6 becomes 2.
            if (characterToBeSelected > 4)
            {
                // fix the index for stormfront characters
                int index = characterToBeSelected - 4;

                mainPortrait.spriteName = MissionObjective.GetCharacterPortrait((MissionObjective.StormfrontCharacters)index, MissionObjective.PortraitType.Large);
            }
            else
            {
                mainPortrait.spriteName = MissionObjective.GetCharacterPortrait((MissionObjective.Characters)characterToBeSelected, MissionObjective.PortraitType.Large);
            }
        }

        void ResetScrollBar()
        {
            storyScrollable.ResetPosition();
        }
    }
}
