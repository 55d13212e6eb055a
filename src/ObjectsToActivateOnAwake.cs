/*
 * Activates a list of objects on Awake, then fades out the UIPanel of the object tagged
 * LoadingScreen by 0.05 alpha per frame. Once alpha reaches 0.01 or less, it destroys the loading
 * screen and disables itself. Starting from alpha 1, that takes about 20 frames. If no tagged
 * object exists, Update never does anything.
 */
using UnityEngine;

public class ObjectsToActivateOnAwake : MonoBehaviour {
    public GameObject[] objectsToActivate;
    UIPanel loadingScreenPanel;

    void Awake() {
        foreach(var obj in objectsToActivate) {
            obj.SetActive(true);
        }
        GameObject loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen");
        if(loadingScreen != null) {
            loadingScreenPanel = loadingScreen.transform.GetComponentInChildren<UIPanel>();
        }
    }
    void Update() {
        if(loadingScreenPanel != null && loadingScreenPanel.alpha > 0.0f) {
            loadingScreenPanel.alpha -= 0.05f;
            if(loadingScreenPanel.alpha <= 0.01f) {
                GameObject loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen");
                if(loadingScreen != null) {
                    Destroy(loadingScreen);
                    enabled = false;
                }
            }
        }
    }
}
