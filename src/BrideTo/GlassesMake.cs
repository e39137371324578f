/*
 * Pop-up where the player picks a glass design and then taps a water bottle to pour it.
 * showGlassesMake wires up the tool list and the bottle click, scales the panel in, and then fades
 * in the mask and pop-up. Picking a tool moves a shared selection border onto it, loads that
 * glass's two sprites and shows a finger hint. Tapping the bottle plays the pour animation;
 * hideSelf then reports the chosen name to _actionFinish, closes the pop-up and destroys the whole
 * object. isPlayingAnim blocks further picks and taps once pouring starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using DG.Tweening.Core;

public class GlassesMake : MonoBehaviour 
{
	public L4CompeteUI _l4UI;
	public Transform _ChoosePanel;
	public Transform _panelZone;
	public Image _glassN;
	public Image _glassN_5;
	GameObject _selectedBorder;
	public Transform _Waterbot;
	public Animator _MainPanelAnim;
	/// <summary>
	/// Set on the first bottle tap and never reset, so it blocks any later taps and glass picks.
	/// </summary>
	private bool isPlayingAnim;
	private Image _Mask;
	private Transform _PopUp;
	public Action<string> _actionFinish;
	private string _glassName;
    public FingerTips _fingerTip;
    /// <summary>
    /// Ensures the finger hint animation is started only once, however many glasses are picked.
    /// </summary>
    private bool _isshowFingerTip;


	// Use this for initialization
	void Start () 
	{
		_Mask = this.transform.Find("Mask").GetComponent<Image>();
		_PopUp =this.transform.Find("PopUp");
		preHide();
	}

	void preHide()
	{
	}
	public void showGlassesMake()
	{
		_l4UI = GameObject.Find("/Canvas").GetComponent<L4CompeteUI>();
		settoolIcon();
		setWaterbotEventListener();
		this.transform.DOScale(Vector3.one,0.3f).OnComplete(showMaskPop);
	}

	void showMaskPop()
	{
		_Mask.DOFade(0.6f,0.4f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
		_PopUp.DOScale(Vector3.one,0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
        // The finger hint stays at zero scale until a glass is picked.
        _fingerTip.transform.localScale = new Vector3(0, 0, 0);
	}


	void setWaterbotEventListener()
	{
		EventTriggerListener listener = _Waterbot.GetComponent<EventTriggerListener>();
			listener.OnClick += delegate(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
			{
            if (isPlayingAnim) return;
            isPlayingAnim = true;
            _MainPanelAnim.Play("GlassesPour");

            StartCoroutine(hideSelf());
            // The hint is destroyed on the tap, and isPlayingAnim stops onGlassPastered from
            // touching it afterwards.
            GameObject.Destroy(_fingerTip.gameObject);
			};
	}

	void settoolIcon()
	{
		ToolsImageLoader imageLoader = _ChoosePanel.GetComponent<ToolsImageLoader>();
		imageLoader.OnSelectItem += OnGlassSelectPaster;

		CollisionClickTool[] tools =_ChoosePanel.GetComponentsInChildren<CollisionClickTool>();
		for (int i = 0; i < tools.Length; i++)
		{
			CollisionClickTool _tool = tools[i];
			_tool.collidersContainer = _panelZone;
			_tool.updateContainer();
			_tool.toolIndex = i+1;
			_tool.OnPastered += onGlassPastered;
			// Odd indices, meaning toolIndex 2, 4, 6 and so on, are locked behind a decoration
			// store item.
			if(i%2 == 1)
			{
				string _unlockUrl = _l4UI.get2ndToolLockId(_tool);
				_l4UI.lockTool(_tool,_unlockUrl,StoreManager.MiniStoreType.DECORATION);
			}
		}
	}

	public void onGlassPastered (CollisionClickTool tool , Collider2D col)
	{
		if(!isPlayingAnim)
		{
			// A single border object is created on the first pick and reparented onto each later
			// pick.
			if(_selectedBorder)
			{
				_selectedBorder.transform.SetParent(tool.transform);
				_selectedBorder.transform.localScale = new Vector3(1,1,1);
				_selectedBorder.transform.localPosition = new Vector3(0,0,0);
			}else
			{
				Sprite borderSprite = Resources.Load<Sprite>("border_");
				_selectedBorder = new GameObject("border_");
				_selectedBorder.AddComponent<Image>().sprite = borderSprite;
				_selectedBorder.transform.SetParent(tool.transform);
				_selectedBorder.transform.localScale = new Vector3(1,1,1);
				_selectedBorder.transform.localPosition = new Vector3(0,0,0);
			}

			ToolsImageLoader imageLoader = _ChoosePanel.GetComponentInChildren<ToolsImageLoader>();
			if(imageLoader!= null)
			{
				imageLoader.showSelectBtn();
			}
			_glassName = tool.gameObject.name;
			// For example, a tool named glass1 loads L4Co/glass1.png here and L4Co/glass1_5.png
			// below.
			string _imgUrl = "L4Co/"+_glassName+".png";
			ResourcesLoader.Instance.loadStreamingAssets<Sprite>(_imgUrl, (UnityEngine.Object obj) => {
				_glassN.sprite = obj as Sprite;
			});
			string _imgUrl_5 = "L4Co/"+_glassName+"_5.png";
			ResourcesLoader.Instance.loadStreamingAssets<Sprite>(_imgUrl_5, (UnityEngine.Object obj) => {
				_glassN_5.sprite = obj as Sprite;
			});
            _fingerTip.transform.localScale = Vector3.one;
            showFingerTips();
		}
	}
    private void showFingerTips()
    {
        if(!_isshowFingerTip)
        {
            _isshowFingerTip = true;
            _fingerTip.showScale(_fingerTip.transform.position, Vector3.one, new Vector3(0.7f, 0.7f, 1), 0.8f, -1);
        }
    }
	void OnGlassSelectPaster()
	{
		
	}

	IEnumerator hideSelf()
	{
		// Waits 3.6 s after the bottle tap before reporting the choice and closing.
		yield return new WaitForSeconds(3.6f);
		if(_actionFinish != null)
		{
			if(_glassName == null)
			{
				// Falls back to glass1 when the bottle is tapped before any glass was picked.
				_glassName = "glass1";
			}
			_actionFinish(_glassName);
		}
		
		_PopUp.DOScale(Vector3.zero,0.4f);
		_Mask.DOFade(0,0.4f).OnComplete(delegate {
			
			// The object is destroyed only after the mask fade and the 0.3 s shrink have both
			// finished.
			this.transform.DOScale(Vector3.zero,0.3f).OnComplete( delegate{
				GameObject.Destroy(this.gameObject);

			});
			showToolParticles(this.transform.position);
		});

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
	}

	protected void  showToolParticles (Vector3 pos)
	{
		GameObject endToolAni = Instantiate(Resources.Load<GameObject>("1toolstar"));
		endToolAni.transform.SetParent (GameObject.Find ("/Canvas").transform, false);
		endToolAni.transform.position = pos;
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
	}

	public void updateHsvColor(int h_value)
	{
		// Writes the hue into _glassN_5's material, so the tint applies to the _5 overlay image.
		_glassN_5.material.SetInt("_Hue",  h_value);
	}
}
