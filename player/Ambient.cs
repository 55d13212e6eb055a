// The ambient visuals of each scene, with the fields that their code reads: the splash's bouncing
// logo, the menu's idling crew, the loading screen's spinner, and the mission's clouds, rain, smoke
// volume, billboard, bystander, screen glow, explosion flash and far lightmaps. Art is left blank.
using Fragment;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The first logo panel's fire fighter and logo, which bounce in from their start markers.
    /// </summary>
    static void SplashAmbient(SplashScreen splash)
    {
        GameObject panel = splash.rondoPanel.gameObject;
        AnimateSplashScreen animate = panel.AddComponent<AnimateSplashScreen>();
        animate.fighterSprite = Child(panel, "SplashFighter");
        animate.fighterSprite.AddComponent<UISprite>();
        animate.fighterStartPosition = SplashMarker(panel, "FighterStart", new Vector3(-900, -100, 0));
        animate.fighterEndPosition = SplashMarker(panel, "FighterEnd", new Vector3(-300, -100, 0));
        animate.logoSprite = Child(panel, "SplashLogo");
        animate.logoSprite.AddComponent<UISprite>();
        animate.logoStartPosition = SplashMarker(panel, "LogoStart", new Vector3(0, 600, 0));
        animate.logoEndPosition = SplashMarker(panel, "LogoEnd", new Vector3(0, 150, 0));
    }

    static GameObject SplashMarker(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject marker = Child(parent, name);
        marker.transform.localPosition = localPosition;
        return marker;
    }
}

public static partial class MenuScene
{
    /// <summary>
    /// A crew member idling in the garage in a random uniform, now and then fidgeting.
    /// </summary>
    static void MenuAmbient()
    {
        GameObject crew = new GameObject("GarageCrew");
        crew.transform.position = new Vector3(4, 0, 2);
        RandomCrewTextures textures = crew.AddComponent<RandomCrewTextures>();
        textures.meshRenderer = Child(crew, "CrewMesh").AddComponent<SkinnedMeshRenderer>();
        textures.possibleMaterials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
        Animation animation = crew.AddComponent<Animation>();
        animation.clip = MissionScene.Clip("idle", 2f);
        animation.wrapMode = WrapMode.Loop;
        FidgetAnimations fidget = crew.AddComponent<FidgetAnimations>();
        fidget.fidgetAnimations = new[] { MissionScene.Clip("scratchHead", 1.5f), MissionScene.Clip("stretch", 2f) };
    }

    /// <summary>
    /// The loading screen's spinner, turning while the level loads.
    /// </summary>
    static void LoadingAmbient(GameObject screen)
    {
        GameObject spinner = Child(screen, "ProgressSpinner");
        spinner.AddComponent<UISprite>();
        spinner.AddComponent<RotateProgress>();
    }
}

public static partial class MissionScene
{
    /// <summary>
    /// The level's weather and scenery: drifting clouds, rain bent by the wind, a smoke volume, a
    /// billboard cut from its texture sheet, a bystander, the glow at the screen's edges, the
    /// camera's explosion flash and the far lightmaps of the level's own mission.
    /// </summary>
    static void MissionAmbient()
    {
        GameObject level = new GameObject("Level");
        LightmapSettings.lightmaps = new[] { new LightmapData() };
        MissionLightmaps lightmaps = level.AddComponent<MissionLightmaps>();
        lightmaps.mission = MissionObjective.Missions.HouseAndVictim_1;
        lightmaps.farMaps = new[] { new Texture2D(1, 1) };

        GameObject cloud = Scenes.Child(level, "Cloud");
        cloud.transform.position = new Vector3(-20, 15, 0);
        CloudSystem clouds = cloud.AddComponent<CloudSystem>();
        clouds.minRepeatRate = 5f;
        clouds.maxRepeatRate = 15f;

        Scenes.Child(level, "Rain").AddComponent<ParticleSystem>().gameObject.AddComponent<AddWindForceToRain>();

        GameObject smoke = Scenes.Child(level, "SmokeVolume");
        smoke.transform.position = new Vector3(6, 2, 4);
        smoke.AddComponent<MeshFilter>();
        smoke.AddComponent<MeshRenderer>();
        smoke.AddComponent<BoxVolume>().volumetricMaterial = new Material(Shader.Find("Volumetric"));

        GameObject billboard = Scenes.Child(level, "Billboard");
        MeshFilter billboardMesh = billboard.AddComponent<MeshFilter>();
        billboardMesh.sharedMesh = new Mesh();
        billboardMesh.sharedMesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
        billboard.AddComponent<MeshRenderer>();
        ApplyUVsToMesh uvs = billboard.AddComponent<ApplyUVsToMesh>();
        UnityHost.SetSerializedField(uvs, "m_modifiedMesh", billboardMesh);
        UnityHost.SetSerializedField(uvs, "m_UVRect", new Rect(0.5f, 0.5f, 0.5f, 0.5f));
        UnityHost.SetSerializedField(uvs, "m_initializationPeriod", ApplyPeriod.Start);

        GameObject civilian = Scenes.Child(level, "Civilian");
        civilian.transform.position = new Vector3(-12, 0, 10);
        Animation animation = civilian.AddComponent<Animation>();
        RandomCivilianAnimations civilianAnimations = civilian.AddComponent<RandomCivilianAnimations>();
        civilianAnimations.animationClips = new[] { Clip("watch", 3f), Clip("point", 2f) };
        foreach (AnimationClip clip in civilianAnimations.animationClips)
        {
            animation.AddClip(clip, clip.name);
        }

        GameObject cameraObject = UnityEngine.Camera.main.gameObject;
        GameObject glow = Scenes.Child(cameraObject, "ScreenGlow");
        glow.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
        glow.AddComponent<AnimateScreenGlow>().materialToAnim = glow.renderer.sharedMaterial;
        SpriteRenderer explosion = Scenes.Child(cameraObject, "ExplosionEffect").AddComponent<SpriteRenderer>();
        explosion.color = new Color(1, 1, 1, 0);
        cameraObject.AddComponent<CameraSpriteEffects>().explosionEffect = explosion;
    }
}
