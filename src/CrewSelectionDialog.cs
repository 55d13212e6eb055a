/*
 * Lets the player pick a crew up to the capacity MenuRotator reports. Start builds one item per
 * standard and Stormfront character, seeds selectedCrew from each item's selected-for-action flag,
 * and CheckStatusOfCrew then trims it to capacity. A click on an item runs CrewItemSelected, which
 * toggles it within the rules and refreshes the info text and count label; FillAllPositions fills
 * free slots at random. The play buttons are always enabled in Story mode and otherwise only while
 * some crew member is not injured.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Fragment.RescueMobile.Localization;

public class CrewSelectionDialog : MonoBehaviour {

    /// <summary>
    /// Raised after every crew click with the new number of selected members.
    /// </summary>
    public Action<int> CrewAmountChanged;

    public GameObject container;
    public UIGrid crewGrid;
    public UISprite selectedCharFace;
	public UILabel selectedCharInfo;
    public GameObject crewPrefab;

    public UIButton playButton;
	public UIButton quickPlayButton;
    public UILabel crewCountLabel;

	/// <summary>
	/// crew holds every item in build order; selectedCrew is the subset currently picked and is
	/// kept in step with each item's own selected-for-action flag.
	/// </summary>
	public List<SelectableCrewItem> crew = new List<SelectableCrewItem>();
	public List<SelectableCrewItem> selectedCrew = new List<SelectableCrewItem>();

    /// <summary>
    /// Placeholder until CheckStatusOfCrew reads the real capacity.
    /// </summary>
    private int maxAmountOfCrew = 4;

    void Start()
    {
        // Static event; OnDestroy removes this handler so that a destroyed dialog is not called
        // later.
        MenuRotator.GameModeChanged += this.GameModeChanged;
		
		selectedCrew.Clear();
		
		for (int i=0;i<4;i++)
		{
			SelectableCrewItem selectScript = NGUITools.AddChild(crewGrid.transform.gameObject, crewPrefab).GetComponent<SelectableCrewItem>();
            
            selectScript.index = i;
	
			crew.Add(selectScript);
			selectScript.icon.spriteName = MissionObjective.GetCharacterPortrait((MissionObjective.Characters)i, MissionObjective.PortraitType.Icon);
			selectScript.crewSelected += this.CrewItemSelected;
            selectScript.InjuryStatusChanged += this.CheckCrewAvailability;

            // Initialize runs before IsSelectedForAction is read, so the item is set up before its
            // flag is used.
            selectScript.Initialize();
			if(selectScript.IsSelectedForAction())
			{
				if(!selectedCrew.Contains(selectScript))
				{
					selectedCrew.Add(selectScript);
				}
			}
		}

        // Add the 4 medclub characters as well
        
        for (int i = 1; i < (int)MissionObjective.StormfrontCharacters.Last; i++)
        {
            SelectableCrewItem selectScript = NGUITools.AddChild(crewGrid.transform.gameObject, crewPrefab).GetComponent<SelectableCrewItem>();

            // Standard items take 0 to 3, so Stormfront value i gets index 4 + i, starting at 5;
            // CrewItemSelected builds the special text key from index + 1.
            selectScript.index = 4+i;

            crew.Add(selectScript);
            selectScript.icon.spriteName = MissionObjective.GetCharacterPortrait((MissionObjective.StormfrontCharacters)i, MissionObjective.PortraitType.Icon);
            selectScript.crewSelected += this.CrewItemSelected;
            selectScript.InjuryStatusChanged += this.CheckCrewAvailability;

            selectScript.Initialize();
            if (selectScript.IsSelectedForAction())
            {
                if (!selectedCrew.Contains(selectScript))
                {
                    selectedCrew.Add(selectScript);
                }
            }
        }

        
		
		crewGrid.Reposition();
		CheckStatusOfCrew();

        if (MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Vanilla)
        {
            this.playButton.isEnabled = true;
            this.quickPlayButton.isEnabled = true;
        }
        else
        {
            this.CheckCrewAvailability();
        }

    }

    void CheckCrewAvailability()
    {
        bool available = false;

        for (int i = 0; i < this.crew.Count; i++)
        {
            if (!this.crew[i].IsInjured())
            {
                available = true;
                break;
            }
        }

        
            this.playButton.isEnabled = available;
            this.quickPlayButton.isEnabled = available;

    }
    
	public void CheckStatusOfCrew()
	{
        // Rebuilds selectedCrew from the flags in crew order, keeping the first ones that fit and
        // clearing the flag on the rest. With capacity 2 and items 1, 3 and 6 flagged, 1 and 3
        // stay, 6 is unselected, and the label reads 2/2. With a capacity of 0 or less, nothing is
        // kept and no flag is cleared.
        maxAmountOfCrew = MenuRotator.instance.GetFireEngineCrewCapacity();
        selectedCrew.Clear();

        if (maxAmountOfCrew > 0)
        {
            for (int i = 0; i < crew.Count; i++)
            {
                if (crew[i].IsSelectedForAction() && selectedCrew.Count < maxAmountOfCrew && !selectedCrew.Contains(crew[i]))
                {
                    selectedCrew.Add(crew[i]);

                }
                else if (crew[i].IsSelectedForAction())
                {
                    crew[i].UnSelectForAction();
                    selectedCrew.Remove(crew[i]);
                }
            }
           
        }

		
			crewCountLabel.text = selectedCrew.Count.ToString()+"/"+maxAmountOfCrew.ToString();
	}
	
	private void CrewItemSelected(int index)
	{
		// Only the clicked item is highlighted, and the rest of the body runs for that one item.
		for (int i = 0; i < crew.Count; i++) 
		{
			crew[i].Selected(index == crew[i].index);

			if (index == crew[i].index)
			{
				selectedCharFace.spriteName = crew[i].icon.spriteName;

                selectedCharInfo.text = crew[i].IsInjured() 
                    ? string.Format(Language.Get("DESCRIPTION_CREW_UNAVAILABLE", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), crew[i].GetInjuredUntillString()) 
                    : Language.Get("DESCRIPTION_CREW_AVAILABLE", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus));

				selectedCharInfo.text += " " + Language.Get("CHARACTER_" + (index + 1) + "_SPECIAL", LocalizationSheets.GetName(LocalizationSheets.Sheet.Biographies));

				

                // Toggle rules: an available unselected member is added only if there is room,
                // otherwise the capacity message is appended; a selected member is removed; an
                // injured one is always removed.
                if (!crew[i].IsInjured())
                {
                    if (!crew[i].IsSelectedForAction())
                    {
                        if (selectedCrew.Count >= maxAmountOfCrew)
                        {
                            selectedCharInfo.text += " " + string.Format(Language.Get("DESCRIPTION_MAX_CREW_CAPACITY", LocalizationSheets.GetName(LocalizationSheets.Sheet.Menus)), this.maxAmountOfCrew);
                        }
                        else
                        {
                            if (!selectedCrew.Contains(crew[i]))
                            {
                                selectedCrew.Add(crew[i]);
                                crew[i].SelectForAction();
                            }
                        }
                    }
                    else
                    {
                        selectedCrew.Remove(crew[i]);
                        crew[i].UnSelectForAction();
                    }
                }
                else
                {

                    selectedCrew.Remove(crew[i]);
                    crew[i].UnSelectForAction();
                }

			}
		}
		
		if (this.CrewAmountChanged != null)
		{
			this.CrewAmountChanged(selectedCrew.Count);
		}
		
		
		crewCountLabel.text = selectedCrew.Count.ToString()+"/"+maxAmountOfCrew.ToString();
		
		// An empty crew replaces the info text built above with the selection prompt and clears
		// the face.
		if (this.selectedCrew.Count == 0)
		{
			selectedCharInfo.text = Language.Get("DESCRIPTION_SELECT_CREW", LocalizationSheets.Sheet.Menus.ToString());
			selectedCharFace.spriteName = string.Empty;
		}

        // Save the crew selection just in case
        PlayerPrefs.Save();


    }

    void OnDestroy()
    {
        MenuRotator.GameModeChanged -= this.GameModeChanged;
    }

    private void GameModeChanged()
    {
        // The container is shown only in Stormfront mode; outside Story mode the buttons are left
        // as they are.
        this.container.SetActive(MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Stormfront);

        // if in story mode always allow play
        if (MenuRotator.GetCurrentGameMode() == MenuRotator.GameMode.Vanilla)
        {
            this.playButton.isEnabled = true;
            this.quickPlayButton.isEnabled = true;
        }
    }

    internal void FillAllPositions()
    {
        if (this.selectedCrew.Count < this.maxAmountOfCrew)
        {
            // Each pass tries one random item and adds it only if it is uninjured and not already
            // picked.
            while (this.selectedCrew.Count < this.maxAmountOfCrew)
            {
                int rand = UnityEngine.Random.Range(0, this.crew.Count);

                if (!this.crew[rand].IsInjured() && !this.crew[rand].IsSelectedForAction() && !this.selectedCrew.Contains(this.crew[rand]))
                {
                    this.selectedCrew.Add(this.crew[rand]);
                    this.crew[rand].SelectForAction();
                }

                bool exit = false;

                // Stops once no uninjured unselected member is left, so the loop can end below
                // maxAmountOfCrew: with capacity 4, 2 picked and one more available, it ends at 3.
                for (int i = 0; i < this.crew.Count; i++)
                {
                    if (!this.crew[i].IsInjured() && !this.crew[i].IsSelectedForAction())
                    {
                        exit = true;
                        break;
                    }
                }

                if (!exit)
                {
                    break;
                }
            }
        }
    }
}
