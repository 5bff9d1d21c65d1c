/*
 * Builds each scene's objects in code and registers the builders with Host by scene name.
 * Script<T> makes an object holding the script, then Fill reflects over the script's public
 * instance fields: fields of type GameObject, dfControl or tk2d get a child object named after the
 * field, and fields holding nested classes of the script are created and filled in turn. The
 * parents table puts some controls under a sibling field made earlier, and the hidden table starts
 * some controls invisible. BuildInGame turns template trees into prefabs through Host.Prefab, so
 * they are cloned later and never run as live objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GPool;
using UnityEngine;

/// <summary>
/// The engine's part of loading a scene: an object for each of the scene's scripts, and for each
/// script field that the scene sets, its object (controls and sprites named after their field),
/// its prefabs, and the few inspector values the scripts need.
/// </summary>
public static class Scenes
{
    // Controls inside another control of the same script or popup, by "Owner.field".
    static readonly Dictionary<string, string> parents = new Dictionary<string, string>
    {
        { "DarkPanel.pnGo", "pnReadyGo" }, { "DarkPanel.pnReady", "pnReadyGo" },
        { "PopTutorial.btReply", "buttons" }, { "PopTutorial.btReady", "buttons" },
        { "PopTutorial.lbTutoMent", "pnTutoMent" }, { "PopTutorial.btNext", "pnTutoMent" },
        { "JPS_Home.lbQuit", "pnQuit" }, { "JPS_Home.btQuitYes", "pnQuit" }, { "JPS_Home.btQuitNo", "pnQuit" },
    };

    // Controls that the scene starts with hidden.
    static readonly HashSet<string> hidden = new HashSet<string>
    {
        "PopPause.pnPause", "PopResult.parent", "PopResult.pnLevelUp", "PopResult.mBestScoreFX",
        "PopResult.mHeroFX1", "PopResult.mHeroFX2", "PopResult.mHeroFX3", "PopResult.mHeroFX4", "PopResult.mHeroFX5",
        "DarkPanel.pnReadyGo", "DarkPanel.pnGameOver", "PopInterface.pnFever", "PopInterface.pnFeverEffect",
        "PopInterface.pnWarnning", "PopTutorial.parent", "PopTutorial.buttons", "PopTutorial.pntutoMask",
        "PopTutorial.pnTutoMent",
    };

    public static void RegisterAll()
    {
        Host.RegisterScene("Scene_Logo", () => Script<JPS_Logo>());
        Host.RegisterScene("Scene_Title", () =>
        {
            Script<JPS_Title>();
            // The title scene also gets a separate top-level lbTouch object that holds a sprite
            // and a bblink.
            new GameObject("lbTouch").AddComponent<dfSprite>().gameObject.AddComponent<bblink>();
        });
        Host.RegisterScene("Scene_Home", () => Script<JPS_Home>());
        Host.RegisterScene("Scene_Option", () => Script<JPS_Option>());
        Host.RegisterScene("Scene_Mission", () =>
        {
            JPS_Mission mission = Script<JPS_Mission>();
            // Both mission rows become templates, each with a dfPanel on its root (see Row).
            mission.objMission = Row<JPMOB_Mission>();
            mission.objCompleteMission = Row<JPMOB_CompleteMission>();
        });
        Host.RegisterScene("Scene_GameReady", () => Script<JPS_GameReady>());
        Host.RegisterScene("Scene_InGame", BuildInGame);
    }

    static void BuildInGame()
    {
        Script<JPIMG_InGame>();
        JPIMG_Cabinet cabinet = Script<JPIMG_Cabinet>();
        // Host.Prefab takes the box's whole tree out of the live list, including the children that
        // Fill made for its fields, so the template gets no messages.
        cabinet.boxPrefab = Host.Prefab(Script<JPIOB_Box>());
        // mSelectFX is the GameObject that Fill made for that field; it gets a particle system and
        // starts inactive in every clone.
        cabinet.boxPrefab.mSelectFX.AddComponent<ParticleSystem>();
        cabinet.boxPrefab.mSelectFX.SetActive(false);
        JPIOB_IconMaker maker = Script<JPIOB_IconMaker>();
        // The maker holds the icon template before it becomes a template itself; clones of the
        // maker keep that reference, because it points outside the cloned tree.
        maker.iconPrefab = Host.Prefab(Script<JPIOB_Icon>());
        cabinet.iconMakerPrefab = Host.Prefab(maker);
        cabinet.SpecialUPPrefab = Host.Prefab(Script<JPIOB_SpecialUP>());
        // This is set on the template, so every clone starts with it.
        cabinet.SpecialUPPrefab.time = 0.5f;

        JPIMG_UI ui = Script<JPIMG_UI>();
        // popResult is a nested part that Fill created, so these sprites already exist here.
        foreach (dfSprite sprite in new[] { ui.popResult.mHeroFX1, ui.popResult.mHeroFX2, ui.popResult.mHeroFX3, ui.popResult.mHeroFX4, ui.popResult.mHeroFX5 })
            sprite.gameObject.AddComponent<dfSpriteAnimation>();
        ui.popResult.mBestScoreFX.gameObject.AddComponent<dfSpriteAnimation>();
        Script<JPIMG_Tutorial>();

        GPoolManager pool = Script<GPoolManager>();
        var infos = new List<GPPrefabInfo>();
        // Each enum value gets its own prefab, named after the value and holding a particle
        // system, and all of them go into one pool folder named "FX".
        foreach (GPoolManagerE fx in Enum.GetValues(typeof(GPoolManagerE)))
        {
            var prefab = new GameObject(fx.ToString());
            prefab.AddComponent<ParticleSystem>();
            infos.Add(new GPPrefabInfo(Host.Prefab(prefab)));
        }
        pool.folders = new[] { new PoolFolder { name = "FX", prefabInfos = infos.ToArray() } };
    }

    static T Row<T>() where T : Component
    {
        T row = Script<T>();
        row.gameObject.AddComponent<dfPanel>();
        return Host.Prefab(row);
    }

    /// <summary>An object holding the script, with an object for each of its fields.</summary>
    public static T Script<T>() where T : Component
    {
        // The object is named after the type, for example "JPS_Home".
        T script = new GameObject(typeof(T).Name).AddComponent<T>();
        Fill(script, script.transform);
        return script;
    }

    static void Fill(object owner, Transform under)
    {
        string ownerName = owner.GetType().Name;
        // made maps field names to the transforms made in this call only, so a parent in the
        // parents table must be a field of the same owner that is already made; otherwise
        // made[parentName] throws.
        var made = new Dictionary<string, Transform>();
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            string key = ownerName + "." + f.Name;
            string parentName;
            // For example, JPS_Home.btQuitYes goes under the pnQuit object instead of under the
            // script's object.
            Transform parent = parents.TryGetValue(key, out parentName) ? made[parentName] : under;
            if (t == typeof(GameObject) || typeof(dfControl).IsAssignableFrom(t) || t == typeof(tk2dSprite) || t == typeof(tk2dTextMesh))
            {
                var go = new GameObject(f.Name);
                go.transform.parent = parent;
                made[f.Name] = go.transform;
                object value = go;
                if (t != typeof(GameObject)) value = go.AddComponent(t);
                // Only controls can start hidden; a plain GameObject listed in hidden is not
                // affected.
                if (value is dfControl && hidden.Contains(key)) ((dfControl)value).IsVisible = false;
                f.SetValue(owner, value);
                // A popup's first panel holds the rest of it.
                if (!(owner is Component) && under == parent && made.Count == 1 && value is dfPanel) under = go.transform;
            }
            else if (t.IsNested && t.DeclaringType == owner.GetType() && t.IsClass && f.GetValue(owner) == null)
            {
                // The part is filled under the current holder, which may already be the first
                // panel of the owner's popup; inside the part, the owner is not a Component, so
                // its own first dfPanel becomes the holder of its later fields.
                object part = Activator.CreateInstance(t);
                f.SetValue(owner, part);
                Fill(part, under);
            }
        }
    }
}
