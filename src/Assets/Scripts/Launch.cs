/*
 * Bootstraps the game from one persistent object. Awake reads saved level states, initialises
 * AdManager and registers products. Only the first instance then adds the manager components and
 * loads the text tables; a later duplicate destroys its own object. Start opens the launch screen,
 * Escape exits through ZeusSDK, and OnDestroy tears down saved state and localization only for the
 * surviving instance.
 */
using UnityEngine;

public class Launch : MonoBehaviour
{

    private static Launch _instance = null;
    public static Launch Ins
    {
        get
        {
            return _instance;
        }
    }

    public static float scale_x { get; private set; } = 1;

    public static float scale_y { get; private set; } = 1;

    
    void Awake()
    {
        SaveLoadManager.readLevelState();
        AdManager.instance.Init();
        // 不需要销毁自身，保存基础物体和调管理器
        DontDestroyOnLoad(gameObject);
        // 从配置文件中拿取商品用于购买操作
        GameConfig.InitProducts();
        // Logging is switched off whenever Util.isDistribution is true.
        Debug.unityLogger.logEnabled = !Util.isDistribution;
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        Timer.Initialize();

        UIManager ui = gameObject.GetComponent<UIManager>();
        if (ui == null)
        {
            ui = gameObject.AddComponent<UIManager>();
        }
        ui.Init();

        // AddComponent runs the new component's Awake at once, so ResourcesManager.Instance is set
        // before Localization.Init and Levels.Init below read their tables through it.
        if (gameObject.GetComponent<ResourcesManager>() == null)
            gameObject.AddComponent<ResourcesManager>();

        if (gameObject.GetComponent<GameManager>() == null)
            gameObject.AddComponent<GameManager>();

        if (gameObject.GetComponent<SoundManager>() == null)
            gameObject.AddComponent<SoundManager>();

        if (gameObject.GetComponent<DevicesInfoInterface>() == null)
            gameObject.AddComponent<DevicesInfoInterface>();


        Localization.Init();
        Levels.Init();
    }

    // Use this for initialization
    void Start()
    {

        UIManager.ins.Open<UI_Launch>(null);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ZeusSDK.exitSdk();
        }
    }

    void OnDestroy()
    {
        if (_instance != this)
            return;
        SaveLoadManager.Destroy();
        Localization.Instance.OnDestroy();
    }

}
