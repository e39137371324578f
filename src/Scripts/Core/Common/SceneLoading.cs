/*
 * A loading screen that survives the scene change it starts. ShowLoading fades it in after a
 * delay, raises OnLoadStart and, when isAutoLoad is set, runs LoadScene. LoadScene raises
 * OnLoading, loads nextScene asynchronously, records the level for analytics, unloads unused
 * assets and raises OnLoadEnd. In auto mode it then fades the screen out through RemoveLoading,
 * which hands off to doRemoveLoading to destroy the object and raise OnRemoved and then
 * OnRemovedBesides. The static current points at the live instance between Awake and removal.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using Spine.Unity;
using UnityEngine.UI;

public class SceneLoading2 : MonoBehaviour {
	public event Action OnLoadStart;
	public event Action OnLoading;
	public event Action OnLoadEnd;
	public event Action OnRemoved;
    public event Action OnRemovedBesides;



    public static SceneLoading2 current = null;
	public CanvasGroup group;
	public float delay;	
	public string nextScene;
	public bool isAutoLoad = false;
	public Transform loadingContent;

	private AsyncOperation m_ao = null;
    public AsyncOperation asyncOperation { get { return m_ao; } }

    public SkeletonGraphic _skeModel;
    public float tweenTime = 0.5f;
    public bool IsShowLoading = true;

    void Awake ()
	{
        // Without this, the screen would be destroyed by the very load it covers and could never
        // fade out afterwards.
        DontDestroyOnLoad(this.gameObject);
		current = this;
	}
    
    void Start()
    {
        loadingContent.gameObject.SetActive(false);
    }

	public IEnumerator ShowLoading()
	{
        group.alpha = 0;

        yield return new WaitForSeconds(delay);

        if (IsShowLoading)
        {
            group.alpha = 1;
            loadingContent.gameObject.SetActive(true);

            // A fixed two-second hold, applied only when the loading content is actually shown.
            yield return new WaitForSeconds(2);
        }

		if(OnLoadStart != null)
			OnLoadStart();

        if (isAutoLoad)
        {
				StartCoroutine (LoadScene ());
        }
		
	}
	
	public IEnumerator LoadScene()
	{
        if (OnLoading != null)
            OnLoading();

        yield return new WaitForSeconds(1);

        Debug.Log("=====RSceneLoading2.current.OnRemovedBesides+++");
        m_ao = SceneManager.LoadSceneAsync(nextScene);

        // Polled once per frame; meanwhile Update prints m_ao.progress.
        while (!m_ao.isDone)
        {
            yield return 0;
        }

        if (!string.IsNullOrEmpty(nextScene))
        {
            PluginManager.Instance.analyticsPlugin.SetUserProperty("level", nextScene.ToLower());
        }

        // Clearing m_ao moves Update into its else branch, which can destroy this object.
        m_ao = null;

        Resources.UnloadUnusedAssets();

		if (OnLoadEnd != null)
			OnLoadEnd();
		// Skips a second fade-out if RemoveLoading was already started by other code.
		if (isAutoLoad && !_isRemoveloading) {
			StartCoroutine (RemoveLoading ());
		}
          
        
    }

	private bool _isRemoveloading = false;

	public IEnumerator RemoveLoading()
	{
		_isRemoveloading = true;
		Debug.Log("=====RSceneLoading2.current.OnRemovedBesides-----");
		yield return _skeModel.DOFade (0, tweenTime).SetDelay (0.2f).WaitForCompletion ();
		yield return group.DOFade (0, tweenTime).SetDelay (0.2f).WaitForCompletion ();
		doRemoveLoading();
	}

	public void doRemoveLoading()
	{
		// Destroy takes effect at the end of the frame, so the events below still run on this
		// object.
		Destroy(this.gameObject);
        current = null;
		if (OnRemoved != null)
			OnRemoved();
        if (OnRemovedBesides != null)
            OnRemovedBesides();
    }

    void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
        else
        {
            // Runs every frame while no load is in progress, so with nextScene set and isIap true
            // the screen is destroyed even before ShowLoading or LoadScene run.
            if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap)
            {
                Destroy(this.gameObject);
                current = null;
            }
        }
        

    }
   
}
