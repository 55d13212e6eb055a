/*
 * Checks at startup whether the main expansion file is present. If it is, it schedules an additive
 * load of scene 1; otherwise it shows a download panel and, on a tap, fetches the file, polls for
 * it every second and opens it before reloading scene 0. _isLoading makes StartGame act once, and
 * ReadyToLaunch subscribers are notified once.
 */
using UnityEngine;

public class WorldShortestSplashScreen: MonoBehaviour
{
    public GameObject loadingParent;
    public GameObject obbDownloadParent;

    private bool _isLoading;
    private bool _startNotified;
    private bool obbReady = true;

    public static System.Action ReadyToLaunch;

    void Awake()
    {
        loadingParent.SetActive(true);
        obbDownloadParent.SetActive(false);

        // systemMemorySize is in megabytes, so devices with 512 MB or less are forced to quality
        // level 3, applying expensive changes too.
        if (SystemInfo.systemMemorySize <= 512){
            QualitySettings.SetQualityLevel(3,true);
            Debug.LogError("REscueMobile::Gpu device name: " + SystemInfo.graphicsDeviceName);
        }

        expPath = GooglePlayDownloader.GetExpansionFilePath ();
        if( expPath == null ){
            // obbReady keeps its initial true, so Start still begins loading.
            return;
        }
        string obbPath = GooglePlayDownloader.GetMainOBBPath( expPath );
        if( obbPath == null ){
            obbReady = false;
            loadingParent.SetActive(false);
            obbDownloadParent.SetActive(true);
        }		
        else{
            obbDownloadParent.SetActive(false);
            obbReady = true;
            StartGame(); 
        }
    }

    public void StartObbDownload(){
        loadingParent.SetActive(true);
        obbDownloadParent.SetActive(false);

        GooglePlayDownloader.FetchOBB (); 
        InvokeRepeating("CheckObbStatus", 1.0f, 1.0f); 
    }    

    void CheckObbStatus () 
    {           
        string obbPath = GooglePlayDownloader.GetMainOBBPath( expPath );
        if(obbPath == null){
            return; 
        }
        // Polling stops as soon as a path exists; a null path means keep waiting.
        CancelInvoke("CheckObbStatus");    
        loadLevel(obbPath); 
    }

    void Start()
    {
        if(ReadyToLaunch != null)
        {
            _startNotified = true;
            ReadyToLaunch();
        }
        if (obbReady)
            StartGame();
    }

    public void StartGame()
    {
        if (_isLoading == false)
        {
            _isLoading = true;

            Invoke("DelayLoading", 5.0f);

            loadingParent.SetActive(true);
        }
    }

    void DelayLoading()
    {
        _isLoading = true;
        Application.LoadLevelAdditiveAsync(1);
    }

    void Update()
    {
        // Escape and taps are only honoured before loading has begun.
        if (_isLoading == false && Input.GetKeyUp(KeyCode.Escape)){
            Application.Quit();
        }
        if (Input.GetMouseButtonUp(0) && _isLoading == false)
        {
            if (obbReady)
                StartGame();
            else if (!downloadStarted && !IsInvoking("CheckObbStatus")){
                StartObbDownload();
            }
        }
        if (www != null && www.isDone) 
        {
            www = null;
            Application.LoadLevel (0);
        }

        if(_startNotified == false && ReadyToLaunch != null)
        {
            _startNotified = true;
            ReadyToLaunch();
            if (obbReady)
                StartGame();
        }
    }

    bool downloadStarted; //Just in case that we call twice the download
    string expPath;
    WWW www;
    protected void loadLevel(string path)
    {   
        if( !downloadStarted )
        {   
            downloadStarted = true; 
            string url = "file://" + path;		// point to where the OBB file is
            // downloadStarted makes repeated calls load the file only once; Update watches www and
            // reloads scene 0 once it is done.
            www = WWW.LoadFromCacheOrDownload (url, 0);
        }
    }    
}
