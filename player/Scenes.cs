/*
 * Builds each scene without scene files. Build makes one GameObject per script type, then Fill
 * sets each script's public fields through Value, which supplies whatever a field needs: listed
 * inspector values, texts, other scripts, named objects, sprites and arrays. Objects are shared by
 * field name through the named cache, so two scripts whose fields have the same name reach the
 * same object. BuildMain then adds what a generated object cannot supply: prefabs, map tiles, and
 * region objects read from Data2.db. Awake, OnEnable and Start are called only after all of this
 * is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using I2.Loc;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does what Unity's scene and prefab files would: builds the "Start" and "Main" scenes with their
/// objects, fills the scripts' public fields and calls Awake, OnEnable and Start.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scripts that live only in the Start scene and are kept out of Main.
    /// </summary>
    static readonly Type[] startOnly = { typeof(IniStart), typeof(DataVerExe), typeof(IAPConfig), typeof(SetLanguage) };
    /// <summary>
    /// ISE and SYS are built in both scenes, since Main leaves out only the startOnly and placed
    /// scripts.
    /// </summary>
    static readonly Type[] startScripts = startOnly.Concat(new[] { typeof(ISE), typeof(SYS) }).ToArray();
    // Scripts that sit on prefabs, map tiles or other objects rather than on an object of their own.
    static readonly Type[] placed = { typeof(SetLanguageDropdown), typeof(EvenBuild), typeof(EvenArmy), typeof(EvenMapUnit), typeof(EvenMapLand), typeof(GUIButtonImage) };
    // Fields the scripts set themselves while playing, and the ones built below by hand.
    static readonly string[] unset = { "goNewArmy", "goSelectObject", "goSelectArmy", "goNewCity", "textBeSelectArmyNum", "textBeSelectArmyLoass", "imageBeSelectCityFlag", "go_mapUnit", "MapLand" };
    /// <summary>
    /// Named objects created inactive; Value also creates every "ui_" or "btn_" object inactive,
    /// except those listed in shownAtStart.
    /// </summary>
    static readonly string[] hiddenAtStart = { "sp_rangeRader", "goPtc_explode_01", "goColFullScreen", "btnHelpPoint", "goCountrySelect" };
    static readonly string[] shownAtStart = { "ui_situation_main", "ui_goCountryList_main" };
    /// <summary>
    /// Array lengths by "Script.field"; other arrays get 5 elements, or 6 for names starting with
    /// g_sArmy.
    /// </summary>
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        { "GOR.img_allFlag", 53 }, { "GOR.img_allianceFlag", 9 }, { "GOR.img_armament", 28 }, { "GOR.img_map_worldX6", 48 },
        { "GUIPolicy.imgMenu", 4 }, { "GUIPolicy.imgInsertGroup", 4 }, { "GUIMapBuild.ui_cityOrder", 4 }, { "GUIMapBuild.slider_cityData", 4 },
        { "GUIMapBuild.goServicesMenu", 2 }, { "GUIAlliance.goCAlliances", 3 }, { "GUIAlliance.text_cAllianceName", 3 },
        { "GUIAlliance.text_cAllianceInfo", 3 }, { "GUIAlliance.img_cAllianceFlag", 3 }, { "SYS.ui_mainButtomMenuGroup", 3 },
        { "SYS.ui_mainButtomMenuChildGroup", 3 }, { "MAP.iMapNewU", 4 },
    };
    /// <summary>
    /// Field values handed out by key exactly as given, instead of being generated.
    /// </summary>
    static readonly Dictionary<string, object> inspector = new Dictionary<string, object>
    {
        { "GOR.g_sArmyLevel", new[] { "-", "Lv1", "Lv2", "Lv3", "Lv4", "Lv5" } },
        { "MAP.iMapUnit", new[] { 999, 999, 999, 999 } }, { "MAP.iScale", 1f }, { "MAP.iScaleVar", 1 }, { "MAP.iScaleMin", 1 }, { "MAP.iScaleMax", 5 },
        { "GUIAlliance.iCAlliance", new[] { 3, 4, 5 } },
        { "GUIGlobalMap.colorAlliance", new[] { new Color(1, 1, 1, 0.5f), new Color(0.2f, 0.4f, 1, 0.5f), new Color(1, 0.3f, 0.2f, 0.5f), new Color(0.1f, 0.8f, 0.8f, 0.5f),
            new Color(0.6f, 0.6f, 1, 0.5f), new Color(1, 0.8f, 0.1f, 0.5f), new Color(0.5f, 0.9f, 0.3f, 0.5f), new Color(0.3f, 0.7f, 0.2f, 0.5f), new Color(0.7f, 0.3f, 0.8f, 0.5f) } },
    };
    /// <summary>
    /// One IAPButton is made for each product id, and the buy command looks these up.
    /// </summary>
    static readonly string[] products = { "v1.0 Series Close AD Permanent", "Close AD A Week", "Conch International Union" };
    /// <summary>
    /// One instance per script type for the current scene; Build clears it on every load.
    /// </summary>
    static readonly Dictionary<Type, MonoBehaviour> scripts = new Dictionary<Type, MonoBehaviour>();
    /// <summary>
    /// Objects by field name, shared by every script and by array elements of the same name, such
    /// as "ui_cityOrder[2]".
    /// </summary>
    static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    /// <summary>Sets the data folders and loads the Start scene; SceneManager.LoadScene builds the others.</summary>
    public static void Start(string persistentDataPath)
    {
        Directory.CreateDirectory(persistentDataPath);
        Application.persistentDataPath = persistentDataPath;
        // dataPath is the program's own folder without a trailing slash, so the database is read
        // from that folder's assets/Data2.db.
        Application.dataPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        // The builder must be in place before LoadScene, which calls it right away.
        SceneManager.sceneBuilder = Build;
        SceneManager.LoadScene("Start");
    }

    /// <summary>
    /// Null for scripts the loaded scene lacks, such as MAP while the Start scene is shown.
    /// </summary>
    public static T Get<T>() where T : MonoBehaviour => scripts.ContainsKey(typeof(T)) ? (T)scripts[typeof(T)] : null;

    static void Build(string scene)
    {
        scripts.Clear();
        named.Clear();
        // Main gets every MonoBehaviour subclass in the game's assembly except the start-only and
        // placed ones.
        IEnumerable<Type> types = scene == "Start" ? startScripts : typeof(GOR).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !startOnly.Contains(t) && !placed.Contains(t));
        foreach (Type t in types) scripts[t] = (MonoBehaviour)new GameObject(t.Name).AddComponent(t);
        // Fields are filled only once all scripts exist, so fields pointing at other scripts find
        // them in scripts.
        foreach (MonoBehaviour script in scripts.Values) Fill(script);
        if (scene == "Start")
        {
            Get<IniStart>().dropdown_language.gameObject.AddComponent<SetLanguageDropdown>();
            // Both settings get the options "Off" and "On", so index 0 is off and index 1 is on.
            foreach (Dropdown setting in new[] { Get<IniStart>().dropdown_gameHelp, Get<IniStart>().dropdown_gameMusic })
                setting.AddOptions(new List<string> { "Off", "On" });
            foreach (string id in products)
            {
                IAPButton button = new GameObject("IAP " + id).AddComponent<IAPButton>();
                button.productId = id;
                // A failed purchase calls BuyFailed, which is also the one IAPConfig method that
                // Player.Press lets a command call.
                button.onPurchaseFailed = p => Get<IAPConfig>().BuyFailed();
            }
        }
        else BuildMain();
        // Each method runs on all active scripts before the next method starts. The object list is
        // read once per method, so objects made by Awake are included from OnEnable on, and
        // objects inactive at that moment are skipped.
        foreach (string method in new[] { "Awake", "OnEnable", "Start" })
            foreach (MonoBehaviour b in GameObject.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents()).OfType<MonoBehaviour>())
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(b, null);
    }

    static void BuildMain()
    {
        GOR gor = Get<GOR>();
        MAP map = Get<MAP>();
        gor.gameObject.tag = "GameSCR";
        new GameObject("Aud_Click") { tag = "Aud_Click" }.AddComponent<AudioSource>();
        // Made inactive, so Build calls none of its lifecycle methods.
        Get<EditGameCity>().gameObject.SetActive(false);
        gor.mapTopographic = new Texture2D(820, 615);
        // Child #2 of a city icon and child #4 of an army icon hold the scripts that Player.Click
        // taps.
        gor.pre_spriteBuild = Prefab("CityIcon", typeof(TextMesh), typeof(SpriteRenderer), typeof(EvenBuild), typeof(TextMesh), typeof(SpriteRenderer));
        gor.pre_spriteArmy = Prefab("ArmyIcon", typeof(TextMesh), typeof(SpriteRenderer), typeof(SpriteRenderer), typeof(TextMesh), typeof(EvenArmy), typeof(SpriteRenderer));
        gor.pre_situation_con = Prefab("SituationRow", typeof(Text));
        gor.pre_situation_con.AddComponent<Image>();
        // Eight empty children, #0 to #7, come first, so the two Images are #8 and #9 and the
        // Texts are #10 to #15.
        Get<GUIListItem>().pre_countryListItem = Prefab("CountryRow", null, null, null, null, null, null, null, null,
            typeof(Image), typeof(Image), typeof(Text), typeof(Text), typeof(Text), typeof(Text), typeof(Text), typeof(Text));
        Resources.prefabs["Prefabs/SpriteMapUnit"] = Prefab("SpriteMapUnit", typeof(SpriteRenderer));

        // go_mapUnit and MapLand are listed in unset, so only these lines create them.
        map.go_mapUnit = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            map.go_mapUnit[i] = new GameObject("go_mapUnit[" + i + "]");
            map.go_mapUnit[i].AddComponent<SpriteRenderer>();
            map.go_mapUnit[i].AddComponent<EvenMapUnit>().MAP = map;
            map.go_mapUnit[i].transform.SetParent(map.transform);
        }
        gor.sp_rangeRader.transform.SetParent(map.transform);
        ToggleGroup shares = Get<GUIPolicy>().gameObject.AddComponent<ToggleGroup>();
        // Sharing one group means that turning one share toggle on turns the others off.
        foreach (Toggle toggle in Get<GUIPolicy>().toggle_playerRatio) toggle.group = shares;
        // The sliders' value-changed calls, as the scene wires them.
        GUIMapBuild build = Get<GUIMapBuild>();
        build.slider_cityArmyMoveChoiceNumber.onValueChanged.AddListener(v => build.CityArmyMoveSliderNumber());
        build.slider_TransportArmamet.onValueChanged.AddListener(v => build.CityArmyTransportSliderNumber());

        // Region art: one placeholder per Domain, on the global map and on the map tile that holds its cities.
        map.MapLand = new GameObject[48];
        // Pairs of a Domain and a map tile index, one pair for each tile the Domain touches.
        var domains = new List<KeyValuePair<int, int>>();
        using (var db = new SqliteConnection("Data Source=" + Application.dataPath + "/assets/Data2.db"))
        {
            db.Open();
            // The tile index is the 2048-unit column plus eight times the row: x 5000 and y 3000
            // give 2 + 1*8 = 10.
            var reader = new SqliteCommand("SELECT DISTINCT Domain, CAST(x_axis/2048 AS INT)+CAST(y_axis/2048 AS INT)*8 FROM Map_source ORDER BY Domain", db).ExecuteReader();
            while (reader.Read()) domains.Add(new KeyValuePair<int, int>(reader.GetInt32(0), reader.GetInt32(1)));
        }
        GameObject global = Get<GUIGlobalMap>().goGlobalDomain;
        foreach (KeyValuePair<int, int> d in domains)
        {
            // A Domain that spans several tiles still gets only one object on the global map.
            if (!global.transform.GetChildren().Any(c => c.name == d.Key.ToString()))
                Child(global, d.Key.ToString(), typeof(Image));
            if (map.MapLand[d.Value] == null)
            {
                // Named "0" like a map icon that is no army, as the army loops read every tile child's name as a number.
                map.MapLand[d.Value] = new GameObject("0");
                map.MapLand[d.Value].SetActive(false);
            }
            // Each region object carries a sprite named after its Domain and an EvenMapLand, so
            // "click land <Domain>" finds it once its tile's holder is active.
            Child(map.MapLand[d.Value], d.Key.ToString(), typeof(SpriteRenderer)).AddComponent<EvenMapLand>();
        }
    }

    public static IEnumerable<Transform> GetChildren(this Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

    static GameObject Child(GameObject parent, string name, Type component)
    {
        GameObject go = new GameObject(name);
        if (component != null) go.AddComponent(component);
        // Sprite objects get a sprite named after the object, which Show then prints.
        if (component == typeof(SpriteRenderer)) go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>A prefab: an object outside the scene with one child per given component (null: an empty child), named #index.</summary>
    static GameObject Prefab(string name, params Type[] children)
    {
        GameObject root = new GameObject(name);
        for (int i = 0; i < children.Length; i++) Child(root, "#" + i, children[i]);
        // Taking the root and its children out of GameObject.all keeps prefabs out of Show, the
        // lifecycle calls and name lookups; copies made by Instantiate are new objects and do join
        // the scene.
        GameObject.all.Remove(root);
        foreach (Transform c in root.transform.GetChildren()) GameObject.all.Remove(c.gameObject);
        return root;
    }

    static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Fields declared by engine classes, such as enabled, and the fields listed in unset
            // keep their values.
            if (f.DeclaringType.Assembly != typeof(GOR).Assembly || unset.Contains(f.Name)) continue;
            object value = Value(script.GetType().Name + "." + f.Name, f.Name, f.FieldType);
            if (value != null) f.SetValue(script, value);
        }
    }

    static object Value(string key, string name, Type type)
    {
        // The order matters: an inspector value or text wins over any generated value, for array
        // elements too, because elements come back here with keys like
        // "GUIAlliance.img_cAllianceFlag[0]".
        if (inspector.ContainsKey(key)) return inspector[key];
        if (Lang.Texts.ContainsKey(key)) return Lang.Texts[key];
        // A field typed as a game script gets that script's single instance, or stays unset when
        // the scene has none.
        if (type.Assembly == typeof(GOR).Assembly) return scripts.ContainsKey(type) ? scripts[type] : null;
        if (type == typeof(Sprite)) return new Sprite { name = name };
        if (type == typeof(Texture)) return new Texture { name = name };
        if (type == typeof(List<GameObject>)) return new List<GameObject>();
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            if (!named.ContainsKey(name))
            {
                named[name] = new GameObject(name);
                string field = name.Split('[')[0];
                if (hiddenAtStart.Contains(field) || (field.StartsWith("ui_") || field.StartsWith("btn_")) && !shownAtStart.Contains(field))
                    named[name].SetActive(false);
            }
            GameObject go = named[name];
            if (type == typeof(GameObject)) return go;
            // A name shared by fields of different component types gives one object holding each
            // of those types once.
            return go.GetComponents().FirstOrDefault(type.IsInstanceOfType) ?? go.AddComponent(type);
        }
        if (!type.IsArray) return null;
        int size = sizes.ContainsKey(key) ? sizes[key] : name.StartsWith("g_sArmy") ? 6 : 5;
        Array array = Array.CreateInstance(type.GetElementType(), size);
        // Elements named "ui_cityOrder[0]" and so on are cached under their full name, but are
        // hidden or shown by the part before "[".
        for (int i = 0; i < size; i++) array.SetValue(Value(key + "[" + i + "]", name + "[" + i + "]", type.GetElementType()), i);
        if (name == "goTopColor") foreach (GameObject g in array) g.AddComponent<RawImage>();
        return array;
    }
}
