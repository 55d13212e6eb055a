// Scene 1, the main menu, and scene 2, the loading screen, built from the game's own components with
// the objects and inspector fields that the code reads. Buttons are wired as the scene's NGUI onClick
// lists would be; art is left blank.
using System;
using System.Collections.Generic;
using Assets.Plugins.FingerGestures.Scripts;
using Assets.Plugins.FingerGestures.Scripts.Components;
using Fragment.Mobile.GUI;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.IAP;
using Fragment.RescueMobile.Localization;
using Fragment.Utility;
using UnityEngine;

public static partial class MenuScene
{
    /// <summary>
    /// Scene 1: the rotating main menu (lobby, vehicle bay, mission map), its deep menus, dialogs
    /// and the garage that shows the current fire engine.
    /// </summary>
    public static void Build()
    {
        // The state holder stands on an object of its own, apart from the menu tree that is
        // parented under the UI root at the end.
        new GameObject("MainMenu").AddComponent<MainMenuStateObjectHolder>();

        // The garage: the pivot the menu turns, the camera on it (in front of the engine) that the
        // deep views zoom, the camera's zoom points, and the spot the engines stand on.
        GameObject pivot = new GameObject("MenuPivot");
        // The pivot and both spawn points are left at the world origin, so the camera, 8 units
        // back along the pivot's local z axis, circles the spot the engines stand on as the pivot
        // turns.
        GameObject menuCamera = Child(pivot, "MenuCamera");
        menuCamera.transform.localPosition = new Vector3(0f, 0f, -8f);
        menuCamera.AddComponent<Camera>();
        CameraMover cameraMover = menuCamera.AddComponent<CameraMover>();
        // DeepMenu reads this particle system from the spawn point as each deep menu's buy effect,
        // so it has to exist before those menus are built.
        GameObject spawnPoint = new GameObject("VehicleSpawnPoint");
        spawnPoint.AddComponent<ParticleSystem>();
        // The fire fighter's spawn point carries a particle system of its own, made the same way.
        GameObject fighterSpawnPoint = new GameObject("FirefighterSpawnPoint");
        fighterSpawnPoint.AddComponent<ParticleSystem>();
        // Both zoom points are children of the pivot, like the camera, so they turn with it. The
        // fire fighter's point at z -3 is 2 units nearer the centre than the engine's at z -5.
        Transform engineZoom = Child(pivot, "FireEngineZoomPosition").transform;
        engineZoom.localPosition = new Vector3(0f, 0f, -5f);
        Transform fighterZoom = Child(pivot, "FireFighterZoomPosition").transform;
        fighterZoom.localPosition = new Vector3(0f, 0f, -3f);
        // There are four engines with ids 0 to 3, one per row of TruckStats; an id past the
        // table's last row would throw. The upgrade, shop and customizing menus all receive this
        // same array.
        GameObject[] engines = { Engine(0), Engine(1), Engine(2), Engine(3) };
        // The mission's costume code dresses the fire fighter prefab, which Garage then hands to
        // the upgrade and customizing menus.
        GameObject fighterPrefab = UnityHost.CreatePrefab("Firefighter");
        MissionScene.FiremanCostumes(fighterPrefab);

        // Prefabs the menus instantiate.
        GameObject confirmPrefab = ConfirmDialogPrefab();
        // One tile prefab serves all four deep menus. The upgrade value prefab is shared by the
        // upgrade menu and the shop.
        GameObject vehicleTile = VehicleTilePrefab("VehicleTile");
        GameObject upgradeValue = UpgradeValuePrefab();
        GameObject colorTile = ColorTilePrefab();

        // MenuRotator is the hub: the faces, dialogs and deep menus below are stored on it, and
        // most buttons call its methods by name.
        GameObject menu = new GameObject("Menu");
        menu.AddComponent<UIPanel>();
        MenuRotator rotator = menu.AddComponent<MenuRotator>();
        // The rotator turns the pivot. Its fireEngine field holds the vehicle spawn point's
        // transform, not an engine.
        rotator.rotatingObject = pivot;
        rotator.cameraMover = cameraMover;
        rotator.fireEngine = spawnPoint.transform;
        rotator.fireFighter = fighterSpawnPoint.transform;
        rotator.confirmPrefab = confirmPrefab;
        rotator.objectsToLaunchAtLoad = new List<GameObject>();
        // The scale highlight goes on the currency label's own object, so the label itself pulses.
        rotator.softCurrentAmountLabel = Label(menu, "CurrencyLabel");
        rotator.currencyHighlight = rotator.softCurrentAmountLabel.gameObject.AddComponent<ScaleHighlight>();
        // This button and the lobby's StoreButton both call OpenInAppDialog on the rotator.
        Button(menu, "CurrencyButton", rotator, "OpenInAppDialog");
        rotator.menuTitleLabel = Label(menu, "MenuTitle");
        rotator.menuTitleLabel2 = Label(menu, "MenuTitleShadow");
        rotator.trialModeLabel = Label(menu, "TrialModeLabel");
        // Both menu sounds are made by the mission's sound helper as children of the menu.
        rotator.purchaseSfx = MissionScene.Sound<AudioBase>(menu, "PurchaseSound", 1f);
        rotator.rankUpSound = MissionScene.Sound<AudioBase>(menu, "RankUpSound", 1f);
        MissionScene.Music();

        // A drag turns the menu, or in the shop and customizing menus the engine under the finger.
        DragRecognizer drag = menu.AddComponent<DragRecognizer>();
        // The raycaster looks only through the garage camera, so a drag is tested against what
        // that camera sees.
        drag.Raycaster = menu.AddComponent<ScreenRaycaster>();
        drag.Raycaster.Cameras = new[] { menuCamera.GetComponent<Camera>() };
        // The drag goes out as the message OnDragFireEngine to the menu object, where MenuRotator
        // sits, rather than to a selected object. Because the name is a string, renaming the
        // handler is not caught by the compiler.
        drag.EventMessageName = "OnDragFireEngine";
        drag.EventMessageTarget = menu;
        drag.SendMessageToSelection = false;

        // The menus wake when MenuRotator starts (after the level load), the menu tutorial with them.
        GameObject menus = Child(menu, "Menus");
        menus.SetActive(false);
        rotator.menusParent = menus;

        // The three faces of the menu and the buttons that turn between them.
        GameObject lobby = View(menus, "LobbyView", MenuRotator.ViewStates.Main, 0);
        Button(lobby, "QuickPlayButton", rotator, "QuickPlayPressed");
        Button(lobby, "OptionsButton", rotator, "OptionsClicked");
        Button(lobby, "StoreButton", rotator, "OpenInAppDialog");
        // The helper panel starts fully transparent.
        rotator.mainMenuHelper = Child(lobby, "MainMenuHelper").AddComponent<UIPanel>();
        rotator.mainMenuHelper.alpha = 0f;
        // The rank button's own object is also stored as smallRankParent, so both fields name one
        // object.
        rotator.rankSprite = Button(lobby, "RankButton", rotator, "RankClicked").GetComponent<UISprite>();
        rotator.smallRankParent = rotator.rankSprite.gameObject;

        // On screen the mission map stands right of the lobby and the vehicle bay left of it. The
        // bay is one turn right (RotateRight) of the lobby and one turn left of the map, where the
        // menu tutorial and quick play's upgrade jump lead the player.
        GameObject bay = View(menus, "VehicleBayView", MenuRotator.ViewStates.Upgrades, 360 - (int)IxberioStatics.menuAngle);
        // Highlight ids are plain strings, and this button pulses only while a highlight with
        // exactly this id is on.
        Highlight(Button(bay, "UpgradesButton", rotator, "UpgradeButtonPressed"), "OpenUpgradeMenu");
        Button(bay, "VehicleShopButton", rotator, "GoToShopMenu");
        Button(bay, "CustomizeButton", rotator, "GoToCustomizeMenu");
        Button(bay, "BiographiesButton", rotator, "GoToBiographiesView");

        // BuildMissionMap fills this face with its region buttons, mission list, selected-mission
        // card, tutorials and crew dialog.
        GameObject map = View(menus, "MissionMapView", MenuRotator.ViewStates.Mission, (int)IxberioStatics.menuAngle);
        BuildMissionMap(map, rotator);

        // The views are listed lobby, bay, map, which is not their order on screen (bay, lobby,
        // map).
        rotator.menuViews = new[] { lobby.GetComponent<MenuView>(), bay.GetComponent<MenuView>(), map.GetComponent<MenuView>() };

        rotator.lfetRightButtonParent = Child(menus, "LeftRightButtons");
        // Each arrow brings in the face on its side: the left one turns the menu right.
        rotator.backButton = Button(rotator.lfetRightButtonParent, "LeftButton", rotator, "RotateRight");
        rotator.forwardButton = Button(rotator.lfetRightButtonParent, "RightButton", rotator, "RotateLeft");
        // Each arrow's highlight id is the name of the method it calls.
        Highlight(rotator.backButton, "RotateRight");
        Highlight(rotator.forwardButton, "RotateLeft");
        // The arrow labels are children of the arrows, so they move and hide with them.
        rotator.leftButtonLabel = Label(rotator.backButton, "Label");
        rotator.rightButtonLabel = Label(rotator.forwardButton, "Label");

        // The news text prefab is a bare label. Its start and end markers sit 1280 units apart on
        // the x axis, with the start on the right.
        NewsRotator news = Child(menus, "NewsRotator").AddComponent<NewsRotator>();
        news.textPrefab = UnityHost.CreatePrefab("NewsText");
        news.textPrefab.AddComponent<UILabel>();
        news.startPosition = Child(news.gameObject, "NewsStart").transform;
        news.endPosition = Child(news.gameObject, "NewsEnd").transform;
        news.startPosition.localPosition = new Vector3(640f, 0f, 0f);
        news.endPosition.localPosition = new Vector3(-640f, 0f, 0f);
        // The rotator keeps the ticker's object, not its NewsRotator component.
        rotator.newsRotator = news.gameObject;

        // The deep menus: one of them shows at a time, under a shared back button.
        rotator.deepMenuParent = Child(menus, "DeepMenu");
        // This back button serves every deep menu. The biographies menu adds a second button that
        // calls the same DeepMenuBackPressed.
        rotator.deepMenuBackButton = Button(rotator.deepMenuParent, "DeepMenuBackButton", rotator, "DeepMenuBackPressed");
        Highlight(rotator.deepMenuBackButton, "BackButton");
        rotator.deepMenuGridParent = Child(rotator.deepMenuParent, "DeepMenuGrid");

        // The value grid is added after DeepMenu returns, as a child of the menu's own object, and
        // it is filled from the shared value prefab.
        UpgradeInfo upgrades = DeepMenu<UpgradeInfo>(menus, "UpgradeMenu", MenuRotator.ViewStates.UpgradesDeepUpgrade, rotator.deepMenuGridParent, engines, spawnPoint, vehicleTile);
        upgrades.upgradeValueGrid = Child(upgrades.gameObject, "UpgradeValueGrid").AddComponent<UIGrid>();
        upgrades.upgradeValuePrefab = upgradeValue;
        // Garage gives the menu the garage camera, its mover, the fire fighter's spawn point and
        // prefab, and both zoom points.
        Garage(upgrades, menuCamera, cameraMover, fighterSpawnPoint, fighterPrefab, engineZoom, fighterZoom);
        Button(upgrades.gameObject, "FireEngineTabButton", upgrades, "VehiclesClicked");
        Highlight(Button(upgrades.gameObject, "FirefighterTabButton", upgrades, "FireFighterClickedWithZoomOut"), "UpgradeFireFighters");
        // puchaseButton exists only once DeepMenu has built the buy button, so this highlight has
        // to follow that call.
        Highlight(upgrades.puchaseButton.gameObject, "BuyUpgradeButton");

        // The shop gets no Garage wiring: only the camera mover and the engine's zoom point, with
        // nothing for the fire fighter.
        VehicleInfo shop = DeepMenu<VehicleInfo>(menus, "VehicleShop", MenuRotator.ViewStates.UpgradesDeepPurchase, rotator.deepMenuGridParent, engines, spawnPoint, vehicleTile);
        shop.upgradeValueGrid = Child(shop.gameObject, "UpgradeValueGrid").AddComponent<UIGrid>();
        shop.upgradeValuePrefab = upgradeValue;
        shop.cameraMover = cameraMover;
        shop.zoomPosition = engineZoom;

        // Garage takes an UpgradeInfo, so CustomizingMenu must derive from it. It gets the same
        // camera and fire fighter wiring as the upgrade menu.
        CustomizingMenu customize = DeepMenu<CustomizingMenu>(menus, "CustomizeMenu", MenuRotator.ViewStates.DeepCustomizeView, rotator.deepMenuGridParent, engines, spawnPoint, vehicleTile);
        Garage(customize, menuCamera, cameraMover, fighterSpawnPoint, fighterPrefab, engineZoom, fighterZoom);
        // The color grid and its scroll view are separate children, and the grid is filled from
        // the shared color tile prefab.
        customize.colorGrid = Child(customize.gameObject, "ColorGrid").AddComponent<UIGrid>();
        customize.colorGridScroll = Child(customize.gameObject, "ColorScrollView").AddComponent<UIScrollView>();
        customize.colorSelectPrefab = colorTile;
        Button(customize.gameObject, "FireEngineTabButton", customize, "FireEngineClickedCustomize");
        Button(customize.gameObject, "FirefighterTabButton", customize, "FireFighterClickedCustomize");

        // The biographies show characters, so they get an empty engine array. The spawn point is
        // still passed because DeepMenu reads its particle system and would throw on null.
        BiographiesMenu biographies = DeepMenu<BiographiesMenu>(menus, "BiographiesMenu", MenuRotator.ViewStates.DeepBiographiesView, rotator.deepMenuGridParent, new GameObject[0], spawnPoint, vehicleTile);
        biographies.gameObject.AddComponent<UIPanel>();
        // The crew grid stands beside the bottom grid, which the biographies keep hidden, and
        // sizes its portraits to the panel.
        biographies.scrollGrid.name = "CrewGrid";
        // Reparenting lifts the grid out of Grid, which keeps the bottom scroll view, up to the
        // menu's root object.
        biographies.scrollGrid.transform.parent = biographies.transform;
        // A row holds at most five portraits.
        biographies.scrollGrid.maxPerLine = 5;
        biographies.scrollGrid.gameObject.AddComponent<ResizeGridToMatchParent>();
        biographies.mainPortrait = Sprite(biographies.gameObject, "MainPortrait");
        // The large portrait starts on the first character's large image.
        biographies.mainPortrait.spriteName = MissionObjective.GetCharacterPortrait(MissionObjective.Characters.Char1, MissionObjective.PortraitType.Large);
        biographies.storyLabel = Label(biographies.gameObject, "StoryLabel");
        biographies.nameLabel = Label(biographies.gameObject, "NameLabel");
        biographies.ageLabel = Label(biographies.gameObject, "AgeLabel");
        // cooLabel holds the country flag sprite, not a label.
        biographies.cooLabel = Sprite(biographies.gameObject, "CountryFlag");
        biographies.rankSprite = Sprite(biographies.gameObject, "CharacterRank");
        biographies.storyScrollable = Child(biographies.gameObject, "StoryScrollView").AddComponent<UIScrollView>();
        biographies.bigPictureVisiblePosition = Child(biographies.gameObject, "PortraitVisible").AddComponent<UIWidget>();
        biographies.bigPictureHiddenPosition = Child(biographies.gameObject, "PortraitHidden").AddComponent<UIWidget>();
        Button(biographies.gameObject, "BiographiesBackButton", rotator, "DeepMenuBackPressed");

        // Options is not a DeepMenu: it gets its MenuView by hand, with no grid, buy button or
        // engines, and it starts switched off like the deep menus.
        GameObject options = Child(menus, "OptionsMenu");
        options.SetActive(false);
        options.AddComponent<MenuView>().view = MenuRotator.ViewStates.Options;
        BuildOptions(options, rotator);

        // subMenus can only be filled once every menu has its MenuView. The order is upgrades,
        // shop, customize, biographies, options.
        rotator.subMenus = new[] { upgrades.GetComponent<MenuView>(), shop.GetComponent<MenuView>(), customize.GetComponent<MenuView>(),
            biographies.GetComponent<MenuView>(), options.GetComponent<MenuView>() };

        // The tutorial is a child of Menus, so it wakes with them. It holds both the rotator and
        // the upgrade menu.
        MenuTutorial tutorial = Child(menus, "MenuTutorial").AddComponent<MenuTutorial>();
        tutorial.menuController = rotator;
        tutorial.upgradeMenuController = upgrades;

        // The rank, store and mode dialogs are children of the menu, not of Menus, so switching
        // Menus off does not switch them off.
        BuildRank(menu, rotator);
        BuildStore(menu, rotator);
        BuildModes(menu, rotator);

        // A debug button that marks the next mission passed; it is kept out of sight.
        GameObject passLevel = new GameObject("PassLevelButton");
        // This is a ButtonMessage with the PassLevel action, not a UIButton with an onClick entry.
        // Its label child gives it text if it is ever shown.
        rotator.passLevelBtn = passLevel.AddComponent<ButtonMessage>();
        rotator.passLevelBtn.buttonAction = ButtonMessage.ButtonActions.PassLevel;
        Label(passLevel, "Label");
        // It is switched off and is not placed under the UI root.
        passLevel.SetActive(false);

        // The UI root above the menu, scaled for the screen's density once the menu has started
        // (the scaling then turns the menu to the face it opens on).
        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.AddComponent<UIRoot>();
        uiRoot.AddComponent<ScaleForDPI>();
        // Parenting last moves the whole menu tree under the UI root in one step.
        menu.transform.parent = uiRoot.transform;
        // The idling garage crew is added last, outside the UI root.
        MenuAmbient();
    }

    /// <summary>
    /// Scene 2: the loading screen, whose LoadScene loads the requested level after a moment and
    /// shows a random tip meanwhile.
    /// </summary>
    public static void LoadingScreen()
    {
        // Tagged so that the mission's ObjectsToActivateOnAwake fades it out and removes it.
        GameObject screen = new GameObject("LoadingScreen");
        screen.tag = "LoadingScreen";
        // The loading screen is its own UI root, scaled for the aspect ratio, with one panel for
        // its widgets.
        screen.AddComponent<UIRoot>();
        screen.AddComponent<ScaleForAspectRatio>();
        screen.AddComponent<UIPanel>();
        LoadScene loader = screen.AddComponent<LoadScene>();
        // receivers is set to an empty array rather than left null.
        loader.receivers = new GameObject[0];
        // The background sprite is stretched to fit the screen.
        Sprite(screen, "LoadingBackground").gameObject.AddComponent<ScaleToFitScreen>();
        // The tip randomizer's label is the QuickTip child.
        screen.AddComponent<LoadingScreenQuickTipRandomizer>().label = Label(screen, "QuickTip");
        LoadingAmbient(screen);
    }

    /// <summary>
    /// All of the map face's parts are stored on the rotator: the region buttons and locks, the
    /// scrolling mission list, the selected card and play button, two tutorial objects and the crew
    /// dialog.
    /// </summary>
    static void BuildMissionMap(GameObject map, MenuRotator rotator)
    {
        // The region buttons: each selects its region's mission list; the lock shows while none of
        // its missions is open.
        rotator.regionSelectParent = Child(map, "RegionSelect");
        // There are four lock slots but only three region buttons. Slots 0 to 2 hold the regions'
        // own locks, and slot 3 holds the storm region's lock, which sits on the map and has no
        // button.
        rotator.regionLockSprites = new GameObject[4];
        for (int region = 0; region < 3; region++)
        {
            GameObject button = Child(rotator.regionSelectParent, "Region" + region);
            button.AddComponent<UISprite>();
            ButtonMessage message = button.AddComponent<ButtonMessage>();
            // buttonId equals the loop index, so Region1 has id 1 and lock slot 1. The button
            // works through ButtonMessage's SelectRegion action, not an onClick entry.
            message.buttonId = region;
            message.buttonAction = ButtonMessage.ButtonActions.SelectRegion;
            rotator.regionLockSprites[region] = Sprite(button, "RegionLock").gameObject;
        }
        rotator.regionLockSprites[3] = Sprite(map, "StormRegionLock").gameObject;

        // The list scrolls vertically with its scroll bar, and the grid inside the scroll view
        // lays out the mission buttons.
        rotator.missionScrollView = Child(map, "MissionScrollView").AddComponent<UIScrollView>();
        rotator.missionScrollView.verticalScrollBar = Child(rotator.missionScrollView.gameObject, "ScrollBar").AddComponent<UIProgressBar>();
        rotator.missionButtonGrid = Child(rotator.missionScrollView.gameObject, "MissionGrid").AddComponent<UIGrid>();
        // Every mission button copied from this prefab is a full, tappable mission card.
        rotator.missionButtonPrefab = UnityHost.CreatePrefab("MissionButton");
        MissionCard(rotator.missionButtonPrefab);

        // The selected mission's card and its play button.
        rotator.missionInfoParent = Child(map, "MissionInfoParent");
        rotator.missionInfoParent.AddComponent<UIWidget>();
        // The selected mission reuses the card layout, untappable, as a child of the info parent.
        rotator.missionInfo = MissionCard(Child(rotator.missionInfoParent, "SelectedMission"), false);
        rotator.missionTypeIcon = Sprite(rotator.missionInfoParent, "MissionTypeIcon");
        Button(rotator.missionInfoParent, "PlayMissionButton", rotator, "PlaySelectedMission");

        // The map tutorial has a text label child. The recommendation tutorial is a bare object.
        rotator.mapMenuTutorialParent = Child(map, "MapMenuTutorial");
        rotator.mapMenuTutorialLabel = Label(rotator.mapMenuTutorialParent, "Label");
        rotator.recommendationIconsTutorialObject = Child(map, "RecommendationTutorial");
        // The crew dialog lives on the map face and starts switched off.
        rotator.crewSelectionDialog = CrewSelection(map, rotator);
    }

    /// <summary>
    /// A mission card: titles, lock and pass marks, theme and requirement icons, and the button that
    /// selects it.
    /// </summary>
    static MissionInfo MissionCard(GameObject card, bool tappable = true)
    {
        // The same builder serves a prefab, the mission button, and a scene object, the selected
        // card.
        MissionInfo info = card.AddComponent<MissionInfo>();
        info.titleLabel = Label(card, "Title");
        info.subTitle = Label(card, "SubTitle");
        info.preReq = Label(card, "Requirements");
        info.lockedLabel = Sprite(card, "Locked");
        info.passedLabel = Sprite(card, "Passed");
        info.passTimeLabel = Label(card, "PassTime");
        info.missionTimeIcon = Sprite(card, "TimeIcon").gameObject;
        // The top and bottom sprites together mark a card as selected.
        info.selectedIndicatorComponents = new[] { Sprite(card, "Top"), Sprite(card, "Bottom") };
        info.themeGrid = Child(card, "ThemeGrid").AddComponent<UIGrid>();
        info.requiresGrid = Child(card, "RequiresGrid").AddComponent<UIGrid>();
        // Each card gets its own theme and requirement icon prefabs. The requirement icon's sprite
        // sits on the prefab root beside MissionRequirementButton.
        info.themePrefab = UnityHost.CreatePrefab("ThemeIcon");
        info.themePrefab.AddComponent<UISprite>();
        info.upgradePrefab = UnityHost.CreatePrefab("RequirementIcon");
        MissionRequirementButton requirement = info.upgradePrefab.AddComponent<MissionRequirementButton>();
        requirement.requirementIcon = info.upgradePrefab.AddComponent<UISprite>();
        // The selected card shows its mission; its info button is no widget, so no tap reaches it.
        GameObject button = Child(card, tappable ? "InfoButton" : "InfoMessage");
        if (tappable)
        {
            button.AddComponent<UISprite>();
        }
        // Both variants get a ButtonMessage, so infoBtnMessage is always set; only the tappable
        // one also has a sprite.
        info.infoBtnMessage = button.AddComponent<ButtonMessage>();
        // The locked info text is a label under its own parent.
        info.lockedInfoParent = Child(card, "LockedInfo");
        info.lockedInfo = Label(info.lockedInfoParent, "Label");
        return info;
    }

    /// <summary>
    /// Builds the crew picker, switched off, with container set to its own object.
    /// </summary>
    static CrewSelectionDialog CrewSelection(GameObject parent, MenuRotator rotator)
    {
        GameObject go = Child(parent, "CrewSelection");
        go.SetActive(false);
        CrewSelectionDialog crew = go.AddComponent<CrewSelectionDialog>();
        crew.container = go;
        crew.crewGrid = Child(go, "CrewGrid").AddComponent<UIGrid>();
        crew.selectedCharFace = Sprite(go, "SelectedFace");
        crew.selectedCharInfo = Label(go, "SelectedInfo");
        crew.crewCountLabel = Label(go, "CrewCount");
        // Play and quick play call the same rotator methods as the map's play button and the
        // lobby's quick play. GetComponent picks up the UIButton that Button added.
        crew.playButton = Button(go, "CrewPlayButton", rotator, "PlaySelectedMission").GetComponent<UIButton>();
        crew.quickPlayButton = Button(go, "CrewQuickPlayButton", rotator, "QuickPlayPressed").GetComponent<UIButton>();
        crew.crewPrefab = UnityHost.CreatePrefab("CrewItem");
        // Each crew item shows a face icon, unselected and selected marks, an injury slider and an
        // injured mark.
        SelectableCrewItem item = crew.crewPrefab.AddComponent<SelectableCrewItem>();
        item.icon = Sprite(crew.crewPrefab, "Icon");
        item.unSelectedSprite = Sprite(crew.crewPrefab, "UnSelected").gameObject;
        item.selectedForActionSprite = Sprite(crew.crewPrefab, "Selected").gameObject;
        item.injurySlider = Child(crew.crewPrefab, "InjurySlider").AddComponent<UISlider>();
        item.injuredSprite = Sprite(crew.crewPrefab, "Injured").gameObject;
        // A tap calls Clicked on the item copy that was tapped.
        PrefabClick<SelectableCrewItem>(crew.crewPrefab, c => c.Clicked());
        return crew;
    }

    /// <summary>
    /// Builds three options pages (settings, credits, help) with their paging tabs and debug
    /// buttons.
    /// </summary>
    static void BuildOptions(GameObject options, MenuRotator rotator)
    {
        OptionsMenuPaging paging = options.AddComponent<OptionsMenuPaging>();
        paging.grid = Child(options, "PageTabs").AddComponent<UIGrid>();
        // The page tabs reuse the grid tile prefab under the name PageTab.
        paging.pageChangePrefab = VehicleTilePrefab("PageTab");
        paging.titleLabel = Label(options, "Title");
        paging.titleLabelBg = Label(options, "TitleShadow");
        // The four debug buttons hang under one parent that the paging holds, and they call the
        // rotator, not the paging.
        paging.debugButtons = Child(options, "DebugButtons");
        Button(paging.debugButtons, "ResetDataButton", rotator, "ResetAllData");
        Button(paging.debugButtons, "SkipTutorialButton", rotator, "SkipTutorial");
        Button(paging.debugButtons, "GiveCurrencyButton", rotator, "GiveCurrency");
        Button(paging.debugButtons, "AddRankButton", rotator, "AddDebugRank");

        // Page 0: settings (volumes, analytics, restore purchases).
        GameObject settings = Page(options, "SettingsPage", 0, "OPTIONS_SETTINGS");
        OptionsMenu volumes = settings.AddComponent<OptionsMenu>();
        volumes.musicSlider = Child(settings, "MusicSlider").AddComponent<UISlider>();
        volumes.sfxSlider = Child(settings, "SfxSlider").AddComponent<UISlider>();
        // Each slider's onChange calls its handler on the OptionsMenu by name.
        volumes.musicSlider.onChange.Add(new EventDelegate(volumes, "MusicValueChanged"));
        volumes.sfxSlider.onChange.Add(new EventDelegate(volumes, "SfxValueChanged"));
        VolumeSliders(volumes);
        // The check sprite is a child of the analytics button, which calls EnableTrackingClicked
        // on the paging.
        paging.allowDataGatherSprite = Sprite(Button(settings, "AnalyticsButton", paging, "EnableTrackingClicked"), "Check");
        Button(settings, "RestorePurchasesButton", paging, "RestoreTransactions");
        // The language list's scroll view sits on the changer's own object, with the grid as a
        // child. Each copied item calls Clicked on itself.
        LanguageChanger languages = Child(settings, "Languages").AddComponent<LanguageChanger>();
        languages.scrollView = languages.gameObject.AddComponent<UIScrollView>();
        languages.grid = Child(languages.gameObject, "LanguageGrid").AddComponent<UIGrid>();
        languages.languageSelectPrefab = UnityHost.CreatePrefab("LanguageItem");
        LanguageSelectionItem language = languages.languageSelectPrefab.AddComponent<LanguageSelectionItem>();
        language.selectedSprite = Sprite(languages.languageSelectPrefab, "Selected");
        language.label = Label(languages.languageSelectPrefab, "Label");
        PrefabClick<LanguageSelectionItem>(languages.languageSelectPrefab, l => l.Clicked());

        // Page 1: credits.
        GameObject credits = Page(options, "CreditsPage", 1, "OPTIONS_CREDITS");
        credits.AddComponent<UIPanel>();
        // The credits label sits inside its scroll view.
        paging.creditsScroll = Child(credits, "CreditsScrollView").AddComponent<UIScrollView>();
        paging.creditsLabel = Label(paging.creditsScroll.gameObject, "Credits");

        // Page 2: help (contacts and the icon explanations).
        GameObject helpPage = Page(options, "HelpPage", 2, "OPTIONS_HELP");
        helpPage.AddComponent<UIPanel>();
        HelpMenu help = helpPage.AddComponent<HelpMenu>();
        // Contacts and icon help each get a scroll view with a table inside it, and each table's
        // ChildWatcher points back at that same table.
        GameObject contacts = Child(helpPage, "ContactsScrollView");
        help.contactsScrollView = contacts.AddComponent<UIScrollView>();
        help.contactsTable = Child(contacts, "ContactsTable").AddComponent<UITable>();
        help.contactsTable.gameObject.AddComponent<ChildWatcher>().table = help.contactsTable;
        GameObject icons = Child(helpPage, "IconsScrollView");
        help.iconsHelpScrollView = icons.AddComponent<UIScrollView>();
        help.iconHelpTable = Child(icons, "IconsTable").AddComponent<UITable>();
        help.iconHelpTable.gameObject.AddComponent<ChildWatcher>().table = help.iconHelpTable;
        contacts.AddComponent<UIPanel>();
        icons.AddComponent<UIPanel>();
        // The upgrades atlas is a prefab of its own that holds only a UIAtlas.
        help.upgradesAtlas = UnityHost.CreatePrefab("UpgradesAtlas").AddComponent<UIAtlas>();
        help.contactButtonPrefab = UnityHost.CreatePrefab("ContactButton");
        ContactButton contact = help.contactButtonPrefab.AddComponent<ContactButton>();
        contact.contactTitle = Label(help.contactButtonPrefab, "Title");
        contact.contactEmail = Label(help.contactButtonPrefab, "Email");
        // The tap target is the email label, not the contact's root object. GetComponentInParent
        // still finds the ContactButton on the copy's root.
        PrefabClick<ContactButton>(contact.contactEmail.gameObject, c => c.Clicked());
        help.iconHelpPrefab = UnityHost.CreatePrefab("IconHelp");
        IconHelpObject iconHelp = help.iconHelpPrefab.AddComponent<IconHelpObject>();
        iconHelp.icon = Sprite(help.iconHelpPrefab, "Icon");
        iconHelp.label = Label(help.iconHelpPrefab, "Label");
        // An icon's row is as tall as its text; a change re-lays the table out.
        help.iconHelpPrefab.AddComponent<UIWidget>();
        help.iconHelpPrefab.AddComponent<WidgetHeigthMonitor>().monitoredWidgets = new UIWidget[] { iconHelp.label };

        // The pages are listed in id order, 0 to 2, matching the ids Page gave them.
        paging.pages = new[] { settings.GetComponent<OptionsMenuPage>(), credits.GetComponent<OptionsMenuPage>(), helpPage.GetComponent<OptionsMenuPage>() };
    }

    /// <summary>
    /// A page is a child with an OptionsMenuPage that carries its id and the localization key of
    /// its title.
    /// </summary>
    static GameObject Page(GameObject parent, string name, int id, string title)
    {
        GameObject page = Child(parent, name);
        OptionsMenuPage menuPage = page.AddComponent<OptionsMenuPage>();
        menuPage.id = id;
        menuPage.localizationString = title;
        return page;
    }

    /// <summary>
    /// Builds the rank dialog: normal and promotion parents, the large rank sprite, title and point
    /// labels, and share and close buttons.
    /// </summary>
    static void BuildRank(GameObject menu, MenuRotator rotator)
    {
        rotator.rankParent = Child(menu, "RankDialog");
        rotator.rankNormalParent = Child(rotator.rankParent, "RankNormal");
        rotator.rankPromotionParent = Child(rotator.rankParent, "RankPromotion");
        rotator.largeRank = Sprite(rotator.rankParent, "LargeRank");
        rotator.rankTitle = Label(rotator.rankParent, "RankTitle");
        rotator.rankPoints = Label(rotator.rankParent, "RankPoints");
        rotator.rankPointsToNext = Label(rotator.rankParent, "RankPointsToNext");
        rotator.rankShareButton = Button(rotator.rankParent, "RankShareButton", rotator, "ShareRankToFacebook");
        Button(rotator.rankParent, "RankCloseButton", rotator, "RankClosed");
    }

    /// <summary>
    /// The power-up store dialog and the one-time content purchase dialog.
    /// </summary>
    static void BuildStore(GameObject menu, MenuRotator rotator)
    {
        GameObject store = Child(menu, "StoreDialog");
        InAppPurchaseDialog dialog = store.AddComponent<InAppPurchaseDialog>();
        // The dialog keeps its own panel as myPanel.
        dialog.myPanel = store.AddComponent<UIPanel>();
        dialog.iapParent = Child(store, "StoreContent");
        // Categories and items each get a grid under the store content.
        dialog.categoryGrid = Child(dialog.iapParent, "CategoryGrid").AddComponent<UIGrid>();
        dialog.itemGrid = Child(dialog.iapParent, "ItemGrid").AddComponent<UIGrid>();
        Button(dialog.iapParent, "StoreCloseButton", dialog, "CloseClicked");
        dialog.categoryPrefab = UnityHost.CreatePrefab("StoreCategory");
        InAppCategory category = dialog.categoryPrefab.AddComponent<InAppCategory>();
        category.icon = Sprite(dialog.categoryPrefab, "Icon");
        // A category's background is the sprite on the prefab root, and its icon is a child
        // sprite.
        category.background = dialog.categoryPrefab.AddComponent<UISprite>();
        PrefabClick<InAppCategory>(dialog.categoryPrefab, c => c.Clicked());
        dialog.itemPrefab = UnityHost.CreatePrefab("StoreItem");
        InAppItem item = dialog.itemPrefab.AddComponent<InAppItem>();
        item.priceLabel = Label(dialog.itemPrefab, "Price");
        item.amountLabel = Label(dialog.itemPrefab, "Amount");
        // The top seller mark is kept as an object, not a sprite.
        item.topSellerObj = Sprite(dialog.itemPrefab, "TopSeller").gameObject;
        PrefabClick<InAppItem>(dialog.itemPrefab, i => i.Clicked());
        rotator.iApDialog = dialog;

        // upg1 is the one-time content purchase dialog, stored on the rotator as
        // purchaseUpg1Container.
        GameObject upg1 = Child(menu, "ContentPurchaseDialog");
        NonConsumableContentPurchaseDialog purchase = upg1.AddComponent<NonConsumableContentPurchaseDialog>();
        purchase.textLabel = Label(upg1, "Text");
        purchase.contentParent = Child(upg1, "Content");
        purchase.priceLabel = Label(purchase.contentParent, "Price");
        // Success and failure share one result parent, and the support mail button belongs to the
        // failure branch.
        purchase.successFailParent = Child(upg1, "Result");
        purchase.failParent = Child(purchase.successFailParent, "Failed");
        purchase.successParent = Child(purchase.successFailParent, "Succeeded");
        purchase.successLabel = Label(purchase.successParent, "Label");
        purchase.progressParent = Child(upg1, "Progress");
        // Buy and cancel sit in the content part. The OK button sits under the result parent.
        Button(purchase.contentParent, "BuyContentButton", purchase, "OkPressed");
        Button(purchase.contentParent, "CancelContentButton", purchase, "CancelPressed");
        Button(purchase.successFailParent, "ResultOkButton", purchase, "CloseOk");
        Button(purchase.failParent, "SupportMailButton", purchase, "SendSupportMail");
        rotator.purchaseUpg1Container = purchase;
    }

    /// <summary>
    /// The game-mode switch: its buttons and the sky, rain and light that change with the mode.
    /// </summary>
    static void BuildModes(GameObject menu, MenuRotator rotator)
    {
        // The mode fader stands on a world object of its own, outside the UI, holding the sky,
        // storm sounds, lightning, rain and flare light.
        GameObject world = new GameObject("GameModeFader");
        GameModeFader fader = world.AddComponent<GameModeFader>();
        fader.skyboxRotator = Child(world, "Skybox").AddComponent<SkyBoxCameraRotate>();
        // The sky material uses the Skybox/Blend shader.
        fader.skyBoxMaterial = new Material(Shader.Find("Skybox/Blend"));
        // Both mode buttons are menu children that call the rotator, not the fader; the fader only
        // keeps references to them.
        fader.vanillaBtn = Button(menu, "VanillaButton", rotator, "VanillaButtonClicked");
        fader.upgBtn = Button(menu, "DlcButton", rotator, "Upg1ButtonClicked");
        Highlight(fader.upgBtn, "DLC_BUTTON");
        fader.sfxParent = Child(world, "StormSounds");
        fader.rainAmbience = MissionScene.Sound<AudioBase>(fader.sfxParent, "RainAmbience", 1f);
        // There is a single thunder sound, held in an array.
        fader.thunderSounds = new[] { MissionScene.Sound<AudioBase>(fader.sfxParent, "Thunder", 1f) };
        fader.lightningParticleParent = Child(world, "Lightning");
        fader.rainParent = Child(world, "Rain");
        fader.flareLight = Child(world, "FlareLight").AddComponent<Light>();
        fader.modeChangePanel = Child(menu, "ModeChangePanel").AddComponent<UIPanel>();
        rotator.gameModeController = fader;
    }

    /// <summary>
    /// One of the deep menus: an InfoMenuBase with its grid, labels and buy button.
    /// </summary>
    static T DeepMenu<T>(GameObject parent, string name, MenuRotator.ViewStates view, GameObject gridParent, GameObject[] engines, GameObject spawnPoint, GameObject tilePrefab) where T : InfoMenuBase
    {
        // Each deep menu starts switched off, with a MenuView whose state names it.
        GameObject go = Child(parent, name);
        go.SetActive(false);
        go.AddComponent<MenuView>().view = view;
        T menu = go.AddComponent<T>();
        menu.fireEnginePrefabs = engines;
        menu.vehicleSpawnPoint = spawnPoint;
        // buyEffect is read from the spawn point, so a spawn point without a ParticleSystem would
        // leave it null.
        menu.buyEffect = spawnPoint.GetComponent<ParticleSystem>();
        menu.vehicleSelectPrefab = tilePrefab;
        menu.gridParent = Child(go, "Grid");
        // The scroll grid is a child of Grid, and the bottom scroll view sits on Grid itself.
        menu.scrollGrid = Child(menu.gridParent, "ScrollGrid").AddComponent<UIGrid>();
        menu.bottomScrollView = menu.gridParent.AddComponent<UIScrollView>();
        menu.vehicleTitle = Label(go, "Title");
        menu.upgradeDesription = Label(go, "Description");
        // The buy button is one sprite carrying a UIButton and a PurchaseButton; the UIButton's
        // onClick forwards to PurchaseButton.Clicked.
        GameObject buy = Sprite(go, "BuyButton").gameObject;
        menu.puchaseButton = buy.AddComponent<UIButton>();
        menu.buyButton = buy.AddComponent<PurchaseButton>();
        // Purchase and Select are combined as flags, so both modes are enabled.
        menu.buyButton.enabledModes = PurchaseButton.ButtonMode.Purchase | PurchaseButton.ButtonMode.Select;
        menu.buyButton.priceLabel = Label(buy, "Price");
        // Each mode has its own child under the buy button: purchase, select and selected.
        menu.buyButton.purchaseModeParent = Child(buy, "PurchaseMode");
        menu.buyButton.selectModeParent = Child(buy, "SelectMode");
        menu.buyButton.selectedModeParent = Child(buy, "SelectedMode");
        menu.puchaseButton.onClick.Add(new EventDelegate(menu.buyButton, "Clicked"));
        // The cost label is the same UILabel as the buy button's price label.
        menu.puchaseCostLabel = menu.buyButton.priceLabel;
        return menu;
    }

    /// <summary>
    /// Gives an UpgradeInfo menu the garage camera, mover, fire fighter spawn point and prefab, and
    /// both zoom points, then builds its tutorial parent and label.
    /// </summary>
    static void Garage(UpgradeInfo menu, GameObject menuCamera, CameraMover mover, GameObject fighterSpawnPoint, GameObject fighterPrefab, Transform engineZoom, Transform fighterZoom)
    {
        menu.cameraToMove = menuCamera;
        menu.cameraMover = mover;
        menu.firefighterSpawnPoint = fighterSpawnPoint;
        menu.firefighterPrefab = fighterPrefab;
        menu.fireEngineZoomPosition = engineZoom;
        menu.fireFighterZoomPosition = fighterZoom;
        menu.tutorialParent = Child(menu.gameObject, "Tutorial");
        menu.tutorialTextLabel = Label(menu.tutorialParent, "Label");
    }

    /// <summary>
    /// Each fire engine's stats by id, as the vehicle shop shows them: power, tank power, tank size,
    /// hose length, crew and cost. The first is unlocked. The mission's truck models use them too.
    /// </summary>
    static readonly float[][] TruckStats =
    {
        new[] { 300f, 18f, 1000f, 15f, 3f, 0f },
        new[] { 360f, 22f, 1400f, 18f, 4f, 1500f },
        new[] { 420f, 26f, 1800f, 22f, 4f, 3000f },
        new[] { 400f, 24f, 1600f, 20f, 5f, 2500f }
    };

    /// <summary>
    /// Copies row id of TruckStats into the engine's info. The id must be 0 to 3 or the lookup
    /// throws, and only id 0 starts unlocked.
    /// </summary>
    public static void SetTruckStats(FireEngineInfo info, int id)
    {
        float[] stats = TruckStats[id];
        info.id = id;
        // Power, tank size, crew and cost are cast to int, dropping any fraction, while tank power
        // and hose length stay floats. For id 1 the result is power 360, tank power 22, tank size
        // 1400, hose 18, crew 4 and cost 1500, locked.
        info.power = (int)stats[0];
        info.tankPower = stats[1];
        info.tankSize = (int)stats[2];
        info.fireHoseLenght = stats[3];
        info.crewCapacity = (int)stats[4];
        info.softCurrencyCost = (int)stats[5];
        info.isUnlocked = id == 0;
    }

    /// <summary>
    /// A fire engine as the menu shows it: its stats, the camera points for each upgrade, its decals
    /// and its painted body.
    /// </summary>
    static GameObject Engine(int id)
    {
        // Engine id 0 becomes the prefab FireEngine1, and id 3 becomes FireEngine4.
        GameObject prefab = UnityHost.CreatePrefab("FireEngine" + (id + 1));
        FireEngineInfo info = prefab.AddComponent<FireEngineInfo>();
        SetTruckStats(info, id);
        info.zoomPointsParent = Child(prefab, "ZoomPoints");
        // There is one zoom point for each upgrade value below None, named Zoom plus that value's
        // name and tagged with that upgrade.
        for (int i = 0; i < (int)UpgradeInfo.FireTruckUpgrades.None; i++)
        {
            Child(info.zoomPointsParent, "Zoom" + (UpgradeInfo.FireTruckUpgrades)i).AddComponent<FireEngineZoomPosition>().upgrade = (UpgradeInfo.FireTruckUpgrades)i;
        }
        info.stripesParent = Child(prefab, "Stripes");
        // Three stripe decals are made, Decal1 to Decal3.
        for (int i = 0; i < 3; i++)
        {
            Child(info.stripesParent, "Decal" + (i + 1));
        }
        GameObject body = Child(prefab, "Body");
        // The body sits on the vehicle layer with a box collider, so physics raycasts can hit it.
        body.layer = LayerTools.ToInt(Layer.Vehicle);
        body.AddComponent<BoxCollider>();
        MeshRenderer renderer = body.AddComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Diffuse"));
        // The body's renderer is the only base renderer.
        info.baseRenderers = new[] { renderer };
        return prefab;
    }

    static GameObject ConfirmDialogPrefab()
    {
        // The dialog's OK and cancel buttons are child sprites, and their taps reach the
        // ConfirmDialog of the copy that was tapped.
        GameObject prefab = UnityHost.CreatePrefab("ConfirmDialog");
        prefab.AddComponent<UIPanel>();
        ConfirmDialog dialog = prefab.AddComponent<ConfirmDialog>();
        dialog.dialogText = Label(prefab, "Text");
        PrefabClick<ConfirmDialog>(Sprite(prefab, "OkButton").gameObject, d => d.OkClicked());
        PrefabClick<ConfirmDialog>(Sprite(prefab, "CancelButton").gameObject, d => d.CancelClicked());
        return prefab;
    }

    /// <summary>
    /// A grid tile (vehicle, upgrade, customization, character or options page).
    /// </summary>
    static GameObject VehicleTilePrefab(string name)
    {
        GameObject prefab = UnityHost.CreatePrefab(name);
        VehicleGridSelecting tile = prefab.AddComponent<VehicleGridSelecting>();
        // The tile's selected sprite is on the prefab root, and the exclamation mark starts
        // hidden.
        tile.selectedSprite = prefab.AddComponent<UISprite>();
        tile.icon = Sprite(prefab, "Icon");
        tile.exclamationMark = Sprite(prefab, "Exclamation");
        tile.exclamationMark.gameObject.SetActive(false);
        PrefabClick<VehicleGridSelecting>(prefab, t => t.VehicleClicked());
        return prefab;
    }

    static GameObject UpgradeValuePrefab()
    {
        GameObject prefab = UnityHost.CreatePrefab("UpgradeValue");
        UpgradeValueScript value = prefab.AddComponent<UpgradeValueScript>();
        // The thumb label is a child of the slider, and the tap target is a separate
        // UpgradeValueButton child.
        value.slider = Child(prefab, "Slider").AddComponent<UISlider>();
        value.sprite = Sprite(prefab, "Icon");
        value.thumbLabel = Label(value.slider.gameObject, "Thumb");
        value.selectedSprite = Sprite(prefab, "Selected");
        PrefabClick<UpgradeValueScript>(Sprite(prefab, "UpgradeValueButton").gameObject, v => v.Click());
        return prefab;
    }

    static GameObject ColorTilePrefab()
    {
        // The tap that calls Clicked is on the prefab root.
        GameObject prefab = UnityHost.CreatePrefab("ColorTile");
        ColorSelect select = prefab.AddComponent<ColorSelect>();
        select.selectedSprite = Sprite(prefab, "Selected");
        select.colorSprite = Sprite(prefab, "Color");
        select.colorSprite.gameObject.AddComponent<UIButton>();
        select.label = Label(prefab, "Label");
        select.frame = Sprite(prefab, "Frame");
        select.selectedIndicator = Sprite(prefab, "SelectedIndicator").gameObject;
        PrefabClick<ColorSelect>(prefab, c => c.Clicked());
        return prefab;
    }

    /// <summary>
    /// A menu face is a panel plus a MenuView holding its state and its rotation.
    /// </summary>
    static GameObject View(GameObject parent, string name, MenuRotator.ViewStates state, int rotation)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<UIPanel>();
        MenuView view = go.AddComponent<MenuView>();
        view.view = state;
        view.rotationIn3d = rotation;
        return go;
    }

    /// <summary>
    /// A pulse on the button while the highlight of that id is on.
    /// </summary>
    static void Highlight(GameObject button, string id)
    {
        // The id is a plain string, so it must match exactly the id used when the highlight is
        // switched on.
        ScaleHighlight highlight = button.AddComponent<ScaleHighlight>();
        highlight.registerAtStart = true;
        highlight.id = id;
    }

    /// <summary>
    /// A scene button: a sprite whose onClick list calls the method on the target, as set in the
    /// inspector.
    /// </summary>
    static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        // The method is named by a string, so the compiler does not check a misspelled or renamed
        // method.
        GameObject go = Sprite(parent, name).gameObject;
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
        return go;
    }

    /// <summary>
    /// A button inside a prefab: its onClick entry calls the component of the copy that was clicked
    /// (the reference the inspector keeps inside the prefab).
    /// </summary>
    static void PrefabClick<T>(GameObject button, Action<T> click) where T : Component
    {
        // A button that already has a UIButton keeps it and gets one more onClick entry.
        UIButton uiButton = button.GetComponent<UIButton>() ?? button.AddComponent<UIButton>();
        // UIButton.current is the button being clicked while its onClick runs, so the lookup
        // starts at the tapped copy and climbs to the nearest T above it.
        uiButton.onClick.Add(new EventDelegate(() => click(UIButton.current.GetComponentInParent<T>())));
    }

    static UILabel Label(GameObject parent, string name)
    {
        // Label, Sprite and Child all go through Scenes.Child and add one component to the child
        // it returns.
        return Child(parent, name).AddComponent<UILabel>();
    }

    static UISprite Sprite(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<UISprite>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        return Scenes.Child(parent, name);
    }
}
