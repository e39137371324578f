/*
 * Drives the level's whole scripted run: an intro walk, five tools unlocked one after another, a
 * closing walk, a score panel, a dialog, a story note and the return to the map. Each tool step
 * masks and disables dragging on later tools in the shared UI. The next tool is re-enabled when
 * the previous step's callback fires. The mini-games for tools 1, 4 and 5 are loaded from
 * Resources under _popUpPath. Each is set up one frame later and reports back through its
 * _actionFinish callback. Pieces of the two Spine skeletons are shown and hidden through slot
 * alpha, and the pieces revealed later are first set to zero in Start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;

public class L4CompeteContent : MonoBehaviour
{
	
	/// <summary>
	/// UI manager that owns the tool buttons; every tool lookup below goes through its getTool by
	/// toolName.
	/// </summary>
	public L4CompeteUI _UICanver;

	/// <summary>
	/// The main plate, and a second plate that replaces it while tool 3 is in use; Show2ndTools and
	/// tool3finish swap them.
	/// </summary>
	public ToolsPlate toolsPlate, _2ndToolsPlate;

    /// <summary>
    /// Parent for every mini-game and for the score panel loaded at runtime; each is placed at its
    /// local origin.
    /// </summary>
    public Transform _popUpPath;

	/// <summary>
	/// Assigned when the tool 1 prefab is instantiated, and read a frame later by dealyloadfinish.
	/// </summary>
	private MakeKettle _makeKettle;
	
	public SkeletonAnimation _skeMainPanel;
	
	public SkeletonAnimation _skeLeftBottle;
	
	public Animator _rightBot;
	
	public SpriteRenderer _sprRightDrop;
	
	/// <summary>
	/// Not set in the inspector; addClipBot looks it up when the second plate is shown, so
	/// T3playPourWater relies on Show2ndTools having run first.
	/// </summary>
	private SpriteRenderer _sprRightClip;
	
	private stirContral _stirMechine;
	
	private GlassesMake _glassesMake;
	
	public SwitchContral _switchContral;
	
	public ShowGlassContral _showGlassContral;
	
	/// <summary>
	/// Values written to the "_Hue" material property; a tool whose name ends in digit n selects
	/// entry n-1.
	/// </summary>
	int[] hsv_H = new int[]{309,262,78,0,27};
	
	private ScoreContral _scoreContral;

	public GameObject _FkDirty;
	
	public Transform _DeskLeft;
	
	public SkeletonAnimation _modelEm, _modelFk;
	
	private FingerTips m_fingerTips;
	
	/// <summary>
	/// Stops a second kettle mini-game from loading while one is open; cleared in Tool1Finish.
	/// </summary>
	private bool _isT1ShowMinigame = false;
	
	/// <summary>
	/// Blocks repeated Show2ndTools calls during the 1.3 s swap; cleared once the second plate
	/// pops.
	/// </summary>
	private bool _isShow2ndTools = false;
	
	/// <summary>
	/// 1-based number of the last colour tool used in T3playPourWater, read again by tool 5 to tint
	/// the glasses.
	/// </summary>
	private int hsv_H_index;
	
	/// <summary>
	/// Stops a second stir mini-game from loading while one is open; cleared in Tool4Finish.
	/// </summary>
	private bool _isT4HoverHover;
    
    public DialogContral _diaContral;
    public Transform _notePath;
    public StoryNoteContral _storyNote;

	// Use this for initialization
	void Start ()
	{
        preHide();
	}

	private void preHide()
	{
		preHideLeftBottle();
        preHideKettleBot();
        preHideRightInstr();
        preHideMainFlowWater();
		hideFkDirty();
	}
    
    private void preHideLeftBottle()
	{
		// Alpha 0 hides a slot without removing it; t2ShowPourAnim and t2delayShowd set these same
		// slots back to 1.
		_skeLeftBottle.skeleton.FindSlot("liquid1").a = 0;
		_skeLeftBottle.skeleton.FindSlot("liquid2").a = 0;
		_skeLeftBottle.skeleton.FindSlot("water").a = 0;
		_skeLeftBottle.skeleton.FindSlot("5").a = 0;
		_skeLeftBottle.skeleton.FindSlot("1").a = 0;
		_skeLeftBottle.skeleton.FindSlot("funnel1").a = 0;
		_skeLeftBottle.skeleton.FindSlot("funnel").a = 0;
		_skeLeftBottle.skeleton.FindSlot("vbeaker").a = 0;
	}
    
    private void preHideKettleBot()
	{
		// These kettle parts are shown again by showkettleBot once tool 1 finishes.
		_skeMainPanel.skeleton.FindSlot("4_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("4_2").a = 0;
		_skeMainPanel.skeleton.FindSlot("switch1").a = 0;
	}
    
    private void preHideRightInstr()
	{
		_skeMainPanel.skeleton.FindSlot("instrument").a = 0;
		_skeMainPanel.skeleton.FindSlot("5").a = 0;
	}
    
    private void preHideMainFlowWater()
	{
		// showMainFlowWater sets these eight slots back to 1 after tools 1 and 2 are both
		// finished.
		_skeMainPanel.skeleton.FindSlot("vbeaker_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("1_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("2_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("4_1_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("3_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("5_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("6_1").a = 0;
		_skeMainPanel.skeleton.FindSlot("5_4").a = 0;
	}
	
#region 启动界面动画
	
	/// <summary>
	/// Called by the page manager after the scene lock closes; starts the intro sequence.
	/// </summary>
	public void beganGame()
	{
		StartCoroutine(beganShow());
	}
	
	IEnumerator beganShow()
	{
		// Short pause before the level pop-up; the walk starts only when the pop-up's callback
		// fires.
		yield return new WaitForSeconds(0.3f);
		LevelPopManager.ShowLevelPop("Level_4_1",()=>{
			beganshowFrankPath();
		});
	}
	
	private void beganshowFrankPath()
	{
		// The 2.3 s wait in playFkhi places the greeting inside the first 5 s leg of the walk.
		StartCoroutine(playFkhi());
		showFrankPath(ShowPlayUI);
	}
	
	IEnumerator playFkhi()
	{
		yield return new WaitForSeconds(2.3f);
		_modelFk.state.SetAnimation(0,"hi",false);
	}
	
	/// <summary>
	/// Moves this object to local x -3.8 over 5 s and then to 3.8 over 5 s, so _endAction fires
	/// about 10 s after the call; both the intro and the closing walk use it.
	/// </summary>
	private void showFrankPath(System.Action _endAction)
	{
		Sequence mSequence = DOTween.Sequence ();
		
		mSequence.Append (transform.DOLocalMoveX (-3.8f, 5f));
		
		mSequence.Append (transform.DOLocalMoveX (3.8f, 5f));
		
		mSequence.OnComplete (delegate {
			_endAction();
		});
	}
	
	private void hideFkDirty()
	{
		_FkDirty.SetActive(false);
	}
	
	private void showFkDirty()
	{
		_FkDirty.SetActive(true);
	}
	
	/// <summary>
	/// Masks tools 2 to 5 before the plate pops in, so tool 1 is the only tool not masked here.
	/// </summary>
	private void ShowPlayUI()
	{
		_modelFk.state.ClearTracks();
		settool2Enable(false);
		settool3Enable(false);
		settool4Enable(false);
		settool5Enable(false);
		UIButtonShow.ShowUIButton();
		toolsPlate.popTools();
	}
	
#endregion 启动界面动画

#region 第一个工具kettle小游戏
	
	/// <summary>
	/// Loads the kettle prefab under _popUpPath; the flag keeps repeated triggers from creating
	/// duplicates.
	/// </summary>
	public void ShowTool1MiniGame()
	{
		if(!_isT1ShowMinigame)
		{
			_isT1ShowMinigame = true;
			Object go = ResourcesLoader.loadResources("L4prefab/makeKettle");
			GameObject _miniGame = Instantiate(go) as GameObject;
	        _miniGame.transform.SetParent(_popUpPath);
	        _miniGame.transform.localPosition = Vector3.zero;
			_makeKettle = _miniGame.GetComponent<MakeKettle>();
			StartCoroutine(dealyloadfinish());
		}
	}
	
	IEnumerator dealyloadfinish()
	{
		// Waits until the end of the frame, so the new object has been through a frame before it
		// is shown and the callback is attached.
		yield return new WaitForEndOfFrame();
		if(_makeKettle != null)
		{
			_makeKettle.showKettleMake();
			_makeKettle._actionFinish+=Tool1Finish;
		}
	}
	
	/// <summary>
	/// MakeKettle calls this once every kettle part is done. It shows the kettle on the main panel,
	/// marks tool 1 finished and unlocks tool 2, then turns off dragging on tool 1 half a second
	/// later.
	/// </summary>
	public void Tool1Finish()
	{
		_isT1ShowMinigame = false;
		showkettleBot();
		_UICanver.getTool ("tool1").finishTool ();
		settool2Enable(true);
		StartCoroutine(enableTool1());
	}
	
	IEnumerator enableTool1()
	{
		yield return new WaitForSeconds(0.5f);
		BaseTool tool1 = _UICanver.getTool ("tool1");
	    tool1.transform.GetComponent<UGUIDrag>().enabled = false;
	}
	
	private void showkettleBot()
	{
		_skeMainPanel.skeleton.FindSlot("4_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("4_2").a = 1;
		_switchContral.showSwitch();
	}
	
#endregion 第一个工具kettle小游戏
	
#region 第二个工具选水

	/// <summary>
	/// Enabling hides the tool's "Mask" child, turns dragging on and gives the tool a click sound;
	/// disabling reverses all three. If tool2 is missing, nothing happens.
	/// </summary>
	private void settool2Enable(bool tActive = true)
	{
		BaseTool tool2 = _UICanver.getTool ("tool2");
		if(tool2 != null)
		{
			if(tActive)
			{
				tool2.transform.Find("Mask").gameObject.SetActive(false);
		        tool2.transform.GetComponent<UGUIDrag>().enabled = true;
				tool2.clickToolSoundPath = "Tools/button36";
			}
			else
			{
				tool2.transform.Find("Mask").gameObject.SetActive(true);
		        tool2.transform.GetComponent<UGUIDrag>().enabled = false;
				tool2.clickToolSoundPath = "";
			}
		}
	}
	
	/// <summary>
	/// Moves the tool button in world space to the left bottle's "Path" child over 1 s, then plays
	/// the pour.
	/// </summary>
	public void T2playPourWater()
	{
		BaseTool tool2 = _UICanver.getTool ("tool2");
		Vector3 _toPos = _skeLeftBottle.transform.Find("Path").position;
		tool2.transform.DOMove (_toPos, 1f, false).OnComplete (t2ShowPourAnim);
	}

	private void t2ShowPourAnim()
	{
		AudioManager.Instance.PlaySoundEffect("UI/water_pour", 1f, 0.6f);
		_skeLeftBottle.state.ClearTracks();
		_skeLeftBottle.state.SetAnimation(0,"animation",false);
		// The liquid and water slots appear at once, and the remaining bottle slots appear 0.2 s
		// later in t2delayShowd.
		_skeLeftBottle.skeleton.FindSlot("liquid1").a = 1;
		_skeLeftBottle.skeleton.FindSlot("liquid2").a = 1;
		_skeLeftBottle.skeleton.FindSlot("water").a = 1;
		StartCoroutine(t2delayShowd());
	}

	IEnumerator t2delayShowd()
	{
		yield return new WaitForSeconds(0.2f);
		_skeLeftBottle.skeleton.FindSlot("5").a = 1;
		_skeLeftBottle.skeleton.FindSlot("1").a = 1;
		_skeLeftBottle.skeleton.FindSlot("funnel1").a = 1;
		
	}

	/// <summary>
	/// Hides one liquid slot at once. After 0.5 s it turns off dragging on tool 2, makes the switch
	/// touchable and points a finger hint at it.
	/// </summary>
	public void tool2finish()
	{
		_skeLeftBottle.skeleton.FindSlot("liquid1").a = 0;
		StartCoroutine(enableTool2());
	}
	
	IEnumerator enableTool2()
	{
		yield return new WaitForSeconds(0.5f);
		BaseTool tool2 = _UICanver.getTool ("tool2");
	    tool2.transform.GetComponent<UGUIDrag>().enabled = false;
		_switchContral.setSwitchTouchEnable();
		showSwitchTouchHand();
	}
	
	private void showSwitchTouchHand()
	{
		// Only one finger hint exists at a time; removeSwitchTouchHand destroys it and clears the
		// field.
		if(m_fingerTips ==null)
		{
			Vector3 _targetPos = _skeMainPanel.GetComponentInChildren<SwitchContral>().transform.position;
	        m_fingerTips = FingerTips.Create();
	        // The hint is placed 0.2 units right of and 0.3 units below the switch position.
	        Vector3 _dPos = _targetPos + new Vector3(0.2f, -0.3f, 0f);
	        m_fingerTips.showScale(_dPos,Vector3.one,new Vector3(0.8f, 0.8f, 1f),1f);
		}
	}
	
	private void removeSwitchTouchHand()
	{
		if(m_fingerTips != null)
        {
            Destroy(m_fingerTips.gameObject);
            m_fingerTips = null;
        }
	}
	
	
#endregion 第二个工具选水
	
#region 等到这两个工具已经完成，播放水流动画
	
	/// <summary>
	/// The loop checks tool1 and tool2 (i = 1 and 2) and returns true only if both report
	/// toolFinished. On true it also starts the water animation and removes the switch hint.
	/// </summary>
	public bool checkT1_2Finish()
	{
		bool _isFinish = true;
		for(int i=1;i<3;i++)
		{
			if(!_UICanver.getTool ("tool"+i).toolFinished)
			{
				_isFinish = false;
				break;
			}
		}
			
		if(_isFinish)
		{
			playWaterAnimation();
			
			removeSwitchTouchHand();
		}
		return _isFinish;
	}
	
	private void playWaterAnimation()
	{
		_skeMainPanel.state.SetAnimation(0,"animation",false);
		_skeMainPanel.skeleton.FindSlot("vbeaker_1").a = 1;
		StartCoroutine(tool3Enable());
	}
	
	IEnumerator tool3Enable()
	{
		// At 0.3 s the left bottle is hidden and the flowing water slots are revealed; tool 3
		// unlocks 1.3 s later, 1.6 s after the animation started.
		yield return new WaitForSeconds(0.3f);
		_skeLeftBottle.gameObject.SetActive(false);
		
		showMainFlowWater();
		
		yield return new WaitForSeconds(1.3f);
		
		settool3Enable(true);
	}
	
	private void showMainFlowWater()
	{
		_skeMainPanel.skeleton.FindSlot("vbeaker_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("1_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("2_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("4_1_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("3_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("5_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("6_1").a = 1;
		_skeMainPanel.skeleton.FindSlot("5_4").a = 1;
	}
	
#endregion 等到这两个工具已经完成，播放水流动画
	
#region 第三个工具倒cha

	/// <summary>
	/// When enabling, this keeps dragging off while tool3.isToolLocked is true, and unlike tools 2,
	/// 4 and 5 the click sound is never changed.
	/// </summary>
	private void settool3Enable(bool tActive = true)
	{
		BaseTool tool3 = _UICanver.getTool ("tool3");
		if(tool3 != null)
		{
			if(tActive)
			{
				tool3.transform.Find("Mask").gameObject.SetActive(false);
				if(!tool3.isToolLocked)
				{
					tool3.transform.GetComponent<UGUIDrag>().enabled = true;
				}
			}
			else
			{
				tool3.transform.Find("Mask").gameObject.SetActive(true);
		        tool3.transform.GetComponent<UGUIDrag>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Hides the main plate over 0.6 s and pops the second plate 1.3 s later. It also caches the
	/// clip sprite that T3playPourWater tints.
	/// </summary>
	public void Show2ndTools()
	{
		if(!_isShow2ndTools)
		{
			_isShow2ndTools = true;
			StartCoroutine(show2ndtooldelay());
			toolsPlate.hideTools(0.6f);
			addClipBot();
		}
		
	}
	
	IEnumerator show2ndtooldelay()
	{
		yield return new WaitForSeconds(1.3f);
		_isShow2ndTools = false;
		AudioManager.Instance.PlaySoundEffect("Level_4/2ndTchoose your favourite color");
		_2ndToolsPlate.popTools();
	}
	
	private void addClipBot()
	{
		_sprRightClip = _rightBot.transform.Find("clipNode/right1_3").GetComponent<SpriteRenderer>();
	}
	
	public void T3playPourWater(BaseTool tool)
	{
		// The colour comes from the last character of the tool object's name: "…3" gives index 3
		// and hue hsv_H[2]. Any last character outside '1'..'5' gives a value outside 1 to 5, so
		// the call does nothing.
		string toolName = tool.gameObject.name;
		string strIndex = toolName.Substring(toolName.Length-1,1);
		int index = strIndex[0]-'0';
		if(index>0 && index<6)
		{
			hsv_H_index = index;
			// sharedMaterial changes the material used by every renderer that shares it, not a
			// per-renderer copy.
			_sprRightDrop.sharedMaterial.SetInt("_Hue",hsv_H[index-1]);
			_sprRightClip.sharedMaterial.SetInt("_Hue",hsv_H[index-1]);
			_sprRightClip.transform.parent.GetComponent<Animator>().Play("rightBotClip");
			_rightBot.Play("RightPlayDrop");
		}
	}
	
	/// <summary>
	/// Hides the second plate; showtooldelay brings the main plate back once the second plate is
	/// gone.
	/// </summary>
	public void tool3finish()
	{
		StartCoroutine(showtooldelay());
		_2ndToolsPlate.hideTools(0.6f);
	}
	
	/// <summary>
	/// After 1.3 s the main plate returns, tool 3 is marked finished with dragging off, and tool 4
	/// unlocks.
	/// </summary>
	IEnumerator showtooldelay()
	{
		yield return new WaitForSeconds(1.3f);
		toolsPlate.popTools();
		BaseTool tool3 = _UICanver.getTool ("tool3");
		tool3.finishTool ();
         tool3.transform.GetComponent<UGUIDrag>().enabled = false;		
		settool4Enable(true);		
	}		

#endregion 第三个工具选水

#region 第四个工具hover hover

	private void settool4Enable(bool tActive = true)
	{
		BaseTool tool4 = _UICanver.getTool ("tool4");
		if(tool4 != null)
		{
			if(tActive)
			{
				tool4.transform.Find("Mask").gameObject.SetActive(false);
		        tool4.transform.GetComponent<UGUIDrag>().enabled = true;
				tool4.clickToolSoundPath = "Tools/button36";
			}
			else
			{
				tool4.transform.Find("Mask").gameObject.SetActive(true);
		        tool4.transform.GetComponent<UGUIDrag>().enabled = false;
				tool4.clickToolSoundPath = "";
			}
		}
	}
	
	/// <summary>
	/// Loads the stir prefab under _popUpPath, following the same pattern and guard as the tool 1
	/// mini-game.
	/// </summary>
	public void T4HoverHover()
	{
		if(!_isT4HoverHover)
		{
			_isT4HoverHover = true;
			Object go = ResourcesLoader.loadResources("L4prefab/stirMachine");
			GameObject _miniGame = Instantiate(go) as GameObject;
	        _miniGame.transform.SetParent(_popUpPath);
	        _miniGame.transform.localPosition = Vector3.zero;
			_stirMechine = _miniGame.GetComponent<stirContral>();
			StartCoroutine(t4dealyloadfinish());
		}
	}
	
	IEnumerator t4dealyloadfinish()
	{
		yield return new WaitForEndOfFrame();
		if(_stirMechine != null)
		{
			_stirMechine.showStirMechine();
			_stirMechine._actionFinish+=Tool4Finish;
		}
	}
	
	/// <summary>
	/// Fades the bottle's "shine" image in over 0.1 s, marks tool 4 finished and unlocks tool 5
	/// half a second later.
	/// </summary>
	public void Tool4Finish()
	{
		_rightBot.transform.Find("shine").GetComponent<UnityEngine.UI.Image>().DOFade(1,0.1f);
		
		_isT4HoverHover = false;
		
		AudioManager.Instance.PlaySoundEffect("Level_4/t4Wow! Sparkling!");
		
		_UICanver.getTool ("tool4").finishTool();
		
		StartCoroutine(enableTool4());
	}
	
	IEnumerator enableTool4()
	{
		yield return new WaitForSeconds(0.5f);
		BaseTool tool4 = _UICanver.getTool ("tool4");
	    tool4.transform.GetComponent<UGUIDrag>().enabled = false;
		settool5Enable(true);
	}
	
#endregion 第四个工具hover hover

#region 第五个工具作坊

	private void settool5Enable(bool tActive = true)
	{
		BaseTool tool5 = _UICanver.getTool ("tool5");
		if(tool5 != null)
		{
			if(tActive)
			{
				tool5.transform.Find("Mask").gameObject.SetActive(false);
		        tool5.transform.GetComponent<UGUIDrag>().enabled = true;
				tool5.clickToolSoundPath  = "Tools/button36";
			}
			else
			{
				tool5.transform.Find("Mask").gameObject.SetActive(true);
		        tool5.transform.GetComponent<UGUIDrag>().enabled = false;
				tool5.clickToolSoundPath = "";
			}
		}
	}
	
	/// <summary>
	/// Loads the glasses prefab under _popUpPath; the colour is applied a frame later in
	/// t5dealyloadfinish.
	/// </summary>
	public void T5HoverHover()
	{
		Object go = ResourcesLoader.loadResources("L4prefab/glassesMake");
		GameObject _miniGame = Instantiate(go) as GameObject;
        _miniGame.transform.SetParent(_popUpPath);
        _miniGame.transform.localPosition = Vector3.zero;
		_glassesMake = _miniGame.GetComponent<GlassesMake>();
		StartCoroutine(t5dealyloadfinish());
	}
	
	IEnumerator t5dealyloadfinish()
	{
		yield return new WaitForEndOfFrame();
		if(_glassesMake != null)
		{
			// Tints the glasses with the hue chosen in tool 3; because hsv_H_index is 1-based, it
			// reads entry hsv_H_index-1.
			_glassesMake.updateHsvColor(hsv_H[hsv_H_index-1]);
			_glassesMake.showGlassesMake();
			_glassesMake._actionFinish+=Tool5Finish;
			_showGlassContral.showShowingGlass(0.5f);
		}
	}
	
	/// <summary>
	/// Receives the chosen glasses name from GlassesMake, applies that style to the display glasses
	/// and clears the desk.
	/// </summary>
	public void Tool5Finish(string strName)
	{
		_UICanver.getTool ("tool5").finishTool();
		hideDeskThing();
		updateShowingGlasses(strName);
		StartCoroutine(enableTool5());
	}
	
	/// <summary>
	/// Turns off dragging and hides the plate after 0.5 s; the closing sequence starts 7 s after
	/// that.
	/// </summary>
	IEnumerator enableTool5()
	{
		yield return new WaitForSeconds(0.5f);
		BaseTool tool5 = _UICanver.getTool ("tool5");
	    tool5.transform.GetComponent<UGUIDrag>().enabled = false;
		hideToolPanel();
		yield return new WaitForSeconds(7f);
		ShowFkFail();
	}
	
	/// <summary>
	/// After a 3 s delay the main panel slides to local x -10 over 0.6 s, and then the display
	/// glasses animation plays.
	/// </summary>
	private void hideDeskThing()
	{
		_skeMainPanel.skeleton.FindSlot("5_4").a = 0;
		_rightBot.transform.Find("clipNode").gameObject.SetActive(false);
		_skeMainPanel.transform.DOLocalMoveX(-10f,0.6f).SetDelay(3f).OnComplete (delegate {
			_showGlassContral.PlayAnim();
		});
	}
	
	private void hideToolPanel()
	{
		toolsPlate.hideTools (0.3f);
	}
	
	private void updateShowingGlasses(string strName)
	{
		_showGlassContral.setGlassStyle(strName);
	}

#endregion 第五个工具作坊
	
#region frak shake and show fail
	
	/// <summary>
	/// Starts the second 10 s walk with the dirty overlay shown and plays animation "1_1" 2.3 s in;
	/// the score panel follows when the walk ends.
	/// </summary>
	private void ShowFkFail()
	{
		showFrankPath(showFrankFinish);
		showFkDirty();
		StartCoroutine(playFk1_2());
	}
	
	IEnumerator playFk1_2()
	{
		yield return new WaitForSeconds(2.3f);
		_modelFk.state.SetAnimation(0,"1_1",false);
	}
	
	private void showFrankFinish()
	{
		showScorePanel();
	}
	
#endregion frak shake and show fail

#region show finish score

	/// <summary>
	/// Loads the score panel under _popUpPath; it is started a frame later.
	/// </summary>
	private void showScorePanel()
	{
        Object go = ResourcesLoader.loadResources("L4prefab/ScorePanel");
        GameObject _scorepanel = Instantiate(go) as GameObject;
        _scorepanel.transform.SetParent(_popUpPath);
        _scorepanel.transform.localPosition = Vector3.zero;
        _scoreContral = _scorepanel.GetComponent<ScoreContral>();
        StartCoroutine(scoredealyloadfinish());
	}
	
	IEnumerator scoredealyloadfinish()
	{
		yield return new WaitForEndOfFrame();
		if(_scoreContral !=null)
		{
			_scoreContral.StartUpScore();
			// Assigned with = rather than +=, so this replaces any listener already set.
			_scoreContral._actionFinish = scoreFinish;
		}
	}
	
	private void scoreFinish()
	{
		moveOutDesk();
	}
	
#endregion show finish score
	
#region 桌子移走，em popout

	private void moveOutDesk()
	{
		// After a 3.4 s delay the desk slides 10 units left of where it currently is; then Em
		// loops "0standby" and the dialog starts.
		_DeskLeft.DOLocalMoveX(_DeskLeft.localPosition.x-10,0.65f).SetDelay(3.4f).OnComplete (delegate {
			_modelEm.state.SetAnimation(0,"0standby",true);
			showdialog();
		});
	}
	
#endregion 桌子移走，em popout
	
#region 对话

	private void showdialog()
	{
		StartCoroutine(FadeShowDialog());
	}
	
	IEnumerator FadeShowDialog()
	{
		// The dialog opens 3 s after Em appears, and dialogfinish runs when it ends.
		yield return new WaitForSeconds(3f);
		_diaContral.ShowDialog();
        _diaContral._actionFinish = dialogfinish;
	}
	
	/// <summary>
	/// On first use this creates the story note under _notePath with one story sound. It then plays
	/// the note and hooks LevelAllFinish to its end.
	/// </summary>
	private void dialogfinish()
	{
		//load storynote
        if (_storyNote == null)
        {
            Object go = ResourcesLoader.loadResources("noteBookPath");
            GameObject noteContainer = Instantiate(go) as GameObject;
            noteContainer.transform.parent = _notePath;
            noteContainer.transform.localPosition = Vector3.zero;
            _storyNote = noteContainer.GetComponent<StoryNoteContral>();

            _storyNote.storyCount = 1;
            _storyNote.StorySoundPaths[0] = "Level4/story1";
        }
        
        _storyNote.ShowNote();

        _storyNote.OnPlayEnd += LevelAllFinish;
	}
	
#endregion
  
#region 开始结束动画
	
    private void LevelAllFinish()
    {
        StartCoroutine(levelFinish());
    }
    
    /// <summary>
    /// 1.6 s after the note ends it shows particles at the UI position and stores the character
    /// position for the current level. It then replaces the scene with "Map", passing 1.9 as the
    /// delay argument.
    /// </summary>
    IEnumerator levelFinish()
    {
        yield return new WaitForSeconds(1.6f);

        showParticlesLevel(_UICanver.transform.position);

        GameData.Instance.setCharacterPosition(GameData.Instance.CurrentLevelId);

        MySceneManager.Instance.replaceSceneNoAds("Map", true, 1.9f);

        AudioManager.Instance.PlaySoundEffect("UI/levelFinish");

    }

    protected void showParticlesLevel(Vector3 pos)
    {
        // The particle is parented under the root "/Canvas" object without keeping its world
        // position, then moved to pos; this needs an object named Canvas at the scene root.
        GameObject _particle1 = Instantiate<GameObject>(Resources.Load<GameObject>("particles_finishlevel"));
        _particle1.transform.SetParent(GameObject.Find("/Canvas").transform, false);
        _particle1.transform.position = pos;
    }
	
#endregion 开始结束动画
}
